/*
 * Declares one query that returns an organisation's report categories as plain strings.
 */
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IReportCategoriesRepository
    {
        List<string> All(long organisationId);     
    }
}
