/*
 * Reads the business table of the connection's schema in dCounter order and turns each row into a
 * ContactCategory that pairs a category id with a contact id. Rows that fail to convert are
 * skipped, and a null query result gives an empty list.
 */
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Data;
namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyContactCategoriesRepository : BaseLegacyRepository, ILegacyContactCategoriesRepository
    {
        public List<ContactCategory> FindAll(AccountConnection connection)
        {
            var legacyContactCategories = new List<ContactCategory>();

            var schema = connection.Slug?.Replace("]", "]]");
            // The escaped slug is the schema, as in the other legacy repositories, and dCounter
            // fixes the output order.
            var sql = $"SELECT * FROM [{schema}].business ORDER BY dCounter";

            var dt = this.getSQLAsDataSet(sql, connection.ConnectionString);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        var legacyContactCategory = new ContactCategory();
                        // Both ids are read as int, not long like the counters elsewhere;
                        // dComboBusinessCounter becomes the category id.
                        legacyContactCategory.CategoryID = dr.IntValue("dComboBusinessCounter");
                        legacyContactCategory.ContactID = dr.IntValue("dContactCounter");
                        
                        legacyContactCategories.Add(legacyContactCategory);
                    }
                    catch { continue; }
                }
            }
            return legacyContactCategories;
        }
    }
}
