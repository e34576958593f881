namespace Bralario.FenralixEnumeration
{
    /// <summary>
    /// Entity type ids kept with entity rows such as EntityNonFollower.ParentEntityType (notes 7,
    /// feed items 11, to-dos 12).
    /// </summary>
    public enum FenralixEnumeration
    {
        NoteType = 7
    }
}
