/*
 * Keeps the product's UI culture in one static field, lazily defaulting to zh-CN on first read.
 * SetProductCulture also applies the culture to the calling thread and the resource class, while
 * the property setter changes only the field.
 */
using System.Globalization;
using System.Threading;

namespace DravoVel.Outlook
{
    public class CultureInfoManager
    {
        private static CultureInfo _currentUICulture;

        public static CultureInfo CurrentUICulture
        {
            get
            {
                if (_currentUICulture == null)
                {
                    _currentUICulture = CultureInfo.GetCultureInfo("zh-CN");
                }
                return _currentUICulture;
            }
            set
            {
                _currentUICulture = value;
            } 
        }

        public static void SetProductCulture(CultureInfo cultureInfo)
        {
            _currentUICulture = cultureInfo;
            // Only the calling thread changes here, so other threads keep their own UI culture.
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            DravoVel.Outlook.Properties.Resources.Culture = cultureInfo;
        }
    }
}
