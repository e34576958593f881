using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Bralario.Data.Word.Concrete
{
    /// <summary>
    /// Element lookups used by the template and document factories.
    /// </summary>
    internal static class OpenXmlElementExtensions
    {
        /// <summary>
        /// The first element of type T below this one in document order, or null.
        /// </summary>
        public static T GetFirstDescendant<T>(this OpenXmlElement element) where T : OpenXmlElement
        {
            return element.Descendants<T>().FirstOrDefault();
        }

        /// <summary>
        /// The nearest enclosing element of type T, or null.
        /// </summary>
        public static T GetParent<T>(this OpenXmlElement element) where T : OpenXmlElement
        {
            return element.Ancestors<T>().FirstOrDefault();
        }

        /// <summary>
        /// True when this element is the end of the given bookmark (a BookmarkEnd with its id).
        /// </summary>
        public static bool IsEndBookmark(this OpenXmlElement element, BookmarkStart bookmark)
        {
            var end = element as BookmarkEnd;
            return end != null && end.Id != null && bookmark.Id != null && end.Id.Value == bookmark.Id.Value;
        }
    }
}
