/*
 * Keeps custom field options scoped by organisation: Create stamps a new option with the
 * organisation id, lets the caller's callback fill it in, then adds it to the context without
 * saving; GetAll returns that organisation's options.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Models;
using Bralario.Data.Abstract;

namespace Bralario.Data.Concrete
{
	public class CustomFieldOptionRepository : ICustomFieldOptionRepository
	{
		private IPracticeDbContext _db;

		public CustomFieldOptionRepository(IPracticeDbContext db)
		{
			_db = db;
		}

		public CustomFieldOption Create(long organisationId, Action<CustomFieldOption> onCreated)
		{
			var org = _db.Organisations.AsQueryable().Where(o => o.Id == organisationId).FirstOrDefault();

			CustomFieldOption entity = new CustomFieldOption() { OrganisationId = organisationId };

			// The callback runs before Add, so the option is filled in before it is tracked.
			onCreated(entity);

			_db.CustomFieldOptions.Add(entity);

			return entity;
		}

		public List<CustomFieldOption> GetAll(long organisationId)
		{
			return _db.CustomFieldOptions
				.Where(f => f.OrganisationId == organisationId)
				.Include(f => f.CustomField)
				.ToList();
		}
	}
}
