/*
 * String-only row describing one document on a transmittal: number, title, file name, revision,
 * and a revision date kept as text.
 */
namespace Bralario.Models.Portals
{
    public class TransmittalDocumentSummary
    {
        public string Documentnumber { get; set; }
        public string Documenttitle { get; set; }
        public string Filename { get; set; }
        public string Revision { get; set; }
        public string Revisiondate { get; set; }
    }
}
