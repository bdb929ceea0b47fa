namespace DravoVel.Model.Enums
{
    public enum ToastType
    {
        Success = 0, // 成功
        Warm = 1, // 警告
        Error = 2, // 错误
        Info = 3, // 消息
        Hide = 4, // 隐藏
        /// <summary>
        /// Members after Hide get 5 and 6 by position.
        /// </summary>
        DualFusionExitAction, // 双生退出Toast
        TemporaryAvatarExitAction, // 分身退出Toast
    }
}
