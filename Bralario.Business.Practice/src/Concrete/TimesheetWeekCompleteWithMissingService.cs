/*
 * Creates and deletes TimesheetWeekCompleteWithMissing records through the injected database unit
 * of work, keyed by organisation, staff member and week. Add copies selected fields into the
 * entity the repository supplies; Remove first finds the record by that key and then removes the
 * instance it found.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using static Bralario.Infrastructure.WellKnownConstants;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class TimesheetWeekCompleteWithMissingService : ITimesheetWeekCompleteWithMissingService
    {
	private readonly IDatabaseUnitOfWork _unitOfWork;

        public TimesheetWeekCompleteWithMissingService(IDatabaseUnitOfWork unitOfWork)
        {
	    _unitOfWork = unitOfWork;
        }

        public TimesheetWeekCompleteWithMissing Add(TimesheetWeekCompleteWithMissing timesheetCompleted)
        {
            // Only OrganisationId, StaffId, Week and ApprovedById are copied into the entity
            // passed to this initialiser; any other value set on the argument is not carried over.
            return _unitOfWork.TimesheetWeekCompleteWithMissing.Add(timesheetWeekCompleteWithMissing =>
            {
                timesheetWeekCompleteWithMissing.OrganisationId = timesheetCompleted.OrganisationId;
                timesheetWeekCompleteWithMissing.StaffId = timesheetCompleted.StaffId;
                timesheetWeekCompleteWithMissing.Week = timesheetCompleted.Week;
                timesheetWeekCompleteWithMissing.ApprovedById = timesheetCompleted.ApprovedById;
            });
        }

        public TimesheetWeekCompleteWithMissing Remove(long organisationId, long staffId, int date)
        {
            // The int date is the third key part, the same slot that Add fills from Week; neither
            // method in this class calls SaveChanges.
            TimesheetWeekCompleteWithMissing isRemove = _unitOfWork.TimesheetWeekCompleteWithMissing.Find(organisationId, staffId, date);
            return _unitOfWork.TimesheetWeekCompleteWithMissing.Remove(isRemove);
        }
    }
}
