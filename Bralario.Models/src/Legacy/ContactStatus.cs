using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A contact status of the legacy account and what it allows (invoices, transactions, projects,
    /// bills).
    /// </summary>
    public class ContactStatus : BaseLegacyModel
    {
        public string Name { get; set; }
        public bool Active { get; set; }
        public int Sort { get; set; }
        public bool Invoices { get; set; }
        public bool Transactions { get; set; }
        public bool Projects { get; set; }
        public bool Bills { get; set; }
        public bool ContactIsActive { get; set; }
    }
}
