using DravoVel.Model.Entity.FeedBack;
using DravoVel.Model.Enums;

namespace DravoVel.Model.Entity
{
    /// <summary>
    /// chat进度
    /// </summary>
    public enum EntityResultErrorCode
    {
        /// <summary>
        /// Codes are grouped by hundreds: 1xx success, 2xx parameter errors, 3xx send route, 4xx
        /// response kind, 5xx serialization, 999 unknown. Each value is explicit, so reordering
        /// members keeps the numbers.
        /// </summary>
        [System.ComponentModel.Description("请求成功")] Success = 100,

        [System.ComponentModel.Description("参数为空")] ParameterNull = 200,
        [System.ComponentModel.Description("参数不合法")] ParameterInvalid = 201,

        [System.ComponentModel.Description("发送本地问答")] SendLocalChat = 300,
        [System.ComponentModel.Description("发送云端问答")] SendCloudChat = 301,

        [System.ComponentModel.Description("应答-纯文本")] ResponseText = 400,
        [System.ComponentModel.Description("应答-模型")] ResponseModel = 401,
        [System.ComponentModel.Description("应答-卡片为空")] NormalBusinessModelIsNull = 402,
        [System.ComponentModel.Description("应答-发送失败")] ResponseBasicTypeFalse = 403,
        [System.ComponentModel.Description("应答-消息为空")] ResponseNullMessage = 404,
        [System.ComponentModel.Description("应答-安全终止")] ConversationSafetyTerminated = 405,

        [System.ComponentModel.Description("序列化异常")] JsonSerialize = 500,

        [System.ComponentModel.Description("未知错误")] Unknown = 999
    }

    /// <summary>
    /// chat请求类型
    /// </summary>
    public enum ChatType
    {
        /// <summary>
        /// 问答
        /// </summary>
        Chat = 0,
        /// <summary>
        /// 画图
        /// </summary>
        Image,
        /// <summary>
        /// 关联文件
        /// </summary>
        Relevant,
        /// <summary>
        /// 卡片解析
        /// </summary>
        WidgetResolved,
        /// <summary>
        /// 分身
        /// </summary>
        TemporaryAvatar,
        /// <summary>
        /// 退出分身
        /// </summary>
        ExitTemporaryAvatar,
        /// <summary>
        /// 魔法棒
        /// </summary>
        Magic,
        /// <summary>
        /// 失败
        /// </summary>
        Fail,

        /// <summary>
        /// 总结邮件
        /// </summary>
        EmailSummary,
        /// <summary>
        /// 总结会议
        /// </summary>
        MeetingSummary,
        /// <summary>
        /// 会议邀请
        /// </summary>
        MeetingInvitation,
        /// <summary>
        /// 设备查电量
        /// </summary>
        DeviceBattery,
        /// <summary>
        /// 设备诊断
        /// </summary>
        DevicePerformance,

        /// <summary>
        /// 按钮点击
        /// </summary>
        TextButton,

        /// <summary>
        /// 双生
        /// </summary>
        DualFusion,
        /// <summary>
        /// 退出双生
        /// </summary>
        ExitDualFusion,

        /// <summary>
        /// 摘要文档
        /// </summary>
        DocSummary,

        /// <summary>
        /// ppt大纲
        /// </summary>
        PPTIndex,
        /// <summary>
        /// 生成ppt
        /// </summary>
        PPTGenerate,

        /// <summary>
        /// 设备控制成功
        /// </summary>
        DeviceCommandSucceed,
        /// <summary>
        /// 开启/关闭
        /// </summary>
        DeviceToggle,
        /// <summary>
        /// 杜比音效
        /// </summary>
        DeviceDolby,
        /// <summary>
        /// USB模式
        /// </summary>
        DeviceUSB,
        /// <summary>
        /// 麦克风优化
        /// </summary>
        DeviceMicrophone,
        /// <summary>
        /// 性能模式
        /// </summary>
        DevicePE,
        /// <summary>
        /// 文档润色
        /// </summary>
        DocRefine,
        /// <summary>
        /// 硬件诊断
        /// </summary>
        DeviceHardware,
        /// <summary>
        /// 询问查看硬件诊断结果卡片
        /// </summary>
        DeviceToAskCard,

        /// <summary>
        /// 空
        /// </summary>
        Null,
        /// <summary>
        /// 登录过期提示
        /// </summary>
        Login,
        /// <summary>
        /// 翻译文档 1.7.3
        /// </summary>
        Translation,
        /// <summary>
        /// 打开应用商店
        /// </summary>
        StoreDownload,
        /// <summary>
        /// Only Chat has an explicit value. Every other member is numbered by position, so
        /// inserting or removing a member here shifts all later numbers and any stored or sent
        /// values. Add new members at the end.
        /// </summary>
        Unknown,

        /// <summary>
        /// 切云端
        /// </summary>
        Switch_To_Cloud,

        /// <summary>
        /// 设备维护信息
        /// </summary>
        DeviceMaintenceInfo,

        /// <summary>
        /// 问答检索 2.65.0
        /// </summary>
        QuestionDisk,

        /// <summary>
        /// These members continue the positional numbering after DeviceMaintenceInfo, so their
        /// values depend on everything declared above them.
        /// </summary>
        BaiyingService, // 百应服务

        Shop,           // 商店卡片

        OrderInfo,      // 从订单页面打开的订单详情卡片
        BaiyingOnline,  // 在线问诊卡片

        AddDisk,        // 添加知识库 2.65.0
        TipsCard,       // 提示卡片

        // 以下由 ViewModel 的卡片与设备回答使用
        Device,
        DeviceCompleteSetup,
        DeviceListPerformance,
        DeviceNoResult,
        DevicePeripheralModes,
        DeviceSwitch,
        DocumentSummaryEmptyFile,
        EnableLocalModelWidget,
        ExceptMessage,
        FivemTiSupplementaryQuestions,
        ReminderRestartDevice,
    }

    /// <summary>
    /// Numbered by position from 0: Copy 0, Export 1, SetWallpaper 2.
    /// </summary>
    public enum ChatTipInfoType
    {
        Copy = 0,
        Export,
        SetWallpaper,
        Save_Image
    }

    /// <summary>
    /// 聊天 - 选择的文件类型
    /// </summary>
    public enum ChatSelectFileIconType
    {
        /// <summary>
        /// Numbered by position from 0, so PDF is also the default. Image is 8 and sits after the
        /// document formats.
        /// </summary>
        PDF,
        DOC,
        DOCX,
        XLS,
        PPT,
        PPTX,
        MSG,
        TXT,

        Image,

        JSON,
        LOG,
        CSV,
        OTHER
    }

    /// <summary>
    /// 文件状态
    /// </summary>
    public enum FileStatus
    {
        /// <summary>
        /// Succeeded is 0, so an unset FileStatus reads as Succeeded, not Pending.
        /// </summary>
        Succeeded = 0,
        Pending,
        Declined
    }

}
