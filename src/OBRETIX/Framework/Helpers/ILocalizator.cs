/*
 * Declares per-user lookups: a numeric language id, a culture, a JSON object of translations, and
 * a string per key.
 */
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace OBRETIX.Framework.Helpers
{
    public interface ILocalizator
    {
        int GetUserLanguageId();
        CultureInfo GetUserCultureInfo();
        JObject GetTranslationsByUserLanguage();
        string GetKey(string key);
    }
}
