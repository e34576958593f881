/*
 * Audit record of one import run for an organisation: when and by whom, which import type, its job
 * id and tag, how many records were imported, skipped or failed, and where failed records were
 * written. ImportTypeName turns the numeric type into a localised label.
 */
using Bralario.L10n;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ImportAudit : BasePracticeModelWithOrganisationId
    {
        public string Id { get; set; }

        public DateTime AuditDateTime { get; set; }

        /// <summary>
        /// AuditDateTimeString is stored alongside AuditDateTime, and nothing here keeps the two in
        /// step.
        /// </summary>
        public string AuditDateTimeString { get; set; }

        public string Username { get; set; }

        public string UserFullname { get; set; }

        public int ImportTypeId { get; set; }

        public string ImportTypeName
        {
            get
            {
                // Ids 1 to 10 and 14 to 16 each map to one Strings label, e.g. 14 gives
                // Strings.Wip; 11, 12, 13 and any other value give an empty string, so a new type
                // needs its own case.
                switch (ImportTypeId)
                {
                    case 1:
                        return Strings.Contacts;

                    case 3:
                        return Strings.Financials;

                    case 2:
                        return Strings.Projects;

                    case 4:
                        return Strings.ProjectContacts;

                    case 5:
                        return Strings.XeroContacts;

                    case 6:
                        return Strings.MyobContacts;

                    case 7:
                        return Strings.QboContacts;

                    case 8:
                        return Strings.Staff;

                    case 9:
                        return Strings.InvoicePayments;

                    case 10:
                        return Strings.BillPayments;

                    case 14:
                        return Strings.Wip;

                    case 15:
                        return Strings.Invoices;

                    case 16:
                        return Strings.Bills;

                    default:
                        return string.Empty;
                }
            }
        }        

        public override long OrganisationId { get; set; }

        public string Tag { get; set; }

        public string JobId { get; set; }

        public int NumberOfImportedRecords { get; set; }

        public int NumberOfSkippedRecords { get; set; }

        public int NumberOfErrorRecords { get; set; }

        public string PathToErrorRecordsFile { get; set; }
    }
}
