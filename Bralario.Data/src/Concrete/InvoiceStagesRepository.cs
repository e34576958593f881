/*
 * Reads and changes invoice stage rows for one organisation, and every query filters by the
 * organisation id it is given. The class wraps the injected context: Create and Delete only add or
 * remove entities in its set and call no save, while UpdateOfficeId sends a SQL update straight
 * through the context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class InvoiceStagesRepository : IInvoiceStagesRepository
    {
        private IPracticeDbContext _db;

        public InvoiceStagesRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public IList<InvoiceStage> GetCollectionByStageIds(long organisationId, List<long> StageIds)
        {
            // Contains on the id list becomes a SQL IN filter, so an empty list returns no rows.
            return _db.InvoiceStages.Where(p => p.OrganisationId == organisationId && StageIds.Contains(p.StageId)).ToList();
        }

        public void Delete(long organisationId, long id)
        {
            var invoiceStage = _db.InvoiceStages.Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();


            // An id that does not match, or belongs to another organisation, is ignored without
            // error.
            if (invoiceStage != null)
            {
                _db.InvoiceStages.Remove(invoiceStage);
            }
        }

        public InvoiceStage Create(long organisationId, long invoiceId, Action<InvoiceStage> onCreated)
        {
            var invoiceStage = new InvoiceStage { OrganisationId = organisationId, InvoiceId = invoiceId };

            // The organisation and invoice ids are set before the callback runs, so the callback
            // can read them and fill in the other fields.
            onCreated(invoiceStage);

            _db.InvoiceStages.Add(invoiceStage);

            return invoiceStage;
        }

        public IList<InvoiceStage> GetAllForExport(long organisationId)
        {
            return _db.InvoiceStages.AsNoTracking().Where(x => x.OrganisationId == organisationId).ToList();
        }

        public decimal GetNetInvoiceTotalByDate(long organisationId, long stageId, DateTime fromDate, DateTime toDate)
        {
            return
                _db.InvoiceStages.Where(
                        invStage => invStage.OrganisationId == organisationId && invStage.StageId == stageId
                        && invStage.Invoice.Status != "DRAFT" && invStage.Invoice.InvoiceType == "I"
                        && DbFunctions.TruncateTime(invStage.Invoice.Date) >= DbFunctions.TruncateTime(fromDate)
                        && DbFunctions.TruncateTime(invStage.Invoice.Date) <= DbFunctions.TruncateTime(toDate))
                    .Select(invStage => invStage.NetInvoiceTotalExTax)
                    .DefaultIfEmpty(0m)
                    .Sum();
        }

        public void UpdateOfficeId(long organisationId, long projectId, long officeId)
        {
            SqlParameter[] parameters =
            {
                new SqlParameter("@OfficeId", officeId),
                new SqlParameter("@ProjectId", projectId),
                new SqlParameter("@OrganisationId", organisationId),
            };
            // The join to Invoices lets ProjectId select stages by their invoice, and the values
            // go in as parameters.
            var sql = @"UPDATE InvoiceStages 
              SET OfficeId = @OfficeId
              FROM InvoiceStages
              JOIN Invoices ON  InvoiceStages.InvoiceId = Invoices.Id
              WHERE ProjectId = @ProjectId 
              AND InvoiceStages.OrganisationId = @OrganisationId";

            _db.SqlCommand(sql, parameters);
        }
    }
}
