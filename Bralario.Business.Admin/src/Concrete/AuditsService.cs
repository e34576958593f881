/*
 * Reads application audit records for a date window from the table unit of work, filling in a
 * default window when either bound is missing.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Admin.Concrete
{

    /// <summary>
    /// audits service
    /// </summary>
    public class AuditsService : IAuditsService
    {

        #region Private Variables

        private readonly ITableUnitOfWork _table;

        #endregion


        #region Constructors

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="table"></param>
        public AuditsService(ITableUnitOfWork table)
        {
            _table = table;
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// get audits by date range
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public IList<ApplicationAudit> GetApplicationAudits(DateTime? from = null, DateTime? to = null)
        {
            // Each missing bound is defaulted on its own. With neither given, the window runs from
            // 20 days before now (UTC) to now. Given values are passed through unchanged, with no
            // UTC conversion.
            DateTime start = (from.HasValue) ? from.Value : DateTime.UtcNow.AddDays(-20);
            DateTime until = (to.HasValue) ? to.Value : DateTime.UtcNow;
            return _table.ApplicationAudits.GetAllByDateRange(start, until);
        }

        #endregion

    }

}
