namespace DravoVel.Assist.Ludp;

/// <summary>
/// 传输给推理引擎的附加参数, 在Create时填入, 目前可用的传递参数如下
/// 1. 语音识别合成
///    反馈语音播放开启时间点
///   reference_start_time                   输入参数，只有启用参考信号和动态延时功能时必填，由外部系统传入
///
///    反馈语音播放结束时间点
///   reference_end_time                     输入参数，只有启用参考信号和动态延时功能时必填，由外部系统传入
/// 
/// 2. 关键词检出
///    comma                           输入参数，用于指定检出的关键词，如输入“你好小联想,今天吃什么”
///
/// 3. 声纹
///    environment_temp_dir                    输入参数，可选值，用于保存声纹文件的临时目录
///
///   user_id                                 输入参数，必填，指定给该声纹指定id
///
///
/// 4. 语音增强
///    solution_type                           输入参数，可选值，完整的解决方案名称
///
/// 5. 声学事件检测
///   environment_model_dir                   输入参数,必填，声学事件检测用到的模型文件目录
///
/// 6.设备识别
///  environment_project_name                 输入参数, 必填，设备侧app中uuid申请公钥对应的名称
///
///  key_destroy_tag                          输入参数，可选值，用于销毁密钥的标签
///
/// </summary>
public struct ParamPair
{
    /// <summary>
    /// Both pointers are to native strings owned by the caller and must stay valid until Create has
    /// used them.
    /// </summary>
    public IntPtr Key;
    public IntPtr Value;
}
