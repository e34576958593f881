/*
 * Exposes paged listing, lookup by id and update of billing currencies by passing each call
 * through to the database unit of work. Only Update saves, so a changed currency is committed
 * before it is returned.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;

namespace Bralario.Business.Admin.Concrete
{
    /// <summary>
    /// billing currency service
    /// </summary>
    public class BillingCurrencyService : IBillingCurrencyService
    {

        private IDatabaseUnitOfWork _unitOfWork;


        public BillingCurrencyService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }


        public IPagingList<BillingCurrency> GetPaged(FilterCriteria criteria)
        {
            return _unitOfWork.BillingCurrencies.GetPaged(criteria);
        }

        public BillingCurrency GetById(Int64 id)
        {
            return _unitOfWork.BillingCurrencies.GetById(id);
        }


        public BillingCurrency Update(BillingCurrency billingCurrency)
        {
            BillingCurrency item = _unitOfWork.BillingCurrencies.Update(billingCurrency);
            // Commits the unit of work right after the update, so the item returned reflects a
            // saved change rather than a pending one.
            _unitOfWork.SaveChanges();
            return item;
        }
    }

}
