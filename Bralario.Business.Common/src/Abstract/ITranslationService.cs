/*
 * Declares fetching every translation for a named resx file as a single string.
 */
using System.Web.Script.Serialization;

namespace Bralario.Business.Common.Abstract
{
    public interface ITranslationService
    {
        string GetAllTranslations(string resxFileName);
    }
}
