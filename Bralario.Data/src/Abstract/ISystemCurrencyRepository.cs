/*
 * Declares currency reads: all currencies as an IQueryable that callers can filter further, or one
 * currency by code.
 */
using System.Linq; 
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ISystemCurrencyRepository
    {
        IQueryable <SystemCurrency> GetAll();
        SystemCurrency GetByCode(string code);
    }
}
