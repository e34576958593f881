using System.Web;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Admin.Models;
using Bralario.Business.Common;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Models.Account;
using Bralario.Models.PraccFile;
using Bralario.Models.PraccFile.UploadProcess;
using Bralario.Models.Queries;
using Bralario.Models.TaxInterface;
using Bralario.Models.xero;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Contract for the one-time setup run; callers only invoke Execute and see nothing of the
    /// individual steps.
    /// </summary>
    public interface IStartupService
    {
        void Execute();
    }
}
