/*
 * Options for invoice syncing, grouped into service mapping, account codes, terms and tax
 * mappings, project segments, invoice text and invoice filtering, with InvoiceFilteringOptions,
 * ProjectCustomFieldFilter and InvoiceSegmentRow as nested parts. The constructors give most
 * collections empty instances, so callers can add to them without a null check, and they set four
 * option ids to -1. Nothing here reads or checks the values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class InvoiceSyncSettings
    {
        public InvoiceSyncSettings()
        {
            // These four ids start at -1 rather than the int default 0; InvoiceTextOptionId is not
            // set and stays 0.
            ServiceOptionId = -1;
            InvoiceSourceId = -1;
            AccountSourceId = -1;
            ReferenceSourceId = -1;
            InvoicePrefixNumberingIds = new List<long>();
            TermsMapping = new Dictionary<string, string>();
            TaxMapping = new Dictionary<string, string>();
            AccountCode = "";
            // With these defaults AccountCodeFromItem is on, AccountCodeGenerate is off, and
            // AccountCode is empty rather than null.
            AccountCodeFromItem = true;
            AccountCodeGenerate = false;
            InvoiceTextAsLineItem = false;
            FilterInvoices = false;
            FilteringOptions = new InvoiceFilteringOptions();
        }

        [Display(Name = "Invoice Filter Options")]
        public int InvoiceSourceId { get; set; }

        /// <summary>
        /// The service id has one property per provider and two types: QboServiceId is a string,
        /// while XeroServiceId and MyobServiceId are Guids.
        /// </summary>
        [Display(Name = "Service Mapping Options")]
        public string QboServiceId { get; set; }

        [Display(Name = "Service Mapping Options")]
        public Guid XeroServiceId { get; set; }

        [Display(Name = "Service Mapping Options")]
        public Guid MyobServiceId { get; set; }

        [Display(Name = "Service Name")]
        public int ServiceOptionId { get; set; }

        [Display(Name = "Account Code")]
        public string AccountCode { get; set; } // Used for generate, pick from invoice item or manual

        /// <summary>
        /// Account Code for QBO/Xero
        /// </summary>
        public string AccountId { get; set; }
        /// <summary>
        /// MyobAccountId is a Guid, while the AccountId above is a string.
        /// </summary>
        public Guid MyobAccountId { get; set; }

        public bool AccountCodeFromItem { get; set; }
        public bool AccountCodeGenerate { get; set; }

        /// <summary>
        /// Not set in the constructor, so it starts false.
        /// </summary>
        [Display(Name = "Create service using Discipline/Cost centre")]
        public bool ServiceAutoCreate { get; set; }

        [Display(Name = "Invoice prefixes")]
        public IList<long> InvoicePrefixNumberingIds { get; set; }

        /// <summary>
        /// Maps string to string, each key to one value; the constructor gives it an empty
        /// dictionary, as it does TaxMapping.
        /// </summary>
        public Dictionary<string, string> TermsMapping { get; set; }

        [Display(Name = "Tax settings")]
        public Dictionary<string, string> TaxMapping { get; set; }

        /// <summary>
        /// Unlike the other collections, both segment lists are left null by the constructor, so
        /// readers must check them before use.
        /// </summary>
        public IList<InvoiceSegmentRow> ProjectSegments { get; set; }

        public IList<InvoiceSegmentRow> SubProjectSegments { get; set; }

        [Display(Name = "Account code mapping")]
        public int AccountSourceId { get; set; }

        [Display(Name = "Invoice reference")]
        public int ReferenceSourceId { get; set; }

        [Display(Name = "Invoice text as line item")]
        public bool InvoiceTextAsLineItem { get; set; }

        [Display(Name = "Synergy invoice text")]
        public int InvoiceTextOptionId { get; set; }

        [Display(Name = "Filter invoices")]
        public bool FilterInvoices { get; set; }

        public InvoiceFilteringOptions FilteringOptions { get; set; }
    }

    /// <summary>
    /// Filter switches and their lists: each FilterBy flag sits beside the list it names, and every
    /// list starts empty.
    /// </summary>
    public class InvoiceFilteringOptions
    {
        public InvoiceFilteringOptions()
        {
            InvoicePrefixIds = new List<long>();
            ProjectPrefixIds = new List<long>();
            InvoiceOfficeIds = new List<long>();
            ProjectCustomFields = new List<ProjectCustomFieldFilter>();
        }

        public bool FilterByInvoicePrefix { get; set; }
        [Display(Name = "Invoice filter invoice prefixes")]
        public IList<long> InvoicePrefixIds { get; set; }
        public bool FilterByProjectPrefix { get; set; }
        [Display(Name = "Invoice filter project prefixes")]
        public IList<long> ProjectPrefixIds { get; set; }

        public bool FilterByInvoiceOffice { get; set; }
        [Display(Name = "Invoice filter invoice offices")]
        public IList<long> InvoiceOfficeIds { get; set; }

        public bool FilterByProjectCustomField { get; set; }
        public IList<ProjectCustomFieldFilter> ProjectCustomFields { get; set; }
    }

    public class ProjectCustomFieldFilter
    {
        /// <summary>
        /// Ids starts as an empty list; the other fields keep their type defaults.
        /// </summary>
        public ProjectCustomFieldFilter()
        {
            Ids = new List<ListItemIdDescription>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string FilterType { get; set; } // combo, date, number, text
        public string Operation { get; set; }
        public string Display { get; set; }
        /// <summary>
        /// Each value kind has two slots (text, number, and date as int), so one filter can hold
        /// two operands of any of these kinds.
        /// </summary>
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public decimal Number1 { get; set; }
        public decimal Number2 { get; set; }
        public int DateAsInt1 { get; set; }
        public int DateAsInt2 { get; set; }

        public IList<ListItemIdDescription> Ids { get; set; }
    }

    /// <summary>
    /// One segment row whose fields are all strings, Required included.
    /// </summary>
    public class InvoiceSegmentRow
    {
        public string SourceOptionId { get; set; }
        public string Value { get; set; }
        public string AttributeOptionId { get; set; }
        public string Alternative { get; set; }
        public string Required { get; set; }
    }
}
