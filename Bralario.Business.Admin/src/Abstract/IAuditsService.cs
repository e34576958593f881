/*
 * Contract for reading application audits, optionally bounded by from and to dates.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Admin.Abstract
{
    public interface IAuditsService
    {
        IList<ApplicationAudit> GetApplicationAudits(DateTime? from = null, DateTime? to = null);
    }
}
