using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    /// <summary>
    /// a model for setting up the bills sync.
    /// </summary>
    public class BillSyncSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BillSyncSettings"/> class.
        /// </summary>
        public BillSyncSettings()
        {
            // Exporting starts on for a new settings object, while the disable flag below starts
            // off.
            ExportBills = true;
            DisableExportBills = false;
            // -1 in the three option ids means no option has been picked yet; 0 is left free as a
            // real choice.
            ServiceOptionId = -1;
            AccountSourceId = -1;
            LineDescriptionOptionId = -1;
            // Empty rather than null, so code reading the account code can skip a null check.
            AccountCode = "";
            BillNoteAsZeroLineItem = true;
            ImportPaidStatus = true;
            FilterBills = false;
            // Created up front so the filter settings can be read even when FilterBills is false.
            FilteringOptions = new BillFilteringOptions();
        }

        /// <summary>
        /// Gets or sets a value indicating whether timesheet bills will be created.
        /// </summary>
        /// <value><c>true</c> indicates timesheet bills will
        /// be exported;<c>false</c>indicates timesheet bills will not be exported.</value>
        [Display(Name = "Export bills")]
        public bool ExportBills
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether export bill is disabled
        /// </summary>
        public bool DisableExportBills
        {
            get;
            set;
        }

        /// <summary>
        /// The three service mapping properties share one display name because each holds the same
        /// choice for a different accounting package; only the one for the connected package is
        /// used.
        /// </summary>
        [Display(Name = "Service Mapping Options")]
        public string QboServiceId
        {
            get;
            set;
        }
        [Display(Name = "Service Mapping Options")]
        public Guid XeroInventoryItemId
        {
            get;
            set;
        }
        [Display(Name = "Service Mapping Options")]
        public Guid MyobJobId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the service id.
        /// </summary>
        /// <value>
        /// The service id.
        /// </value>
        [Display(Name = "Service Name")]
        public int ServiceOptionId
        {
            get;
            set;
        }

        [Display(Name = "Bills account code")]
        public string AccountCode
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as a string, unlike the Guid MYOB account id, so the account id type follows each
        /// package's own format.
        /// </summary>
        public string AccountId
        {
            get;
            set;
        }

        public Guid MyobAccountId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the account source id.
        /// </summary>
        /// <value>
        /// The account source id.
        /// </value>
        [Display(Name = "Bills account code mapping")]
        public int AccountSourceId
        {
            get;
            set;
        }
        /// <summary>
        /// get or set bill line item anatation as zero or not.
        /// </summary>
        [Display(Name = "Bill note as zero line item")]
        public bool BillNoteAsZeroLineItem
        {
            get;
            set;
        }
        /// <summary>
        /// get or set bill paid status anatation to be imported or not
        /// </summary>
        [Display(Name = "Import paid status")]
        public bool ImportPaidStatus
        {
            get;
            set;
        }

        /// <summary>
        /// get or set bill line description for xero
        /// </summary>
        [Display(Name = "Bills Xero line description")]
        public int LineDescriptionOptionId
        {
            get;
            set;
        }

        /// <summary>
        /// Gates FilteringOptions; when false the cost centre and discipline lists are kept but not
        /// applied.
        /// </summary>
        [Display(Name = "Filter bills")]
        public bool FilterBills
        {
            get;
            set;
        }


        public BillFilteringOptions FilteringOptions { get; set; }
    }
}
