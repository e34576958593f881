/*
 * Enumerates left, right and center justification for table cells.
 */
namespace Bralario.Data.Word.Entities
{
    public enum TableCellJustification
    {
        Left,
        Right,
        Center
    }
}
