/*
 * Message-type string constants; their values start with w. or c., and ToPage's value is c.Page,
 * not a copy of its member name.
 */
namespace DravoVel.Model.Entity.Applet
{
    public class CommunicationType
    {
        public const string AppletInfo = "w.AppletInfo"; //小程序想AINOw发消息
        public const string LoadedCompeleted = "w.LoadedCompeleted"; //ainow计算完允许小程序才发送SdkReady 允许小程序通信
        public const string GetAuthentication = "w.GetAuthentication"; //获取认证信息
        public const string GetPage = "w.GetPage"; //获取二级页面
        public const string ToAuthentication = "c.ToAuthentication"; //认证信息
        public const string ToPage = "c.Page"; //二级页面
    }
}
