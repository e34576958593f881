namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Kinds of numbering rule, stored by name (Numbering.NumberingType holds the member's name).
    /// </summary>
    public enum NumberingType
    {
        ProjectTemplate
    }

    /// <summary>
    /// Base access levels of security levels (SecurityLevel.BaseAccessLevel): 1 is the plain user
    /// who records time; managers and above are higher (Bralario.Data seeds 0, 1, 5 to 9).
    /// </summary>
    public enum BaseAccessLevelType
    {
        TimeOnly = 1
    }

    /// <summary>
    /// E-mail templates the queued e-mails name by the member's name (EmailQueueMessage's
    /// template type; "Staff" is also the queue's default).
    /// </summary>
    public enum EmailTemplateType
    {
        Staff
    }
}
