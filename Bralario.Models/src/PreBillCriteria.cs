using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for the pre-bills of a project.
    /// </summary>
    public class PreBillCriteria : FilterCriteria
    {
        public long ProjectId { get; set; }
        public long? SelectedPreBillStatusId { get; set; }

        /// <summary>
        /// Choices of SelectedPreBillStatusId: every pre-bill, or only those with a balance left.
        /// </summary>
        public enum PreBillStatus
        {
            ShowAll = 0,
            ShowWithBalanceRemaining = 1
        }
    }
}
