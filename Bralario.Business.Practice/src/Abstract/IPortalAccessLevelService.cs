namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Portal access levels of project contacts (0 none, 1 collaboration only, 2 project and
    /// tasks). ShareSetService takes it by constructor and calls nothing on it yet.
    /// </summary>
    public interface IPortalAccessLevelService
    {
    }
}
