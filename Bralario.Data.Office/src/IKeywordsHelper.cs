/*
 * Interface for turning input text into a string of keywords.
 */
namespace Bralario.Data.Office
{
    public interface IKeywordsHelper
    {
        string ExtractKeyWords(string originalText);
    }
}
