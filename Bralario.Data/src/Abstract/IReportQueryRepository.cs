/*
 * Declares report execution and lookups of filter values and column names for report designs.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Models.Abstract;

namespace Bralario.Data.Abstract
{
    public interface IReportQueryRepository
    {
        /// <summary>
        /// Has no organisationId parameter, so any scoping has to come from the criteria, the
        /// Report or the SecurityMatrix passed in.
        /// </summary>
        ReportResult RunReport(IReportCriteria reportCriteria, Report report, SecurityMatrix matrix);
        List<ReportDesignFilterId> FilterValues(long organisationId, ReportDesignFilter filterColumn);
        /// <summary>
        /// Returns string-keyed items, whereas FilterValues returns ReportDesignFilterId items for
        /// the same filter column.
        /// </summary>
        List<ReportDesignFilterStringId> FilterStringValues(long organisationId, ReportDesignFilter filterColumn);
        List<ReportDesignFilterStringId> GetStringDropdownListValues(long organisationId, ReportDesignFilter filterColumn);
        ReportDesign RunColumnNamesOnly(long organisationId, ReportDesign design);
    }
}
