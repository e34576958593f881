/*
 * Manages an organisation's currencies through the unit of work's Currency repository, with reads
 * scoped by organisationId. Reads either pass straight through to the repository or are filtered
 * to active records. Create, Update and Delete validate first, then call the repository, then call
 * db.SaveChanges before returning. Only Create checks that the code is unique within the
 * organisation and that it appears in the system-wide currency list from
 * ISystemCurrencyRepository.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class CurrencyService : ICurrencyService
    {
        private IDatabaseUnitOfWork db;
        private readonly ISystemCurrencyRepository systemCurrencyRepository;

        public CurrencyService(IDatabaseUnitOfWork db, ISystemCurrencyRepository systemCurrencyRepository)
        {
            this.db = db;
            this.systemCurrencyRepository = systemCurrencyRepository;
        }

        public IList<TypeItem> GetActiveTypeItems(long organisationId)
        {
            // Filters to active currencies in memory after the first ToList, then maps each one to
            // a TypeItem whose Display is the Symbol and whose Name is the Code, casting the long
            // Id to int.
            return db.Currency.GetAll(organisationId).Where(c => c.IsActive).ToList().Select(c => new TypeItem { Id = (int)c.Id, Display = c.Symbol, Name = c.Code }).ToList();
        }

        public Currency GetDefault(long organisationId)
        {
            return db.Currency.Default(organisationId);
        }

        public IList<Currency> GetActive(long organisationId)
        {
            // Uses the same active filter as GetActiveTypeItems but returns whole entities sorted
            // by Code, so codes EUR and AUD come back as AUD, EUR.
            return db.Currency.GetAll(organisationId).Where(r => r.IsActive).OrderBy(r => r.Code).ToList();
        }

        public IPagingList<Currency> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return db.Currency.GetPaged(organisationId, criteria);
        }

        public IList<Currency> GetAll(long organisationId)
        {
            return db.Currency.GetAll(organisationId);
        }

        public IList<ListItem> GetActiveItems(long organisationId)
        {
            return db.Currency.GetActiveItems(organisationId);
        }

        public Currency Get(long organisationId, long id)
        {
            // Looks up by id, then returns the currency only if it belongs to organisationId.
            var currency = db.Currency.FindById(id);
            return currency != null && currency.OrganisationId == organisationId ? currency : null;
        }

        public Currency Update(Currency model)
        {
            // Update checks only that Code is present and OrganisationId is non-zero before
            // writing. The uniqueness and system-currency checks happen in Create only.
            if (string.IsNullOrEmpty(model.Code))
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));

            if (model.OrganisationId == 0)
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));

            var updatedCurrency = db.Currency.Update(model.OrganisationId, model);
            db.SaveChanges();
            return updatedCurrency;
        }

        public Currency Create(Currency category)
        {
            if (string.IsNullOrEmpty(category.Code))
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));

            if (category.OrganisationId == 0)
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));

            // Checks run in this order, and the first failure throws before anything is written:
            // Code present, organisation set, Code unique in the organisation, then Code known to
            // the system currency list.
            if (!db.Currency.IsUnique(category.OrganisationId, 0, category.Code))
                throw new Exception(string.Format(Strings.XYZAlreadyExists, "'" + category.Description + "'"));

            if (systemCurrencyRepository.GetByCode(category.Code) == null)
                throw new Exception(string.Format(Strings.XYZIsNotValid, category.Description));

            var newCurrency = db.Currency.Create(category.OrganisationId, category);
            db.SaveChanges();
            return newCurrency;
        }

        public void Delete(long organisationId, long id)
        {
            // A currency that IsUsed reports as referenced is refused with an exception. Otherwise
            // it is deleted and saved.
            if (db.Currency.IsUsed(organisationId, id))
                throw new Exception(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsed, Strings.Currency));

            db.Currency.Delete(organisationId, id);
            db.SaveChanges();
        }
    }
}
