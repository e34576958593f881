/*
 * Declares reads of system currencies, either the full list or one currency by its code.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface ISystemCurrencyService
    {
        IList<SystemCurrency> GetAll();
        SystemCurrency GetByCode(string code);
    }
}
