/*
 * Carries a document line object's number and display name only.
 */
namespace Bralario.Data.QBO.Entities.Wiise
{
    public class documentLineObjectDetails
    {
        public string Number { get; set; }

        public string DisplayName { get; set; }
    }
}
