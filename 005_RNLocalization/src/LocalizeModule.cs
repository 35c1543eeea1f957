/*
 * Turns an integer language ID into a culture and sets it as the current thread's UI culture,
 * which resource lookups on that thread use by default.
 */
using System.Threading;
using System.Globalization;
using System.Resources;

namespace RNLocalization
{
    public static class LocalizeModule
    {
        public static void SetCurrentCulture(int languageId)
        {
            // Only the calling thread changes; other threads keep their own UI culture, so call
            // this on each thread that loads localized text.
            Thread.CurrentThread.CurrentUICulture = GetCutltureInfo(languageId);
        }

        private static CultureInfo GetCutltureInfo(int languageId)
        {
            // IDs 1034 and 3082 both give neutral Spanish, while Chinese keeps region-specific
            // names such as "zh-cn".
            switch (languageId)
            {
                case 1029:
                    return CultureInfo.GetCultureInfo("cs");
                case 1031:
                    return CultureInfo.GetCultureInfo("de");
                case 1034:
                    return CultureInfo.GetCultureInfo("es");
                case 3082:
                    return CultureInfo.GetCultureInfo("es");
                case 1036:
                    return CultureInfo.GetCultureInfo("fr");
                case 1040:
                    return CultureInfo.GetCultureInfo("it");
                case 1041:
                    return CultureInfo.GetCultureInfo("ja");
                case 1042:
                    return CultureInfo.GetCultureInfo("ko");
                case 2052:
                    return CultureInfo.GetCultureInfo("zh-cn");
                case 1028:
                    return CultureInfo.GetCultureInfo("zh-tw");
                // Any unlisted ID, including zero or negative values, gives English instead of
                // throwing.
                default://default language
                    return CultureInfo.GetCultureInfo("en");
            }
        }
    }
}
