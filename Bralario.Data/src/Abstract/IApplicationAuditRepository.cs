/*
 * Audit contract that records a new user by name and login provider and lists application audits
 * within a date range.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IApplicationAuditRepository
    {
        void SetNewUser(string userName, string loginProvider);

        IList<ApplicationAudit> GetAllByDateRange(DateTime dateFrom, DateTime dateTo);
    }
}
