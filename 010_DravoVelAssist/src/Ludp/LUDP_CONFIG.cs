using System.Runtime.InteropServices;

namespace DravoVel.Assist.Ludp;

/// <summary>
/// Pack 1 with inline Unicode buffers fixes the native layout: each 128-character string takes 256
/// bytes, so field order and SizeConst must match the native declaration.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
public struct LUDP_CONFIG
{
    /// <summary>
    /// 应用程序使用的token, 由LUDP后台统一配发
    /// C sharp 接入中需要转换成 UTF-8 类型的字符串，如果有 BOM 也屏蔽掉
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string AppToken;

    /// <summary>
    /// 应用程序版本号(xx.xx.**.xxx), LUDP服务端会根据版本号动态下发算法模型 
    /// 先与 AppVersionCode 传入参数保持一致
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string AppVersionName;

    /// <summary>
    /// 应用程序版本Code, 没什么用, 但理论上不能为空.
    /// uint32 AppVersionCode; // 6.01.98.120
    /// </summary>
    public uint AppVersionCode;

    /// <summary>
    /// Strings longer than SizeConst minus one are cut off when marshaled, because the terminator
    /// takes the last slot.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string CacheDir;

    /// <summary>
    /// 应用下载渠道, 主要用于分包用途, 另外无其他用途, 可以先用 "最新" 等字样进行填写
    /// 现在与 AppVersionCode 传入参数保持一致
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string Channel;

    /// <summary>
    /// 当使用TCP协议通道时, 可指定代理服务器地址, 当HTTP协议时无效. 传入 schema 为 ip:port 的字符串
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string ProxyServer;

    /// <summary>
    /// TCP数据通道专用, 如果有特殊需求, 可以设置为true, 使用ProxyServer代替默认的代理, 当HTTP协议时无效
    /// </summary>
    public bool CustomProxy;

    /// <summary>
    /// 若干等级的日志开关设置. 开发测试时开启INFO及以上日志
    /// </summary>
    public int LogLevel;

    /// <summary>
    /// Cache最大使用大小.  缺省使用无限大.
    /// </summary>
    public uint CacheMaxSize;
}
