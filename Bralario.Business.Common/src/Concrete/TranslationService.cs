/*
 * Builds a JavaScript snippet that creates synergyResources if it is missing and sets its
 * TRANSLATIONS to a JSON object of every Strings resource. The thread's culture and UI culture are
 * switched to the culture named by resxFileName while the cached value is read or built, then
 * restored. Results are cached per name for 300 minutes.
 */
using Newtonsoft.Json.Linq;
using Bralario.Business.Common.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Web.Script.Serialization;

namespace Bralario.Business.Common.Concrete
{
    public class TranslationService : ITranslationService
    {
        private readonly JavaScriptSerializer Serializer = new JavaScriptSerializer();

        public string GetAllTranslations(string resxFileName)
        {
            var originalCulture = Thread.CurrentThread.CurrentCulture;
            var origninalUiCulture = Thread.CurrentThread.CurrentUICulture;

            try
            {
                // GetCultureInfo throws for a name that is not a culture, and the finally block
                // still restores the original cultures.
                Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(resxFileName);
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(resxFileName);
                int ExpiryMinutes = 300;

                // The cache key is prefixed, so "fr-FR" is stored under "RESX_fr-FR". The factory
                // runs only when that entry is missing or expired.
                return ApplicationDataCache.GetOrAddMinutes("RESX_" + resxFileName, ExpiryMinutes, () =>
                {
                    var localisationDictionaryItems = new Dictionary<string, string>();

                    // Keys come from the invariant resource set, while GetString below uses the UI
                    // culture set above, so values are in the requested language.
                    var resourceSet = Strings .ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);

                    foreach (DictionaryEntry entry in resourceSet)
                    {
                        var key = entry.Key.ToString();
                        var value = Strings.ResourceManager.GetString(key);

                        // Keys are upper-cased, so "pageTitle" becomes "PAGETITLE". Two keys that
                        // differ only by case would make Add throw.
                        localisationDictionaryItems.Add(key.ToUpper(), value);
                    }

                    var serializedJsonObject = Serializer.Serialize(localisationDictionaryItems);
                    // The doubled braces produce a literal "{}", which gives "var synergyResources
                    // = synergyResources || {}; ...".
                    return string.Format("var synergyResources = synergyResources || {{}}; synergyResources.TRANSLATIONS = {0};", serializedJsonObject);
                });

            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = originalCulture;
                Thread.CurrentThread.CurrentUICulture = origninalUiCulture;
            }

        }
    }
}
