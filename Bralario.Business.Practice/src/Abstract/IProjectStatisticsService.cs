/*
 * Declares aged debtor and aged work-in-progress queries by project or by manager or staff
 * contact. It also declares a single debtor for one project as at a due date.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Aged debtors and aged work in progress of projects.
    /// </summary>
    public interface IProjectStatisticsService
    {
        List<AgedDebtor> GetAgedDebtors(long organisationId, long projectId);
        List<AgedDebtor> GetMyAgedDebtors(long organisationId, long managerId);
        AgedDebtor GetAgedDebtor(long organisationId, long projectId, DateTime dueDate);
        List<AgedWip> GetForMyProjects(long organisationId, long staffId);
        List<AgedWip> GetById(long organisationId, long projectId);
    }
}
