/*
 * Manages overtime rate records for an organisation by validating input, passing work to the
 * Overtimes repository of a shared unit of work, and committing with SaveChanges after each write.
 * Create and Update both run Validate first, so a nameless, organisation-less or duplicate-named
 * record never reaches the repository. Read methods pass straight through to the repository.
 * GetStaffDefault wraps the organisation's default in a StaffOvertime.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using Bralario.Models;
using System.Web;

namespace Bralario.Business.Practice.Concrete
{
    public class OvertimeService : IOvertimeService
	{
		private readonly IDatabaseUnitOfWork _db;

		public OvertimeService(IDatabaseUnitOfWork db)
		{
			_db = db;
		}

		public Overtime Create(Overtime overtime)
		{
			Validate(overtime);

			var result = _db.Overtimes.Create(overtime.OrganisationId, (newOvertime) =>
			{
				newOvertime.Name = overtime.Name;
				newOvertime.RateFactor = overtime.RateFactor;
				// New records are always created as non-default, whatever IsDefault the caller
				// passes.
				newOvertime.IsDefault = false;
				newOvertime.IsActive = overtime.IsActive;
				newOvertime.CostFactor = overtime.CostFactor;
			});

			_db.SaveChanges();

			return result;
		}

		public Overtime Update(Overtime overtime)
		{
			Validate(overtime);

			// Only IsActive and Name are copied onto the stored record, so changes to RateFactor,
			// CostFactor or IsDefault in the argument are not saved.
			var result = _db.Overtimes.Update(overtime.OrganisationId, overtime.Id, (updateOvertime) =>
			{
				updateOvertime.IsActive = overtime.IsActive;
				updateOvertime.Name = overtime.Name;
			});

			_db.SaveChanges();

			return result;
		}

		public void Delete(long organisationId, long id)
		{
			var entity = _db.Overtimes.GetById(organisationId, id);

			// A missing record raises a plain Exception, not a ValidationException like the other
			// checks.
			if (entity == null)
			{
				throw new Exception(Strings.RecordNotFound);
			}

			// A record the repository reports as used is refused, and the message names both the
			// record and Strings.ProjectSatges.
			if (_db.Overtimes.IsUsed(entity.OrganisationId, id))
			{
				throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, entity.Name, Strings.ProjectSatges));
			}

			_db.Overtimes.Delete(organisationId, id);

			_db.SaveChanges();
		}

		public Overtime GetById(long organisationId, long id)
		{
			return _db.Overtimes.GetById(organisationId, id);
		}

		public StaffOvertime GetStaffDefault(long organisationId)
		{
			var result = _db.Overtimes.Default(organisationId);
			
			if (result == null)
			{
				// With no default stored, an unsaved placeholder named "Standard" with OvertimeId
				// 0 is returned, so callers always get a non-null value.
				return new StaffOvertime { Overtime = new Overtime { Name = "Standard" }, OvertimeId = 0 };
			}

			return new StaffOvertime { Overtime = result, OvertimeId = result.Id };
		}

		public Overtime GetDefault(long organisationId)
		{
			return _db.Overtimes.Default(organisationId);
		}

		public IList<Overtime> GetAll(long organisationId)
		{
			return _db.Overtimes.GetAll(organisationId);
		}

		public IPagingList<Overtime> GetPaged(long organisationId, OvertimesCriteria criteria)
		{
			return _db.Overtimes.GetPaged(organisationId, criteria);
		}

		public IList<Overtime> FindStaffOvertimes(long organisationId)
		{
			// Sorting by Name happens in memory, after the repository returns every record.
			return _db.Overtimes.GetAll(organisationId).OrderBy(r => r.Name).ToList();
		}

		public bool HasTransactions(long organisationId, long overtimeRateId)
		{
			return _db.Transactions.HasTransactionForOvertime(organisationId, overtimeRateId);
		}

		private void Validate(Overtime overtime)
		{
			if(string.IsNullOrEmpty(overtime.Name))
			{
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Name));
			}

			if (overtime.OrganisationId == 0)
			{
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Organisation));
			}

			// The record's Id is passed along with the name, so the uniqueness check is tied to
			// this record.
			if( ! _db.Overtimes.IsUniqueName(overtime.OrganisationId, overtime.Id, overtime.Name))
			{
				throw new ValidationException(string.Format(Strings.XYZAlreadyExists, Strings.Name));
			}
		}
	}
}
