/*
 * Declares a single parameterless Execute operation for running startup work, with no return
 * value.
 */
using System.Web;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IStartupService
    {
        void Execute();
    }
}
