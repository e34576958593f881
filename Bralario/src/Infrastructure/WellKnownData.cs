/*
 * Holds the program's fixed reference data as static lists: countries, time-zone bands, expense
 * and transaction types, transaction, note, purchase-order, template, remuneration and active
 * statuses. It also offers lookups and yes/no checks over those lists, and maps between trial and
 * non-trial product ids. Most lists are built on first read and kept in a private static field, so
 * later reads return that same list object. The purchase-order and active/inactive lists are
 * rebuilt on every read instead. Several named accessors find their entry by its Name or Text
 * string, so those strings and the accessors must be changed together.
 */
namespace Bralario.Infrastructure
{
    using Bralario.Infrastructure.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class WellKnownData
    {
        /// <summary>
        /// Transaction status ids under the names of their status texts, the same numbers as
        /// WellKnownConstants.TransactionStatus.
        /// </summary>
        public static class TransactionStatuses
        {
            /// <summary>
            /// Each of these is a const, so WellKnownConstants.TransactionStatus members must also
            /// be compile-time constants. Their values are copied into every caller when it is
            /// compiled, so a change there needs a rebuild of the code that uses these names.
            /// </summary>
            public const long Drafted = WellKnownConstants.TransactionStatus.New;
            public const long Submitted = WellKnownConstants.TransactionStatus.ReadyForApproval;
            public const long Queried = WellKnownConstants.TransactionStatus.Queried;
            public const long Declined = WellKnownConstants.TransactionStatus.Rejected;
            public const long Resubmitted = WellKnownConstants.TransactionStatus.Edited;
            public const long Wip = WellKnownConstants.TransactionStatus.Approved;
            public const long Locked = WellKnownConstants.TransactionStatus.Complete;
            public const long WrittenOff = WellKnownConstants.TransactionStatus.CompleteAndWrittenOff;
            public const long DraftInvoice = WellKnownConstants.TransactionStatus.DraftInvoice;
            public const long Invoiced = WellKnownConstants.TransactionStatus.Billed;
        }

        /// <summary>
        /// Cache fields for the lazily built lists; each stays null until its property is first
        /// read. _purchaseOrderStatus and _activeNonActiveStatus are instead replaced with a fresh
        /// list on every read.
        /// </summary>
        private static List<TimeZoneOffset> _timeZoneOffset;
        private static List<Country> _countries;
        private static List<TypeItem> _expenseTypes;
        private static List<TypeItem> _transactionTypes;
        private static List<TypeItem> _transactionStatus;
        private static List<ListItem> _noteStatus;
        private static IList<ListItem> _purchaseOrderStatus;
        private static List<ListItem> _templateTypes;
        private static List<ListItem> _remunerationTypes;
        private static List<ListItem> _activeNonActiveStatus;

        public static IList<TimeZoneOffset> TimeZoneOffsets
        {
            get
            {
                // Built once and then reused, so any caller that changes the returned list changes
                // it for every later reader.
                if (_timeZoneOffset == null)
                {
                    // Each band ties a range of whole-hour offsets, TimeZoneOffsetFrom to
                    // TimeZoneOffsetTo, to the Id of an entry in Countries.
                    _timeZoneOffset = new List<TimeZoneOffset>
                    {
                        new TimeZoneOffset { ClosestBillingCountryId = 3, TimeZoneOffsetFrom = -12, TimeZoneOffsetTo = -1 },
                        new TimeZoneOffset { ClosestBillingCountryId = 4, TimeZoneOffsetFrom = 0, TimeZoneOffsetTo = 3 },
                        new TimeZoneOffset { ClosestBillingCountryId = 1, TimeZoneOffsetFrom = 4, TimeZoneOffsetTo = 11 },
                        new TimeZoneOffset { ClosestBillingCountryId = 2, TimeZoneOffsetFrom = 11, TimeZoneOffsetTo = 12 }
                    };
                }
                return _timeZoneOffset;
            }
        }

        public static IList<Country> Countries
        {
            get
            {
                // Same build-once pattern as the other cached lists; the Id values here are the
                // keys that GetCountry and TimeZoneOffsets.ClosestBillingCountryId refer to.
                if (_countries == null)
                {
                    _countries = new List<Country>
                    {
                        new Country { Id = 1, Name = "Australia", Culture="en-AU", TimezoneId="AUS Eastern Standard Time", Currency="AUD", CreditCardSurCharge=3, TaxRatePercentage=10, SurchargeIncludesTax=true },
                        new Country { Id = 2, Name = "New Zealand", Culture="en-NZ", TimezoneId="New Zealand Standard Time", Currency="NZD", CreditCardSurCharge=4.0M, TaxRatePercentage=0, SurchargeIncludesTax=true },
                        new Country { Id = 3, Name = "United States", Culture="en-US", TimezoneId="Eastern Standard Time", Currency="USD", CreditCardSurCharge=2.0M, TaxRatePercentage=0, SurchargeIncludesTax=false },
                        new Country { Id = 4, Name = "United Kingdom", Culture="en-GB", TimezoneId="GMT Standard Time", Currency="GBP", CreditCardSurCharge=3.0M, TaxRatePercentage=0, SurchargeIncludesTax=false },
                        new Country { Id = 5, Name = "Europe", Culture="en-GB", TimezoneId="GMT Standard Time", Currency="EUR", CreditCardSurCharge=3.0M, TaxRatePercentage=0, SurchargeIncludesTax=false }
                    };
                }
                return _countries;
            }
        }


        /// <summary>
        /// A null id falls back to the default country. For example, GetCountry(null) reads
        /// DefaultCountry, which calls GetCountry(1) and returns Australia. Single throws when no
        /// country has the id, for example 6.
        /// </summary>
        public static Country GetCountry(long? id)
        {
            id = id ?? DefaultCountry.Id;
            return Countries.Single(x => x.Id == id);
        }

        /// <summary>
        /// Passes a non-null 1, so GetCountry never reaches its null branch here and there is no
        /// endless recursion.
        /// </summary>
        public static Country DefaultCountry
        {
            get
            {
                return GetCountry(1);
            }
        }

        /// <summary>
        /// Business services can ask for different amounts pagesize, but we shouldn't accept 'too large' a pagesize, to prevent a denial of service attack.
        /// We'll use 1000 as the 'too large' threshold.
        /// </summary>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static bool IsValidPageSize(int pageSize)
        {
            // Accepts 1 to 1000 inclusive: 0 and negatives give false, 1000 gives true, 1001 gives
            // false.
            return pageSize > 0 && pageSize <= 1000;
        }

        public static IList<TypeItem> ExpenseTypes
        {
            get
            {
                if (_expenseTypes == null)
                {
                    _expenseTypes = new List<TypeItem>
                    {
                        new TypeItem { Id = 100, Name = "General"},
                        new TypeItem { Id = 110, Name = "Airfares"},
                        new TypeItem { Id = 120, Name = "Consulting"},
                        new TypeItem { Id = 130, Name = "Taxi fares"},
                        new TypeItem { Id = 140, Name = "Accomodation"},
                    };
                }
                return _expenseTypes;
            }
        }

        /// <summary>
        /// SingleOrDefault gives null for an id not in the list, for example 150.
        /// </summary>
        public static TypeItem GetExpenseType(long id)
        {
            return ExpenseTypes.SingleOrDefault(x => x.Id == id);
        }

        public static IList<TypeItem> TransactionTypes
        {
            get
            {
                if (_transactionTypes == null)
                {
                    _transactionTypes = new List<TypeItem>
                    {
                        new TypeItem { Id = 100, Name = "Time", Display="Time"},
                        new TypeItem { Id = 200, Name = "TimeExpense", Display="Time expense"},
                        new TypeItem { Id = 220, Name = "OfficeExpense", Display="Office"},
                        new TypeItem { Id = 230, Name = "InvoiceExpense", Display="Invoice"},
                        new TypeItem { Id = 240, Name = "Allocate", Display="Allocate"},
                    };
                }
                return _transactionTypes;
            }
        }

        /// <summary>
        /// A fixed value, not worked out from TransactionTypes. The two timesheet type ids, 100 and
        /// 200, both lie below it.
        /// </summary>
        public static long TimesheetsTransactionMaxId { get { return 211; } }

        public static IList<TypeItem> TimesheetsTransactionTypes
        {
            get
            {
                // Picks the entries by Name, so this returns the Time (100) and TimeExpense (200)
                // items in list order. A new list is made on each call, while the items themselves
                // are the cached ones.
                return TransactionTypes.Where(x => x.Name == "Time" || x.Name == "TimeExpense").ToList();
            }
        }

        public static TypeItem GetTransactionType(long id)
        {
            // FirstOrDefault gives null when no transaction type has the id.
            return WellKnownData.TransactionTypes.FirstOrDefault(x => x.Id == id);
        }

        public static TypeItem TimeTransactionType
        {
            get
            {
                // These accessors look up by Name with Single, so renaming or duplicating "Time",
                // "TimeExpense" or "Allocate" in the list makes them throw.
                return WellKnownData.TransactionTypes.Single(x => x.Name == "Time");
            }
        }

        public static TypeItem TimeExpenseTransactionType
        {
            get
            {
                return WellKnownData.TransactionTypes.Single(x => x.Name == "TimeExpense");
            }
        }

        public static TypeItem AllocateTransactionType
        {
            get
            {
                return WellKnownData.TransactionTypes.Single(x => x.Name == "Allocate");
            }
        }

        public static IList<TypeItem> TransactionStatus
        {
            get
            {
                if (_transactionStatus == null)
                {
                    // Every id except "Open" comes from the TransactionStatusType enum; "Open" is
                    // fixed at 0.
                    _transactionStatus = new List<TypeItem>
                    {
                        new TypeItem { Id = 0, Name = "Open"},
                        new TypeItem { Id = (long)TransactionStatusType.Submitted, Name = "Submitted"},
                        new TypeItem { Id = (long)TransactionStatusType.WIP, Name = "WIP"},
                        new TypeItem { Id = (long)TransactionStatusType.WriteOff, Name = "Written/Off"},
                        new TypeItem { Id = (long)TransactionStatusType.Invoiced, Name = "Invoiced"},
                        new TypeItem { Id = (long)TransactionStatusType.Invoiceline, Name = "Invoiceline" },
                    };
                }
                return _transactionStatus;
            }
        }

        /// <summary>
        /// The id is cast to the enum without checking, so any value that isn't WriteOff or
        /// Invoiced returns false, even one the enum doesn't define.
        /// </summary>
        public static bool IsInvoicedOrWrittenOffStatus(long id)
        {
            TransactionStatusType status = (TransactionStatusType)id;
            switch (status)
            {
                case TransactionStatusType.WriteOff:
                case TransactionStatusType.Invoiced:
                    return true;
                default:
                    return false;
            }
        }

        public static TypeItem WIPStatus
        {
            get
            {
                // Found by Name, so it returns null if the "WIP" entry is renamed;
                // GetDefaultTransactionStatus below does the same lookup.
                return WellKnownData.TransactionStatus.FirstOrDefault(x => x.Name == "WIP");
            }
        }

        /// <summary>
        /// The stage fee type of unearned income.
        /// </summary>
        public static TypeItem FeeTypeUnearnedIncome
        {
            // A new TypeItem is made on every read, so two reads are different objects; compare
            // them by Id, not by reference.
            get { return new TypeItem { Id = WellKnownConstants.FeeType.UnearnedIncome, Name = "UnearnedIncome", Display = "Unearned income" }; }
        }

        /// <summary>
        /// Stage status types of disbursement and recoverable items: completed, and charged at a
        /// fixed fee.
        /// </summary>
        public static TypeItem CompletedItemStatusType
        {
            // Like FeeTypeUnearnedIncome, this and FixedFeeItemStatusType create a new instance on
            // each read, with the Id taken from WellKnownConstants.StatusType.
            get { return new TypeItem { Id = (long)WellKnownConstants.StatusType.Completed, Name = "Completed", Display = "Completed" }; }
        }

        public static TypeItem FixedFeeItemStatusType
        {
            get { return new TypeItem { Id = (long)WellKnownConstants.StatusType.FixedFeeItem, Name = "FixedFeeItem", Display = "Fixed fee item" }; }
        }

        public static TypeItem WrittenOffStatus
        {
            get
            {
                // Found by Name, so this lookup depends on the exact text "Written/Off", slash
                // included; InvoicedStatus and InvoicelineStatus work the same way.
                return WellKnownData.TransactionStatus.FirstOrDefault(x => x.Name == "Written/Off");
            }
        }

        public static TypeItem InvoicedStatus
        {
            get
            {
                return WellKnownData.TransactionStatus.FirstOrDefault(x => x.Name == "Invoiced");
            }
        }

        public static TypeItem InvoicelineStatus
        {
            get
            {
                return WellKnownData.TransactionStatus.FirstOrDefault(x => x.Name == "Invoiceline");
            }
        }

        public static TypeItem GetTransactionStatus(long id)
        {
            // Gives null for an id not in TransactionStatus, for example 999.
            return WellKnownData.TransactionStatus.FirstOrDefault(x => x.Id == id);
        }

        public static TypeItem GetDefaultTransactionStatus
        {
            get
            {
                return WellKnownData.TransactionStatus.FirstOrDefault(x => x.Name == "WIP");
            }
        }

        public static bool IsInvoicedStatus(long id)
        {
            // Reads Name from the result of GetTransactionStatus, so the id must be in
            // TransactionStatus; an unknown id gives null and reading Name then throws
            // NullReferenceException.
            return GetTransactionStatus(id).Name == "Invoiced";
        }

        public static bool IsWIPStatus(long id)
        {
            // Same precondition as IsInvoicedStatus: the id must be one of the TransactionStatus
            // entries.
            return GetTransactionStatus(id).Name == "WIP";
        }

        public static bool IsInvoicelineStatus(long id)
        {
            // Compares ids rather than names: it finds the "Invoiceline" entry by Name and then
            // checks its Id against the argument.
            return InvoicelineStatus.Id == id;
        }

        public static IList<ListItem> NoteStatus
        {
            get
            {
                if (_noteStatus == null)
                {
                    // Only one status exists, so any value other than 1 passed to GetNoteStatus
                    // makes Single throw.
                    _noteStatus = new List<ListItem>()
                    {
                        new ListItem { Value = 1, Text = "Active" },
                    };
                }

                return _noteStatus;
            }
        }
        
        public static ListItem GetNoteStatus(long value)
        {
            return NoteStatus.Single(x => x.Value == value);
        }

        public static ListItem GetDefaultNoteStatus
        {
            get
            {
                // First throws if no entry has the text "Active", because it has no default to
                // fall back on.
                return NoteStatus.First(x => x.Text == "Active");
            }
        }

        public static IList<ListItem> PurchaseOrderStatus
        {
            get
            {
                // Built fresh on every read, so each call returns a new list with new ListItem
                // objects.
                _purchaseOrderStatus = new List<ListItem>()
                {
                    new ListItem { Value = 0, Text = "Draft" },
                    new ListItem { Value = 1, Text = "Open" },
                    new ListItem { Value = 2, Text = "Billed" },
                    new ListItem { Value = 3, Text = "Cancelled" },
                };
                return _purchaseOrderStatus;
            }
        }

        public static ListItem GetPurchaseOrderStatus(long value)
        {
            // Single throws for a value outside 0 to 3.
            return PurchaseOrderStatus.Single(x => x.Value == value);
        }

        public static ListItem GetDefaultPurchaseOrderStatus
        {
            get
            {
                return PurchaseOrderStatus.First(x => x.Text == "Draft");
            }
        }

        public static IList<ListItem> GetMainPurchaseOrderStatus(Boolean IsOpenAndNotBilled = false)
        {
            // "Billed" is never returned. Passing true gives Draft, Open and Cancelled, in the
            // order of PurchaseOrderStatus. The default false gives only Draft and Open.
            if (IsOpenAndNotBilled)
                return PurchaseOrderStatus.Where(x => x.Text == "Draft" || x.Text == "Cancelled" || x.Text == "Open").ToList<ListItem>();
            else
                return PurchaseOrderStatus.Where(x => x.Text == ("Draft") || x.Text == "Open").ToList<ListItem>();
        }

         public static IList<ListItem> TemplateTypes
        {
            get
            {
                if (_templateTypes == null)
                {
                    _templateTypes = new List<ListItem>()
                    {
                        new ListItem { Value = 1, Text = "Project", Selected = false },
                        new ListItem { Value = 2, Text = "Staff", Selected = false },
                        new ListItem { Value = 3, Text = "Email", Selected = false },

                    };
                }

                return _templateTypes;
            }
        }
        
        /// <summary>
        /// Single throws for a Value outside 1 to 3.
        /// </summary>
        public static ListItem GetTemplateByTypeId(long value)
        {
            return TemplateTypes.Single(x => x.Value == value);
        }

        public static ListItem GetTemplateByType(string text)
        {
            // Text is matched with string equality, which is ordinal and case-sensitive, so
            // "project" finds nothing and Single throws.
            return TemplateTypes.Single(x => x.Text == text);
        }

        public static ListItem GetDefaultTemplateType
        {
            get
            {
                // Returns the cached "Project" item, so it is the same object that
                // GetTemplateByTypeId(1) returns.
                return TemplateTypes.First(x => x.Text == "Project");
            }
        }

        public static IList<ListItem> RemunerationTypes
        {
            get
            {
                if (_remunerationTypes == null)
                {
                    _remunerationTypes = new List<ListItem>()
                    {
                        new ListItem { Value = 1, Text = "Salary", Selected = false },
                        new ListItem { Value = 2, Text = "Wages", Selected = false },
                        new ListItem { Value = 3, Text = "PartTime", Selected = false },
                        new ListItem { Value = 4, Text = "Casual", Selected = false },
                        new ListItem { Value = 5, Text = "Contract", Selected = false }
                    };
                }
                return _remunerationTypes;
            }
        }

        public static ListItem GetRemunerationTypesById(long value)
        {
            // Single throws for a Value outside 1 to 5.
            return RemunerationTypes.Single(x => x.Value == value);
        }

        public static ListItem GetRemunerationByType(string text)
        {
            // Matching is exact and case-sensitive, so "Part time" doesn't match "PartTime" and
            // Single throws.
            return RemunerationTypes.Single(x => x.Text == text);
        }

        public static ListItem GetDefaultRemunerationTypes
        {
            get
            {
                return RemunerationTypes.First(x => x.Text == "Salary");
            }
        }

        public static IList<ListItem> ActiveNonActiveStatus
        {
            get
            {
                // Rebuilt on every read like PurchaseOrderStatus. Value 1 means active and 0 means
                // inactive.
                _activeNonActiveStatus = new List<ListItem>()
                {
                    new ListItem { Value = 0, Text = "Inactive" },
                    new ListItem { Value = 1, Text = "Active" }
                };
                return _activeNonActiveStatus;
            }
        }



        public static bool IsActiveStageStatus(long status)
        {
            // Each Constants.BillStatus member is cast to int and then widened to long for the
            // comparison. Only these four bill statuses count as active stages; any other value
            // returns false.
            return status == (int)Constants.BillStatus.LEAD ||
                   status == (int)Constants.BillStatus.QUOTE ||
                   status == (int)Constants.BillStatus.ESTIMATE ||
                   status == (int)Constants.BillStatus.ADDITIONAL;
        }

        public static bool IsTrial(long productID)
        {
            // The trial ids are exactly the three values that NonTrialToTrial produces.
            return productID == 350 || productID == 450 || productID == 550;
        }

        public static long TrialToNonTrial(long productID)
        {
            // Each trial id maps to the id 50 lower: 350 becomes 300, 450 becomes 400 and 550
            // becomes 500.
            switch (productID)
            {
                case 350: return 300;
                case 450: return 400;
                case 550: return 500;
                // Any other id, including one that is already non-trial such as 300, is logged as
                // an error and returned unchanged rather than throwing.
                default:
                    {
                        TraceLogger.LogError("Unexpected product id " + productID, null);
                        return productID;
                    }
            }
        }

        public static long NonTrialToTrial(long productID)
        {
            // The reverse of TrialToNonTrial: each id maps to the id 50 higher, for example 400
            // becomes 450. Anything else is logged and passed back unchanged.
            switch (productID)
            {
                case 300: return 350;
                case 400: return 450;
                case 500: return 550;
                default:
                    {
                        TraceLogger.LogError("Unexpected product id " + productID, null);
                        return productID;
                    }
            }
        }

        public static string ProductIDToProductName(long productID)
        {
            // Covers the six ids that the two mapping methods use; any other id gives "Unknown"
            // and is not logged.
            switch (productID)
            {
                case 300: return "Professional";
                case 350: return "Professional trial";
                case 400: return "Business";
                case 450: return "Business trial";
                case 550: return "Enterprise trial";
                case 500: return "Enterprise";
                default: return "Unknown";
            }
        }
    }
}
