namespace Bralario.Models.Lists
{
    /// <summary>
    /// The kinds of contact a custom field can belong to, as stored in CustomFields.ParentTypeId
    /// (1 is project, 4 stage and 6 staff; see the custom field tables of the report
    /// configuration).
    /// </summary>
    public enum CustomFieldParentContactType
    {
        ContactCompany = 2,
        Personnel = 3,
        ContactIndividual = 5
    }
}
