/*
 * Holds one lazily created shared manager whose PendingRequest carries a pending applet load,
 * built by parsing an AppletType name with an optional message.
 */
using DravoVel.Model.Entity.Applet;
using DravoVel.ViewModel.Global;
using System;

namespace DravoVel.ViewModel.Business
{
    internal class AppletManager
    {
        private static AppletManager _instance;
        /// <summary>
        /// Lazy builds the manager on first access of Instance.Value; the constructor stays public,
        /// so separate instances can still exist.
        /// </summary>
        public static Lazy<AppletManager> Instance = new Lazy<AppletManager>(() => new AppletManager());
        /// <summary>
        /// 待处理的小程序加载请求
        /// </summary>
        public AppletLoadingRequest PendingRequest { get; set; } = null;

        public AppletManager() { }
    }

    internal class AppletLoadingRequest
    {
        public AppletType AppletType { get; set; }
        public string Message { get; set; }

        // 工厂方法
        public static AppletLoadingRequest CreateFromTypeName(string appletType, string message = null)
        {
            // Enum.Parse is case-sensitive; an unknown name throws ArgumentException and null
            // throws ArgumentNullException.
            var type = Enum.Parse<AppletType>(appletType);
            return new AppletLoadingRequest
            {
                AppletType = type,
                Message = message
            };
        }
    }
}
