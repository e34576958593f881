namespace Bralario.Models
{
    /// <summary>
    /// How the text of a table cell in a generated document is aligned. The other spellings name
    /// the same three alignments.
    /// </summary>
    public enum WordTableCellJustification
    {
        Left,
        Right,
        Center,
        Centered = Center,
        Centre = Center,
        left = Left
    }
}
