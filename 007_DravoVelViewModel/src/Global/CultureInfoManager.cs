/*
 * Keeps the UI culture in one static field and pushes it to the current thread and to the string
 * resources. Init reads the language from the "setting" section of the app configuration and
 * applies it through SetProductCulture. Reading CurrentUICulture before anything has been set
 * falls back to zh-cn.
 */
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.Framework;
using DravoVel.ViewModel.Global;
using System.Threading;
using System.Globalization;
using DravoVel.Localization;

namespace DravoVel.ViewModel.Global
{
    public class CultureInfoManager
    {
        static CultureInfo? _currentUICulture;

        public static CultureInfo CurrentUICulture
        {
            get
            {
                // The zh-cn default applies only while nothing has been set yet.
                if (_currentUICulture == null)
                {
                    _currentUICulture = CultureInfo.GetCultureInfo("zh-cn");
                }
                return _currentUICulture;
            }
            set
            {
                _currentUICulture = value;
            }
        }
        public static void Init()
        {
            // Applies the configured language, defaulting to Simplified Chinese.
            var language = AppConfiguration.Instance.Read("setting", "Language", "zh-CN");
            SetProductCulture(CultureInfo.GetCultureInfo(language));
        }

        public static void SetProductCulture(CultureInfo cultureInfo)
        {
            _currentUICulture = cultureInfo;
            // Only the calling thread's UI culture changes; other threads keep their own.
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            // Resource lookups use this culture, so localized strings follow the chosen language.
            StringResources.Culture = cultureInfo;
        }
    }
}
