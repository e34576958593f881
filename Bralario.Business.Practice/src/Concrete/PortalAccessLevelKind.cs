namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// A project contact's portal access level (ProjectContact.PortalAccessLevel). Level 1 is
    /// collaboration only (the contact sees staff and itself, PortalsService); level 2 opens the
    /// project and its tasks and is what managers and newly invited contacts get.
    /// </summary>
    public enum PortalAccessLevelKind
    {
        NoAccess = 0,
        AccessProjectAndTasks = 2
    }
}
