/*
 * Describes one general ledger posting with its account, document, dimensions, description and
 * separate debit and credit amounts.
 */
using Bralario.Models.CustomJsonConverters;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Bralario.Data.QBO.Entities.Wiise
{
    public class GeneralLedgerEntry : EndpointModelBase
    {
        public string Id { get; set; }
        public int Number { get; set; }
        public DateTime PostingDate { get; set; }
        /// <summary>
        /// The MaxLength limits of 20, 20 and 50 characters only take effect where DataAnnotations
        /// validation is run on this object.
        /// </summary>
        [MaxLength(20)]
        public string DocumentNumber { get; set; }
        public string DocumentType { get; set; }
        public List<Dimension> Dimensions { get; set; }
        public string AccountId { get; set; }
        [MaxLength(20)]
        public string AccountNumber { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }
        public decimal DebitAmount { get; set; }
        public decimal CreditAmount { get; set; }
        public DateTime LastModifiedDateTime { get; set; }



    }
}
