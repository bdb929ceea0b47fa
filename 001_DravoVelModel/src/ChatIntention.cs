namespace DravoVel.Model
{
    /// <summary>
    /// Intent names sent by the language service; they match by name, so renaming a member breaks
    /// parsing.
    /// </summary>
    public enum ChatIntention
    {
        FREE_CHAT,
        /// <summary>
        /// 生成邮件摘要
        /// </summary>
        EMAIL_SUMMARY_GENERATION,
        /// <summary>
        /// 生成会议邀请
        /// </summary>
        MEETING_INVITATION_GENERATION,
        /// <summary>
        /// 生成会议纪要
        /// </summary>
        MEETING_SUMMARY_GENERATION,
        /// <summary>
        /// 润色文档
        /// </summary>
        DOCUMENT_POLISHING,
        /// <summary>
        /// 翻译文本
        /// </summary>
        TRANSLATION,
        /// <summary>
        /// 搜索关键PPT页
        /// </summary>
        KEY_PAGE_SEARCH,
        /// <summary>
        /// 生成PPT
        /// </summary>
        PPT_GENERATION,
        /// <summary>
        /// 生成周报
        /// </summary>
        WEEKLY_WORK_REPORT_GENERATION,
        /// <summary>
        /// 生成述职报告
        /// </summary>
        SELF_EVALUATION_REPORT_GENERATION,
        /// <summary>
        /// 生成产品介绍文档
        /// </summary>
        PRODUCT_INTRODUCTION_DOCUMENT_GENERATION,
        /// <summary>
        /// 生成方案文档
        /// </summary>
        PRODUCT_PROPOSAL_DOCUMENT_GENERATION,
        /// <summary>
        /// 生成项目状态总结
        /// </summary>
        PROJECT_STATUS_SUMMARY_GENERATION,
        /// <summary>
        /// 生成商业宣传文案
        /// </summary>
        BUSINESS_COPY_GENERATION,
        /// <summary>
        /// 润色简历
        /// </summary>
        RESUME_POLISHING,
        /// <summary>
        /// 文生图
        /// </summary>
        TEXT_TO_IMAGE,
        /// <summary>
        /// 图片生成
        /// </summary>
        IMAGE_SEARCH,
        /// <summary>
        /// 关键词文档搜索
        /// </summary>
        DOCUMENT_SEARCH,
        /// <summary>
        /// 文档摘要
        /// </summary>
        DOCUMENT_SUMMARY,
        /// <summary>
        /// 通用生成意图，除上述文档生成外的其他文档生成意图。
        /// </summary>
        GENERAL_GENERATION,
        /// <summary>
        /// 打开多屏融合
        /// </summary>
        OPEN_SMART_SCREEN_FUSION,
        /// <summary>
        /// 关闭多屏融合
        /// </summary>
        CLOSE_SMART_SCREEN_FUSION,
        /// <summary>
        /// 打开临时离开
        /// </summary>
        OPEN_TEMPORARY_DEPARTURE,
        /// <summary>
        /// 关闭临时离开
        /// </summary>
        CLOSE_TEMPORARY_DEPARTURE,
        /// <summary>
        /// 设备助手唤醒
        /// </summary>
        DEVICE_ASSISTANT,

        /// <summary>
        /// ERROR and SWITCH_TO_CLOUD are control results rather than user tasks.
        /// </summary>
        ERROR,
        SWITCH_TO_CLOUD,
        /// <summary>
        /// 续写
        /// </summary>
        DOCUMENT_CONTINUATION,
        /// <summary>
        /// PC使用问题
        /// </summary>
        ASK_HT_TROUBLE_KNOWLEDGE,
        /// <summary>
        /// 百应电脑服务
        /// </summary>
        EVRITRA_BAIYING_SERVICE,
        /// <summary>
        /// 拆机加装硬盘
        /// </summary>
        HARD_DRIVE_ADDED,
        /// <summary>
        /// 拆机加装硬盘故障排查
        /// </summary>
        HARD_DRIVE_ADDED_TROUBLESHOTING,
        /// <summary>
        /// 百应魔方
        /// </summary>
        EVRITRA_BAIYING_MOFANG,
        /// <summary>
        /// 询问电脑质保状态
        /// </summary>
        ASK_WARRANTY_STATUS,
        /// <summary>
        /// 询问售后政策
        /// </summary>
        ASK_AFTERSALE_POLICY,
        /// <summary>
        /// 询问售后客服
        /// </summary>
        AFTERSALE_HOTLINE,
        /// <summary>
        /// 询问电脑维修记录
        /// </summary>
        ASK_MAINTENANCE_RECORD,
        /// <summary>
        /// 询问电脑自检
        /// </summary>
        ASK_PRODUCT_INSPECTION,
        /// <summary>
        /// 通知前端打开服务站
        /// </summary>
        ASK_SERVICE_STATION,
        /// <summary>
        /// 询问客服
        /// </summary>
        ASK_AFTERSALE_HOTLINE,
        /// <summary>
        /// 拆分后exe启动的第一个intent为GENERAL_WEBVIEW_NOTIFY_JSAPI且data为“ask_clarification”，前端需要接入loading消息
        /// </summary>
        UNCLEAR_INTENT,
        /// <summary>
        /// 使用废弃
        /// 单话多轮模式NLP意图返回ATTACH_SESSION意图，前端需要靠此意图吊起主窗口
        /// </summary>
        GENERAL_NOTIFY_TO_UI,

        // 应用内（ViewModel 与本地服务）使用的意图名
        AiPolish,
        AiTranslate,
        BUSINESS_TRANSLATION,
        BullFromFile,
        CLOUD_DOC_CHAT,
        C_AskToCloseCurrentApp,
        C_AskToCompleteSetupForDevice,
        C_AskToCreateImageText,
        C_AskToCreateKnowldegeBase,
        C_AskToDiscussIdeas,
        C_AskToExplainVideoContent,
        C_AskToGenerateImage,
        C_AskToGenerateText,
        C_AskToOperateDevice,
        C_AskToOperateOffice,
        C_AskToPEQuestion,
        C_ConsultDeviceHelp,
        CloudFileQA,
        ConsultVantage,
        Device,
        DocumentRefinement,
        DualFusion,
        EmailReply,
        EmailSummary,
        ExitDualFusion,
        ExitTemporaryAvatar,
        FailToFindAnswer,
        FileSummary,
        FindFiles,
        FindPages,
        FollowToGeneral,
        FusionVideoWallpaper,
        INTENTION_DEVICE_PATH,
        ImproveFromAnother,
        LocalClose,
        LocalCommandCancel,
        PPTSummaryToVideo,
        RETOUCH_SUGGESTION,
        Schedule,
        SelfContainQA,
        SimpleChat,
        Summary,
        TEXT_GENERATOR,
        TemporaryAvatar,
        ToBeContinued,
        TransFromFileToMindMap,
        UDDCC,
        CloudPolish,
        CloudProcessMeeting,
        Document,
        OpenPolish,
        ProcessEmail,
    }
}
