/*
 * Reads and writes import audit records in an Azure table, using the organisation id as the query
 * key. Criteria lookups filter by import type on the server and then sort in memory. Adding
 * through the interface stamps the audit time before the base repository stores the record.
 */
using System;
using System.Collections.Generic;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Microsoft.WindowsAzure.Storage.Table;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class ImportAuditRepository : TableStorageRepository<ImportAudit>, IImportAuditRepository
    {
        public ImportAuditRepository(CloudTable table)
        : base(table)
        {

        }

        public IList<ImportAudit> All(Int64 organisationId)
        {
            return this.Query(organisationId.ToString()).ToList();
        }

        public IList<ImportAudit> GetAuditsByCriteria(Int64 organisationId, ImportAuditCriteria criteria)
        {
            var result = Query(organisationId.ToString());

            // A non-null but empty list leaves typeFilters empty, and then no type condition is added.
            if (criteria.ImportTypeIds != null)
            {
                string typeFilters = string.Empty;
                criteria.ImportTypeIds.ForEach(eachImportTypeId =>
                {
                    var typeIdFilter = TableQuery.GenerateFilterConditionForInt("ImportTypeId", QueryComparisons.Equal, eachImportTypeId);
                    // The first id becomes the filter on its own, and later ids are ORed on, so
                    // ids 3 and 7 give (ImportTypeId eq 3) or (ImportTypeId eq 7).
                    typeFilters = typeFilters == string.Empty ? typeIdFilter : TableQuery.CombineFilters(typeFilters, TableOperators.Or, typeIdFilter);
                });

                if (typeFilters != string.Empty)
                {
                    result.Filter = TableQuery.CombineFilters(result.Filter, TableOperators.And, typeFilters);
                }
            }

            // Running the query here means any sort below happens in memory over every matching
            // row.
            var collection = result.ToList();

            if (!string.IsNullOrEmpty(criteria.OrderByField) && criteria.OrderByField == "AuditDateTime")
            {
                return criteria.OrderByFieldAscending ? collection.ToList().OrderBy(p => p.AuditDateTime).ToList() : collection.ToList().OrderByDescending(p => p.AuditDateTime).ToList();
            }
            else
            {
                // Any other or missing order field keeps the order in which the table returns
                // rows.
                return collection;
            }
        }

        /// <summary>
        /// The time is set in UTC only on this interface path; calling the base Add directly stores
        /// no timestamp.
        /// </summary>
        void IImportAuditRepository.Add(ImportAudit auditRecord)
        {
            auditRecord.AuditDateTime = DateTime.UtcNow;
            this.Add(auditRecord);
        }
    }
}
