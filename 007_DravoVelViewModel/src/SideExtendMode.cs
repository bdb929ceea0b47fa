namespace DravoVel.ViewModel
{
    /// <summary>
    /// Selects which side panel is extended; Hide and Unkonwn are states, not content views.
    /// </summary>
    public enum SideExtendMode
    {
        AnswerDetail,       // 回答详情
        RelativeFile,       // 相关文件
        RelativeFileView,   // 相关文件预览
        KnowledgeBase,      // 知识库
        DualFusion,         // 互联网融合
        PPTRelated,         // PPT
        ImageAmplify,       // 图片放大
        Setting,            // 设置
        OOBEDetail,         // OOBE
        TipDetail,          // 提示
        Login,              // 登录
        ToAppeal,           // 申诉
        Hide,               // 隐藏
        Applet,             // 小程序
        Unkonwn             // 未知
    }
}
