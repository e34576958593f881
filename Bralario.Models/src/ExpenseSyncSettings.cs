using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    /// <summary>
    /// a model for setting up the expenses sync.
    /// </summary>
    public class ExpenseSyncSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpenseSyncSettings"/> class.
        /// </summary>
        public ExpenseSyncSettings()
        {
            ExportExpenses = true;
            DisableExportExpenses = false;
            // -1 means no option chosen, matching the bill settings.
            ServiceOptionId = -1;
            AccountSourceId = -1;
            LineDescriptionOptionId = -1;
            // Empty rather than null so readers need no null check.
            AccountCode = "";
            ExpenseNoteAsLineItem = true;
            FilterStaffExpenses = false;
            // Created up front so the filter can be read even while FilterStaffExpenses is false.
            FilteringOptions = new ExpenseFilteringOptions();
        }

        /// <summary>
        /// Gets or sets a value indicating whether expense bill will be created.
        /// </summary>
        /// <value><c>true</c> indicates expense bill will
        /// be exported;<c>false</c>indicates expense bill will not be exported.</value>
        [Display(Name = "Export expenses")]
        public bool ExportExpenses
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether export expense is disabled
        /// </summary>
        public bool DisableExportExpenses
        {
            get;
            set;
        }

        /// <summary>
        /// Same service choice stored per accounting package, as in the bill settings.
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

        [Display(Name = "Expenses account Code")]
        public string AccountCode
        {
            get;
            set;
        }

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
        [Display(Name = "Expenses account code mapping")]
        public int AccountSourceId
        {
            get;
            set;
        }
        /// <summary>
        /// GET OR SET expense annotaion is need to be line item
        /// </summary>
        [Display(Name = "Expense note as line item")]
        public bool ExpenseNoteAsLineItem
        {
            get;
            set;
        }

        /// <summary>
        /// get or set expense line description for Xero
        /// </summary>
        [Display(Name = "Expenses Xero line description")]
        public int LineDescriptionOptionId
        {
            get;
            set;
        }

        /// <summary>
        /// Gates FilteringOptions; when false the saved prefixes and custom field filters are kept
        /// but ignored.
        /// </summary>
        [Display(Name = "Filter staff expenses")]
        public bool FilterStaffExpenses
        {
            get;
            set;
        }

        public ExpenseFilteringOptions FilteringOptions { get; set; }
    }
}
