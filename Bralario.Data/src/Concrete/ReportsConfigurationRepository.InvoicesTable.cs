/*
 * Builds the report definition for invoices: a ReportTable named "Invoices" with its typed columns
 * and its joins to related tables, returned new on every call. Most columns map straight to
 * invoice fields. Others declare RequiredColumns and a PrepareValue or PrepareValues callback that
 * computes the value after the rows are fetched. CancelledDate does this with a second query over
 * the whole result table. The five aged columns read the configuration's aged debtor groups twice:
 * to replace their headers with a group's Range and to place each invoice's owing amount into at
 * most one of them.
 */
namespace Bralario.Data.Concrete
{
    using Abstract;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Bralario.Data.Office;
    using Bralario.Infrastructure;
    using Bralario.L10n;
    using Bralario.Models;
    using Bralario.Resources;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Linq;
    using Configuration = Bralario.Models.Configuration;

    public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
    {
        /// <summary>
        /// Keeps no state between calls; each call creates and fills a fresh ReportTable. Columns
        /// are added one per Add call, and the Tee callbacks adjust the column just added before
        /// the next one is created.
        /// </summary>
        private ReportTable invoicesTable()
        {
            // Name is the fixed key "Invoices", which the callbacks below also use as the prefix
            // in field names such as "Invoices.Id". Display and ColumnPrefix come from localised
            // Strings. DefaultSecurity is the "InvoicesRead" key as written.
            var table = new ReportTable
            {
                Name = "Invoices",
                Display = Strings.Invoices,
                ColumnPrefix = Strings.Invoice,
                DefaultSecurity = "InvoicesRead",
            };
            // The Id column cannot be filtered, selected or sorted, yet it stays in the table
            // because CancelledDate names "Id" in its RequiredColumns and reads "Invoices.Id" to
            // match invoices with their related rows.
            table
                .AddDecimal("Id", "Id", "")
                .Tee(column =>
                {
                    column.CanFilter = false;
                    column.CanSelect = false;
                    column.CanSort = false;
                });
            table.AddString("InvoiceNumber", Strings.Number, "");
            table.AddString("Prefix", Strings.Prefix, "");
            table.AddDate("Date", Strings.Date, "");
            table.AddDate("From", Strings.From, "");
            table.AddDate("To", Strings.To, "");
            table.AddDate("DueDate", Strings.DueDate, "");
            // CancelledDate is not read from the invoice row itself. It is filled in for the whole
            // result table after the rows are fetched, from related invoice rows found by a
            // separate query.
            table.AddDate("CancelledDate", Strings.CancelledDate, "").ForEach(column =>
            {
                // The callback below reads "Invoices.InvoiceType", "Invoices.Status" and
                // "Invoices.Id". These three fields are listed here, separated by pipes, so they
                // are part of the fetched rows.
                column.RequiredColumns = "InvoiceType|Status|Id";
                // Called with the fetched table t and an object c whose Id scopes the lookup query
                // to one OrganisationId. It changes the rows of t in place and returns nothing.
                column.PrepareValues = (t, c) =>
                {
                    // Maps each candidate invoice id to the date found for it. Each value starts
                    // as null and stays null if the query returns no match for that id.
                    var invoiceIds = new Dictionary<long, DateTime?>();
                    foreach (DataRow dr in t.Rows)
                    {
                        // A row joins the candidate set only if its InvoiceType is "I", its Status
                        // is "CANCELLED" and its id is not 0. The ContainsKey check keeps an id
                        // that appears on several rows, for example once per joined stage or
                        // payment, from being added twice.
                        var id = dr.LongValue("Invoices.Id");
                        if (dr.StringValue("Invoices.InvoiceType") == "I" &&
                            dr.StringValue("Invoices.Status") == "CANCELLED" &&
                            id != 0 && !invoiceIds.ContainsKey(id))
                        {
                            // For example, rows with ids 5, 5 and 6 where only 5 is a cancelled
                            // "I" invoice leave the dictionary holding the single key 5 with a
                            // null value.
                            invoiceIds.Add(id, null);
                        }
                    }
                    // If no cancelled invoices don't bother going any further
                    if (invoiceIds.Count == 0)
                        return;
                    // Selects the Date of every row with InvoiceType 'D' in organisation c.Id
                    // whose ParentInvoiceId is one of the collected keys. The keys are turned into
                    // the IN list by ToCVSList.
                    var sql = string.Format(@"
                        SELECT ParentInvoiceId, [Date] from invoices 
                        Where InvoiceType= 'D' and  OrganisationId = {0} and ParentInvoiceId IN ({1})", c.Id, invoiceIds.Keys.ToList().ToCVSList());
                    // Each returned row writes its Date into the entry for its ParentInvoiceId. If
                    // several 'D' rows share one parent, the last row read overwrites the earlier
                    // ones. Parent ids that are not in the dictionary are ignored.
                    ForEachRow(sql, null, r =>
                    {
                        if (invoiceIds.ContainsKey(r.LongValue("ParentInvoiceId")))
                        {
                            invoiceIds[r.LongValue("ParentInvoiceId")] = r.DateValue("Date");
                        }
                    });
                    // The second pass over t writes the result into every row. Because the loop
                    // matches by id, duplicated rows of one invoice all get the same value.
                    foreach (DataRow row in t.Rows)
                    {
                        if (invoiceIds.ContainsKey(row.LongValue("Invoices.Id")))
                        {
                            // A cancelled invoice with no matching 'D' row gets the null value
                            // still held in its entry.
                            row["Invoices.CancelledDate"] = invoiceIds[row.LongValue("Invoices.Id")];
                        }
                        else
                        {
                            // Any row that is not a cancelled "I" invoice gets DBNull. So with
                            // keys {5} and rows 5 and 6, row 6 is cleared even if it held a value
                            // before.
                            row["Invoices.CancelledDate"] = DBNull.Value;
                        }
                    }
                };
                // The value only exists after the fetch and this callback, so it cannot take part
                // in filtering or sorting.
                column.CanFilter = false;
                column.CanSort = false;
            });
            table.AddString("ABN", Strings.ABN, "");
            table.AddString("Text", Strings.Text, "");
            // Type and Status offer a fixed set of choices from WellKnownConstants, not a list
            // loaded from the database.
            table.AddFixedStringList("InvoiceType", "InvoiceType", Strings.Type, WellKnownConstants.InvoiceTypes, "");
            table.AddFixedStringList("Status", "Status", Strings.Status, WellKnownConstants.InvoiceStatuses, "");
            table.AddBoolean("IsPaid", Strings.IsPaid, "");
            // Each AddList column has a key field on the invoice (here InvoiceTermId) and a query
            // that returns Id and Description pairs, limited to rows whose OrganisationId equals
            // the @1 parameter. Term and TermDescription share one key but show different text.
            table.AddList("InvoiceTerms.Term", "InvoiceTermId", Strings.Term, "SELECT Id as [Id], Term as [Description] FROM InvoiceTerms WHERE OrganisationId = @1", "");
            table.AddList("InvoiceTerms.Description", "InvoiceTermId", Strings.TermDescription, "SELECT Id as [Id], Description as [Description] FROM InvoiceTerms WHERE OrganisationId = @1", "");
            table.AddList("Offices.Name", "OfficeId", Strings.Office, "SELECT Id as [Id], Name as [Description] FROM Offices WHERE OrganisationId = @1", "");
            // This and the following eleven amount columns, the AmountX, CreditsX, WriteOffX and
            // TotalX groups, are each passed to Depreciate as soon as they are added.
            table
                .AddCurrency("AmountExTax", Strings.RevenueExTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("AmountIncTax", Strings.RevenueIncTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("AmountTax", Strings.RevenueTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("CreditsExTax", Strings.CreditsExTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("CreditsIncTax", Strings.CreditsIncTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("CreditsTax", Strings.CreditsTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("WriteOffExTax", Strings.WriteOffExTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("WriteOffIncTax", Strings.WriteOffIncTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("WriteOffTax", Strings.WriteOffTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("TotalExTax", Strings.TotalExTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("TotalIncTax", Strings.TotalIncTax, "")
                .Tee(c => c.Depreciate());
            table
                .AddCurrency("TotalTax", Strings.TotalTax, "")
                .Tee(c => c.Depreciate());
            table.AddCurrency("InvoiceTotalExTax", Strings.InvoiceTotalExTax, "");
            table.AddCurrency("InvoiceTotalIncTax", Strings.InvoiceTotalIncTax, "");
            table.AddCurrency("InvoiceTotalTax", Strings.InvoiceTotalTax, "");
            // ExchangeRate can be shown in a report but not filtered or sorted. The foreign
            // currency columns below also list it in their RequiredColumns.
            table
                .AddDecimal("ExchangeRate", Strings.ExchangeRate, "")
                .Tee(column =>
                {
                    column.CanFilter = false;
                    column.CanSelect = true;
                    column.CanSort = false;
                });
            // CurrencyId is hidden like Id. It stays in the table because the Currencies list
            // columns and every foreign currency column depend on it.
            table
                .AddDecimal("CurrencyId", "CurrencyId", "")
                .Tee(column =>
                {
                    column.CanFilter = false;
                    column.CanSelect = false;
                    column.CanSort = false;
                });
            // Code and Symbol both take their key from CurrencyId. These are the Code and Symbol
            // names that the foreign currency columns list as required.
            table.AddList("Currencies.Code", "CurrencyId", Strings.Currency, "SELECT C.Id as [Id], C.Code as [Description] FROM Currencies C WHERE C.OrganisationId = @1", "");
            table.AddList("Currencies.Symbol", "CurrencyId", Strings.Symbol, "SELECT C.Id as [Id], C.Symbol as [Description] FROM Currencies C WHERE C.OrganisationId = @1", "");
            // Each foreign currency column requires its base amount, ExchangeRate, Code, Symbol
            // and CurrencyId. AddForeignCurrency receives the base field name and this column's
            // own name to set up how the value is produced. Since the value is derived, filtering
            // and sorting are turned off.
            table
                .AddForeignCurrency("InvoiceTotalExTaxForeignCurrency", Strings.InvoiceTotalExTaxForeignCurrency, "")
                .Tee(column =>
                {
                    column.RequiredColumns = "InvoiceTotalExTax|ExchangeRate|Code|Symbol|CurrencyId";
                    AddForeignCurrency(column, "InvoiceTotalExTax", "InvoiceTotalExTaxForeignCurrency");
                    column.CanFilter = false;
                    column.CanSort = false;
                });
            table
                .AddForeignCurrency("InvoiceTotalIncTaxForeignCurrency", Strings.InvoiceTotalIncTaxForeignCurrency, "")
                .Tee(column =>
                {
                    column.RequiredColumns = "InvoiceTotalIncTax|ExchangeRate|Code|Symbol|CurrencyId";
                    AddForeignCurrency(column, "InvoiceTotalIncTax", "InvoiceTotalIncTaxForeignCurrency");
                    column.CanFilter = false;
                    column.CanSort = false;
                });
            table
                .AddForeignCurrency("InvoiceTotalTaxForeignCurrency", Strings.InvoiceTotalTaxForeignCurrency, "")
                .Tee(column =>
                {
                    column.RequiredColumns = "InvoiceTotalTax|ExchangeRate|Code|Symbol|CurrencyId";
                    AddForeignCurrency(column, "InvoiceTotalTax", "InvoiceTotalTaxForeignCurrency");
                    column.CanFilter = false;
                    column.CanSort = false;
                });
            // The credit returning fee totals follow the same pattern: three base currency
            // amounts, then one foreign currency column per amount, each naming its base column in
            // RequiredColumns.
            table.AddCurrency("CreditReturningFeeTotalExTax", Strings.CreditsReturningFeeTotalExTax, "");
            table.AddCurrency("CreditReturningFeeTotalIncTax", Strings.CreditsReturningFeeTotalIncTax, "");
            table.AddCurrency("CreditReturningFeeTotalTax", Strings.CreditsReturningFeeTotalTax, "");
            table
                .AddForeignCurrency("CreditReturningFeeTotalExTaxForeignCurrency", Strings.CreditsReturningFeeTotalExTaxForeignCurrency, "")
                .Tee(column =>
                {
                    column.RequiredColumns = "CreditReturningFeeTotalExTax|ExchangeRate|Code|Symbol|CurrencyId";
                    AddForeignCurrency(column, "CreditReturningFeeTotalExTax", "CreditReturningFeeTotalExTaxForeignCurrency");
                    column.CanFilter = false;
                    column.CanSort = false;
                });
            table
                .AddForeignCurrency("CreditReturningFeeTotalIncTaxForeignCurrency", Strings.CreditsReturningFeeTotalIncTaxForeignCurrency, "")
                .Tee(column =>
                {
                    column.RequiredColumns = "CreditReturningFeeTotalIncTax|ExchangeRate|Code|Symbol|CurrencyId";
                    AddForeignCurrency(column, "CreditReturningFeeTotalIncTax", "CreditReturningFeeTotalIncTaxForeignCurrency");
                    column.CanFilter = false;
                    column.CanSort = false;
                });
            table
                .AddForeignCurrency("CreditReturningFeeTotalTaxForeignCurrency", Strings.CreditsReturningFeeTotalTaxForeignCurrency, "")
                .Tee(column =>
                {
                    column.RequiredColumns = "CreditReturningFeeTotalTax|ExchangeRate|Code|Symbol|CurrencyId";
                    AddForeignCurrency(column, "CreditReturningFeeTotalTax", "CreditReturningFeeTotalTaxForeignCurrency");
                    column.CanFilter = false;
                    column.CanSort = false;
                });
            table.AddCurrency("NetInvoiceTotalExTax", Strings.NetInvoiceTotalExTax, "");
            table.AddCurrency("NetInvoiceTotalIncTax", Strings.NetInvoiceTotalIncTax, "");
            table.AddCurrency("NetInvoiceTotalTax", Strings.NetInvoiceTotalTax, "");
            // These three fields are added again here with the CreditsTotal headers, and the
            // foreign currency columns that follow use them as their base amounts.
            table.AddCurrency("CreditsExTax", Strings.CreditsTotalExTax, "");
            table.AddCurrency("CreditsIncTax", Strings.CreditsTotalIncTax, "");
            table.AddCurrency("CreditsTax", Strings.CreditsTotalTax, "");
            table
                .AddForeignCurrency("CreditsExTaxForeignCurrency", Strings.CreditsTotalExTaxForeignCurrency, "")
                .Tee(column =>
                {
                    column.RequiredColumns = "CreditsExTax|ExchangeRate|Code|Symbol|CurrencyId";
                    AddForeignCurrency(column, "CreditsExTax", "CreditsExTaxForeignCurrency");
                    column.CanFilter = false;
                    column.CanSort = false;
                });
            table
                .AddForeignCurrency("CreditsIncTaxForeignCurrency", Strings.CreditsTotalIncTaxForeignCurrency, "")
                .Tee(column =>
                {
                    column.RequiredColumns = "CreditsIncTax|ExchangeRate|Code|Symbol|CurrencyId";
                    AddForeignCurrency(column, "CreditsIncTax", "CreditsIncTaxForeignCurrency");
                    column.CanFilter = false;
                    column.CanSort = false;
                });
            table
                .AddForeignCurrency("CreditsTaxForeignCurrency", Strings.CreditsTotalTaxForeignCurrency, "")
                .Tee(column =>
                {
                    column.RequiredColumns = "CreditsTax|ExchangeRate|Code|Symbol|CurrencyId";
                    AddForeignCurrency(column, "CreditsTax", "CreditsTaxForeignCurrency");
                    column.CanFilter = false;
                    column.CanSort = false;
                });
            table.AddCurrency("RevenueTotalExTax", Strings.RevenueTotalExTax, "");
            table.AddCurrency("RevenueTotalIncTax", Strings.RevenueTotalIncTax, "");
            table.AddCurrency("RevenueTotalTax", Strings.RevenueTotalTax, "");
            table.AddCurrency("InvoiceWriteOffExTax", Strings.WriteOffTotalExTax, "");
            table.AddCurrency("InvoiceWriteOffIncTax", Strings.WriteOffTotalIncTax, "");
            table.AddCurrency("InvoiceWriteOffTax", Strings.WriteOffTotalTax, "");
            table.AddCurrency("AdjustedAmountExTax", Strings.AdjustedTotalExTax, "");
            table.AddCurrency("AdjustedAmountIncTax", Strings.AdjustedTotalIncTax, "");
            table.AddCurrency("AdjustedAmountTax", Strings.AdjustedTotalTax, "");
            table.AddCurrency("PaymentsIncTax", Strings.PaymentsIncTax, "");
            table.AddCurrency("OwingIncTax", Strings.OwingIncTax, "");
            // Shows the Range text of the aged debtor group that the configuration picks from the
            // invoice's Date, DueDate and Status, with decimal.Zero as the fourth argument. The
            // column is centred and sortable, and FilterType is "NONE".
            table
                .AddString("AgedDebtor", Strings.AgedDebtor, "")
                .Tee(r =>
                {
                    r.RequiredColumns = "Date|DueDate|Status";
                    r.PrepareValue = (row, configuration, t, c) =>
                        {
                            return configuration
                                .GetAgedDebtorGroup(row.DateValue("Invoices.Date"), row.DateValue("Invoices.DueDate"), row.StringValue("Invoices.Status"), decimal.Zero)
                                .Range;
                        };
                    r.FilterType = "NONE";
                    r.Alignment = "center";
                    r.CanSort = true;
                });
            // Bucket 1 of five aged columns. Each column shows OwingIncTax only when the invoice's
            // aged group has the same Range as the group at this bucket's position, and zero
            // otherwise. Its header is then renamed to that group's Range.
            table
                .AddCurrency("Aged1OwingIncTax", Strings.AgedDebtor + " " + Strings.Group.ToLower() + " 1", "")
                .Tee(r =>
                {
                    r.RequiredColumns = "Date|DueDate|Status|OwingIncTax";
                    // The header is replaced only when the incoming header equals the column's own
                    // default Header, so any other header passes through unchanged. This bucket
                    // renames only when there is more than one group.
                    r.PrepareColumnHeader = (Configuration configuration, string header) =>
                    {
                        if (r.Header == header)
                        {
                            var debtorsGroups = configuration.GetAgedDebtorGroups();
                            if (debtorsGroups.Count > 1)
                                return debtorsGroups[0].Range;
                        }
                        return header;
                    };
                    r.PrepareValue = (row, configuration, t, c) =>
                        {
                            var debtorsGroups = configuration.GetAgedDebtorGroups();
                            // Example with three groups: an invoice whose group Range equals that
                            // of groups[0] shows its owing amount here and zero in buckets 2 to 5.
                            // With only one group, this bucket is zero for every row.
                            if (debtorsGroups.Count > 1 &&
                                configuration
                                    .GetAgedDebtorGroup(row.DateValue("Invoices.Date"), row.DateValue("Invoices.DueDate"), row.StringValue("Invoices.Status"), decimal.Zero)
                                    .Range == debtorsGroups[0].Range)
                            {
                                return row.DecimalValue("Invoices.OwingIncTax");
                            }
                            return decimal.Zero;
                        };
                    r.FilterType = "NONE";
                    r.CanSort = false;
                    r.CanFilter = false;
                });
            // Bucket 2 uses groups[1] and needs at least two groups, both for the header and for
            // the value.
            table
                .AddCurrency("Aged2OwingIncTax", Strings.AgedDebtor + " " + Strings.Group.ToLower() + " 2", "")
                .Tee(r =>
                {
                    r.RequiredColumns = "Date|DueDate|Status|OwingIncTax";
                    r.PrepareColumnHeader = (Configuration configuration, string header) =>
                    {
                        if (r.Header == header)
                        {
                            var debtorsGroups = configuration.GetAgedDebtorGroups();
                            if (debtorsGroups.Count >= 2)
                                return debtorsGroups[1].Range;
                        }
                        return header;
                    };
                    r.PrepareValue = (row, configuration, t, c) =>
                        {
                            var debtorsGroups = configuration.GetAgedDebtorGroups();
                            // Matching compares Range text, not group identity. If two groups
                            // share the same Range, an invoice in either group shows its amount in
                            // both buckets.
                            if (debtorsGroups.Count >= 2 &&
                                configuration
                                    .GetAgedDebtorGroup(row.DateValue("Invoices.Date"), row.DateValue("Invoices.DueDate"), row.StringValue("Invoices.Status"), decimal.Zero)
                                    .Range == debtorsGroups[1].Range)
                            {
                                return row.DecimalValue("Invoices.OwingIncTax");
                            }
                            return decimal.Zero;
                        };
                    r.FilterType = "NONE";
                    r.CanSort = false;
                    r.CanFilter = false;
                });
            // Bucket 3 uses groups[2] and needs at least three groups.
            table
                .AddCurrency("Aged3OwingIncTax", Strings.AgedDebtor + " " + Strings.Group.ToLower() + " 3", "")
                .Tee(r =>
                {
                    r.RequiredColumns = "Date|DueDate|Status|OwingIncTax";
                    r.PrepareColumnHeader = (Configuration configuration, string header) =>
                    {
                        if (r.Header == header)
                        {
                            var debtorsGroups = configuration.GetAgedDebtorGroups();
                            if (debtorsGroups.Count >= 3)
                                return debtorsGroups[2].Range;
                        }
                        return header;
                    };
                    r.PrepareValue = (row, configuration, t, c) =>
                        {
                            var debtorsGroups = configuration.GetAgedDebtorGroups();
                            if (debtorsGroups.Count >= 3 &&
                                configuration
                                    .GetAgedDebtorGroup(row.DateValue("Invoices.Date"), row.DateValue("Invoices.DueDate"), row.StringValue("Invoices.Status"), decimal.Zero)
                                    .Range == debtorsGroups[2].Range)
                            {
                                return row.DecimalValue("Invoices.OwingIncTax");
                            }
                            return decimal.Zero;
                        };
                    r.FilterType = "NONE";
                    r.CanSort = false;
                    r.CanFilter = false;
                });
            // Bucket 4 uses groups[3]. With three groups its header is left unchanged and every
            // value is zero.
            table
                .AddCurrency("Aged4OwingIncTax", Strings.AgedDebtor + " " + Strings.Group.ToLower() + " 4", "")
                .Tee(r =>
                {
                    r.RequiredColumns = "Date|DueDate|Status|OwingIncTax";
                    r.PrepareColumnHeader = (Configuration configuration, string header) =>
                    {
                        if (r.Header == header)
                        {
                            var debtorsGroups = configuration.GetAgedDebtorGroups();
                            if (debtorsGroups.Count >= 4)
                                return debtorsGroups[3].Range;
                        }
                        return header;
                    };
                    r.PrepareValue = (row, configuration, t, c) =>
                        {
                            var debtorsGroups = configuration.GetAgedDebtorGroups();
                            if (debtorsGroups.Count >= 4 &&
                                configuration
                                    .GetAgedDebtorGroup(row.DateValue("Invoices.Date"), row.DateValue("Invoices.DueDate"), row.StringValue("Invoices.Status"), decimal.Zero)
                                    .Range == debtorsGroups[3].Range)
                            {
                                return row.DecimalValue("Invoices.OwingIncTax");
                            }
                            return decimal.Zero;
                        };
                    r.FilterType = "NONE";
                    r.CanSort = false;
                    r.CanFilter = false;
                });
            // Bucket 5 uses the last group instead of a fixed position. Its header takes the last
            // group's Range whatever the count, so with three groups it shows the same heading as
            // bucket 3.
            table
                .AddCurrency("Aged5OwingIncTax", Strings.AgedDebtor + " " + Strings.Group.ToLower() + " 5", "")
                .Tee(r =>
                {
                    r.RequiredColumns = "Date|DueDate|Status|OwingIncTax";
                    r.PrepareColumnHeader = (Configuration configuration, string header) =>
                    {
                        if (r.Header == header)
                        {
                            var debtorsGroups = configuration.GetAgedDebtorGroups();
                            return debtorsGroups.Last().Range;
                        }
                        return header;
                    };
                    r.PrepareValue = (row, configuration, t, c) =>
                        {
                            var debtorsGroups = configuration.GetAgedDebtorGroups();
                            // The value needs at least five groups. With six, the last group's
                            // invoices show here while invoices in groups[4] appear in no bucket.
                            if (debtorsGroups.Count >= 5 &&
                                configuration
                                    .GetAgedDebtorGroup(row.DateValue("Invoices.Date"), row.DateValue("Invoices.DueDate"), row.StringValue("Invoices.Status"), decimal.Zero)
                                    .Range == debtorsGroups.Last().Range)
                            {
                                return row.DecimalValue("Invoices.OwingIncTax");
                            }
                            return decimal.Zero;
                        };
                    r.FilterType = "NONE";
                    r.CanSort = false;
                    r.CanFilter = false;
                });
            // Only "I" invoices get a value, the sum of TotalExTax, CreditsExTax and
            // WriteOffExTax. For example 100, 20 and 5 give 125. Every other type gives zero.
            table
                .AddCurrency("AdjustedExTax", Strings.AdjustedExTax, "")
                .Tee(r =>
                {
                    r.RequiredColumns = "InvoiceType|TotalExTax|CreditsExTax|WriteOffExTax";
                    r.PrepareValue = (row, configuration, t, c) => row.StringValue("Invoices.InvoiceType") == "I" ?
                        row.DecimalValue("Invoices.TotalExTax") +
                        row.DecimalValue("Invoices.CreditsExTax") +
                        row.DecimalValue("Invoices.WriteOffExTax") : decimal.Zero;
                    r.FilterType = "NONE";
                });
            // Same rule with the IncTax fields. RequiredColumns lists the three amounts plus
            // InvoiceType so that all four are fetched.
            table
                .AddCurrency("AdjustedIncTax", Strings.AdjustedIncTax, "")
                .Tee(r =>
                {
                    r.RequiredColumns = "InvoiceType|TotalIncTax|CreditsIncTax|WriteOffIncTax";
                    r.PrepareValue = (row, configuration, t, c) => row.StringValue("Invoices.InvoiceType") == "I" ?
                        row.DecimalValue("Invoices.TotalIncTax") +
                        row.DecimalValue("Invoices.CreditsIncTax") +
                        row.DecimalValue("Invoices.WriteOffIncTax") : decimal.Zero;
                    r.FilterType = "NONE";
                });
            // Adds the shared created and updated date and user columns, with the same empty final
            // argument as the other columns.
            table.AddCreatedUpdatedDateAndBy("");
            // ParentInvoice and InvoicePayments are LEFT OUTER joins, so invoices without a parent
            // or without payments still appear. Joins that do not set Join use ReportJoin's
            // default.
            table.Joins.Add(new ReportJoin("ParentInvoice", "[Invoices].ParentInvoiceId = [ParentInvoice].Id") { Join = "LEFT OUTER" });
            table.Joins.Add(new ReportJoin("Address", "[Invoices].AddressId = [Address].Id"));
            table.Joins.Add(new ReportJoin("Projects", "[Invoices].ProjectId = [Projects].Id"));
            table.Joins.Add(new ReportJoin("Contacts", "[Invoices].ContactId = [Contacts].Id"));
            table.Joins.Add(new ReportJoin("Attention", "[Invoices].AttentionId = [Attention].Id"));
            table.Joins.Add(new ReportJoin("Currencies", "[Invoices].CurrencyId = [Currencies].Id"));
            table.Joins.Add(new ReportJoin("InvoiceStages", "[InvoiceStages].InvoiceId = [Invoices].Id"));
            table.Joins.Add(new ReportJoin("InvoicePayments", "[InvoicePayments].InvoiceId = [Invoices].Id") { Join = "LEFT OUTER" });
            table.Joins.Add(new ReportJoin("InvoiceTerms", "[Invoices].InvoiceTermId = [InvoiceTerms].Id"));
            table.Joins.Add(new ReportJoin("Offices", "[Offices].Id = [Invoices].OfficeId"));
            // DebtorNotes is reached through NoteLinks, which PreJoin adds under the alias j. That
            // is why the join condition refers to [j].NoteId rather than to an Invoices column.
            table.Joins.Add(new ReportJoin("DebtorNotes", "[j].NoteId = [DebtorNotes].Id") { PreJoin = "LEFT OUTER JOIN [NoteLinks] as [j] ON [Invoices].Id = [j].InvoiceId", Join = "LEFT OUTER" });
            // The caller receives a table that is fully built, with all columns, their callbacks
            // and the joins in place.
            return table;
        }
    }
}
