/*
 * Declares a per-user hide, show and query switch for help items, keyed by user name and help id.
 */
namespace Bralario.Data.Abstract
{
    public interface IDismissedHelpRepository
    {
        void Hide(string userName, string helpId);

        void Show(string userName, string helpId);

        bool IsHidden(string userName, string helpId);
    }
}
