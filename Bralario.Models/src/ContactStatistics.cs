namespace Bralario.Models
{
    /// <summary>
    /// set of statistics relating to a Contact
    /// </summary>
    public class ContactStatistics
    {
        /// <summary>
        /// id of Contact
        /// </summary>
        public long ContactId { get; set; }

        /// <summary>
        /// True while the statistics are being recalculated, so values may be incomplete.
        /// </summary>
        public bool IsRebuilding { get; set; }


        // GENERAL INFORMATION
        /// <summary>
        /// number of staff in Contact's Organisation
        /// </summary>
        public int PersonnelCount { get; set; }

        /// <summary>
        /// number of sub offices ("represents") in Contact's Organisation
        /// </summary>
        public int SubOfficeCount { get; set; }

        /// <summary>
        /// number of active Projects in Contact's Organisation
        /// </summary>
        public int ActiveProjectCount { get; set; }

        /// <summary>
        /// number of Completed Projects in Contact's Organisation - including all child Projects - has child Project and Project status type is completed
        /// </summary>
        public int CompletedProjectCount { get; set; }

        /// <summary>
        /// total invoiced value for Contact's Organisation's Projects
        /// </summary>
        public decimal InvoiceTotal { get; set; }
        /// <summary>
        /// total number of invoices for Contact's Organisation's Projects
        /// </summary>
        public int InvoiceTotalCount { get; set; }
        
        /// <summary>
        /// total unpaid invoice value for Contact's Organisation's Projects
        /// </summary>
        public decimal UnpaidInvoiceTotal { get; set; }
        /// <summary>
        /// total number of unpaid invoices for Contact's Organisation's Projects
        /// </summary>
        public int UnpaidInvoiceTotalCount { get; set; }
        /// <summary>
        /// colour highlighting number of days between the date of the invoice and the due date (red &lt; -21 days, orange &lt; 0 days, black otherwise)
        /// </summary>
        public string UnpaidInvoiceTotalColor { get; set; }
        
        /// <summary>
        /// number of Bills for Contact's Organisation
        /// </summary>
        public int BillCount { get; set; }
        
        /// <summary>
        /// number of Notes against Contact's Organisation's Projects
        /// </summary>
        public int NoteCount { get; set; }
        
        /// <summary>
        /// number of Documents in Contact's Organisation's Projects
        /// </summary>
        public int DocCount { get; set; }
        
        /// <summary>
        /// number of Images in Contact's Organisation's Projects (DocType = 'Image' & isImage true)
        /// </summary>
        public int ImagesCount { get; set; }
        
        /// <summary>
        /// number of RateVariations for Contact's Organisation's Projects
        /// </summary>
        public int RateVariationCount { get; set; }


        // PERSONNEL RELATED INFORMATION
        /// <summary>
        /// true if this Contact is an Personnel and the statistics will contain the following information
        /// </summary>
        public bool IsPersonnel { get; set; }

        /// <summary>
        /// The fields from here on are filled only when IsPersonnel is true.
        /// </summary>
        public int TotalJobCount { get; set; }

        public decimal TotalJobValue { get; set; }

        public decimal AverageJobValue { get; set; }

        /// <summary>
        /// Average days between invoice and payment.
        /// </summary>
        public decimal AverageInvoicePaymentDays { get; set; }

        /// <summary>
        /// Ratio of won jobs, in whatever scale the producer uses.
        /// </summary>
        public decimal WinRate { get; set; }
    }
}
