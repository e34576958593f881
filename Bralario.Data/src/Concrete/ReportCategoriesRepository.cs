using System;
using System.Collections.Generic;

using Bralario.Data.Abstract;

namespace Bralario.Data.Concrete
{ public class ReportCategoriesRepository : IReportCategoriesRepository
    { public List<String> All(long organisationId)
        { return new List<String> { "Contacts", "Projects", "Staff", "Financials" };
        }
    }
}
