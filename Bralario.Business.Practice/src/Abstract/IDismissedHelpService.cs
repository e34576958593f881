/*
 * Declares per-user show and hide state for help items, keyed by user name and help id strings.
 */
using System;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDismissedHelpService
    {
        bool IsHidden(String userName, String helpId);

        void ShowHelp(String userName, String helpId);

        void HideHelp(String userName, String helpId);
    }
}
