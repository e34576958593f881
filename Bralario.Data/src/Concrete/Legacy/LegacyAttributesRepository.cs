/*
 * Loads a tenant's attribute definitions, their list options, and the string, date, number and
 * list values linked to parent records, all from tables in the schema named by the connection's
 * slug. Every public method follows the same path: escape the slug for a bracketed identifier,
 * build a select, run it through the base class's getSQLAsDataSet with the connection string, then
 * copy each row's columns into a new model. A row whose conversion throws is left out and the loop
 * moves on, so callers get a shorter list rather than an exception. Each model also carries the
 * connection's timezone, which the rows themselves do not hold. A null query result gives an empty
 * list.
 */
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Models.Legacy;
using System.Collections.Generic;
using System.Data;
using Attribute = Bralario.Models.Legacy.Attribute;
using Bralario.Infrastructure;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyAttributesRepository : BaseLegacyRepository, ILegacyAttributesRepository
    {
        /// <summary>
        /// Returns one Attribute per row of the attributes table, in whatever order the database
        /// returns them, since the query has no order by.
        /// </summary>
        public List<Attribute> FindAll(AccountConnection connection)
        {
            var legacyAttributes = new List<Attribute>();
            // Doubling each closing bracket keeps the slug inside the [ ] quoting, so a slug such
            // as a]b becomes [a]]b] and is read as one schema name rather than ending the
            // identifier early.
            var schema = connection.Slug?.Replace("]", "]]");
            var sql = $"select * from [{schema}].attributes";
            // The base class runs the query; when it returns null, mapping is skipped and the
            // empty list is returned.
            var dt = this.getSQLAsDataSet(sql, connection.ConnectionString);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {

                    // The try wraps a single row, so a failing column conversion drops only that
                    // row and the rest of the table still loads.
                    try
                    {
                        var legacyAttribute = new Attribute();
                        // Columns are read by name through the row extension methods, so the
                        // select's column order does not matter, only the names.
                        legacyAttribute.Id = dr.LongValue("dCounter");
                        legacyAttribute.ParentTypeId = dr.LongValue("dType");
                        legacyAttribute.Description = dr.StringValue("dDesc");
                        legacyAttribute.IsActive = dr.BooleanValue("dActive");
                        legacyAttribute.DataTypeId = dr.LongValue("dDataTypeCounter");
                        legacyAttribute.DecimalPlaces = dr.IntValue("dDecimalPlaces");
                        legacyAttribute.IsAlert = dr.BooleanValue("dAlert");
                        legacyAttribute.AlertAfterDays = dr.IntValue("dAlertAfterDays");
                        legacyAttribute.AlertMessage = dr.StringValue("dAlertMessage");
                        legacyAttribute.AlertBefore = dr.BooleanValue("dAlertBefore");
                        legacyAttribute.AlertBeforeDays = dr.IntValue("dAlertBeforeDays");
                        legacyAttribute.AlertBeforeMessage = dr.StringValue("dAlertBeforeMessage");
                        legacyAttribute.Sort = dr.IntValue("dSort");
                        legacyAttribute.IsMandatory = dr.BooleanValue("dMandatory");
                        legacyAttribute.Created = dr.DateValue("dEDate");
                        legacyAttribute.CreatedBy = dr.StringValue("dEUser");
                        legacyAttribute.Updated = dr.DateValue("dUDate");
                        legacyAttribute.UpdatedBy = dr.StringValue("dUUser");
                        // The timezone comes from the connection, not the row, so every attribute
                        // from one call carries the same value.
                        legacyAttribute.OrganisationTimezone = connection.Timezone;
                        legacyAttributes.Add(legacyAttribute);
                    }
                    catch
                    {
                        continue;
                    }

                }
            }
            return legacyAttributes;
        }

        /// <summary>
        /// Returns AttributeList rows. The inner join keeps only rows whose dAttributeCounter
        /// matches an existing attribute, and the order groups them by attribute, then by dSort,
        /// with dCounter breaking ties between equal sort values.
        /// </summary>
        public List<AttributeList> FindAllOptions(AccountConnection connection)
        {
            var legacyAttributeLists = new List<AttributeList>();
            var schema = connection.Slug?.Replace("]", "]]");
            var sql = $"select AttributeList.* from [{schema}].AttributeList inner join [{schema}].attributes  on attributes.dcounter = AttributeList.dAttributeCounter order by AttributeList.dAttributeCounter, AttributeList.dSort, AttributeList.dCounter";
            var dt = this.getSQLAsDataSet(sql, connection.ConnectionString);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        var legacyAttributeList = new AttributeList();
                        legacyAttributeList.Id = dr.LongValue("dCounter");
                        legacyAttributeList.AttributeId = dr.LongValue("dAttributeCounter");
                        legacyAttributeList.Description = dr.StringValue("dDesc");
                        legacyAttributeList.IsActive = dr.BooleanValue("dActive");
                        legacyAttributeList.AccountName = dr.StringValue("dAccountName");
                        legacyAttributeList.Sort = dr.IntValue("dSort");
                        legacyAttributeList.Created = dr.DateValue("dEDate");
                        legacyAttributeList.CreatedBy = dr.StringValue("dEUser");
                        legacyAttributeList.Updated = dr.DateValue("dUDate");
                        legacyAttributeList.UpdatedBy = dr.StringValue("dUUser");
                        legacyAttributeList.OrganisationTimezone = connection.Timezone;
                        legacyAttributeLists.Add(legacyAttributeList);
                    }
                    catch (System.Exception ex)
                    {
                        var error = ex.Message;
                    }

                }
            }
            return legacyAttributeLists;
        }
        /// <summary>
        /// Returns the text values linked to parents. The inner join drops links whose attribute
        /// row no longer exists, and no ordering is requested.
        /// </summary>
        public List<AttributeStringLink> FindAllStringLinks(AccountConnection connection)
        {
            var legacyAttributeLinks = new List<AttributeStringLink>();
            var schema = connection.Slug?.Replace("]", "]]");
            var sql = $"select AttributeStringLink.* from [{schema}].AttributeStringLink INNER JOIN [{schema}].Attributes on AttributeStringLink.dAttributeCounter = Attributes.dcounter";
            var dt = this.getSQLAsDataSet(sql, connection.ConnectionString);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        var legacyAttributeLink = new AttributeStringLink();
                        legacyAttributeLink.Id = dr.LongValue("dCounter");
                        legacyAttributeLink.AttributeId = dr.LongValue("dAttributeCounter");
                        legacyAttributeLink.ParentId = dr.LongValue("dParentCounter");
                        legacyAttributeLink.Text = dr.StringValue("dText");
                        legacyAttributeLink.Created = dr.DateValue("dEDate");
                        legacyAttributeLink.CreatedBy = dr.StringValue("dEUser");
                        legacyAttributeLink.Updated = dr.DateValue("dUDate");
                        legacyAttributeLink.UpdatedBy = dr.StringValue("dUUser");
                        legacyAttributeLink.OrganisationTimezone = connection.Timezone;
                        legacyAttributeLinks.Add(legacyAttributeLink);
                    }
                    catch { continue; }

                }
            }
            return legacyAttributeLinks;
        }
        /// <summary>
        /// Same shape as FindAllStringLinks, but for date values, with alert state carried on each
        /// link.
        /// </summary>
        public List<AttributeDateLink> FindAllDateLinks(AccountConnection connection)
        {
            var legacyAttributeLinks = new List<AttributeDateLink>();

            var schema = connection.Slug?.Replace("]", "]]");
            var sql = $"select AttributeDateLink.* from [{schema}].AttributeDateLink INNER JOIN [{schema}].Attributes on AttributeDateLink.dAttributeCounter = Attributes.dcounter";

            var dt = this.getSQLAsDataSet(sql, connection.ConnectionString);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        var legacyAttributeLink = new AttributeDateLink();
                        legacyAttributeLink.Id = dr.LongValue("dCounter");
                        legacyAttributeLink.AttributeId = dr.LongValue("dAttributeCounter");
                        legacyAttributeLink.ParentId = dr.LongValue("dParentCounter");
                        // A null dDate is replaced by the current local time at the moment of
                        // reading, so DateValue is never empty, and two reads of the same row can
                        // give different values.
                        legacyAttributeLink.DateValue = dr.DateValue("dDate").GetValueOrDefault(System.DateTime.Now);
                        legacyAttributeLink.AlertActive = dr.BooleanValue("dAlertActive");
                        legacyAttributeLink.AlertClearedBy = dr.StringValue("dAlertClearedBy");
                        // Unlike DateValue, AlertClearedDate keeps its null when the column is
                        // empty.
                        legacyAttributeLink.AlertClearedDate = dr.DateValue("dAlertClearedDate");
                        legacyAttributeLink.Created = dr.DateValue("dEDate");
                        legacyAttributeLink.CreatedBy = dr.StringValue("dEUser");
                        legacyAttributeLink.Updated = dr.DateValue("dUDate");
                        legacyAttributeLink.UpdatedBy = dr.StringValue("dUUser");
                        legacyAttributeLink.OrganisationTimezone = connection.Timezone;
                        legacyAttributeLinks.Add(legacyAttributeLink);
                    }
                    catch { continue; }

                }
            }
            return legacyAttributeLinks;
        }
        /// <summary>
        /// Number values linked to parents, filtered by the same inner join to Attributes, so a
        /// link with no matching attribute is not returned.
        /// </summary>
        public List<AttributeNumberLink> FindAllNumberLinks(AccountConnection connection)
        {
            var legacyAttributeLinks = new List<AttributeNumberLink>();
            var schema = connection.Slug?.Replace("]", "]]");
            var sql = $"select AttributeNumberLink.* from [{schema}].AttributeNumberLink INNER JOIN [{schema}].Attributes on AttributeNumberLink.dAttributeCounter = Attributes.dcounter";
            var dt = this.getSQLAsDataSet(sql, connection.ConnectionString);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        var legacyAttributeLink = new AttributeNumberLink();
                        legacyAttributeLink.Id = dr.LongValue("dCounter");
                        legacyAttributeLink.AttributeId = dr.LongValue("dAttributeCounter");
                        legacyAttributeLink.ParentId = dr.LongValue("dParentCounter");
                        // dNumber is read as decimal, so fractional values keep their precision in
                        // NumberValue.
                        legacyAttributeLink.NumberValue = dr.DecimalValue("dNumber");
                        legacyAttributeLink.Created = dr.DateValue("dEDate");
                        legacyAttributeLink.CreatedBy = dr.StringValue("dEUser");
                        legacyAttributeLink.Updated = dr.DateValue("dUDate");
                        legacyAttributeLink.UpdatedBy = dr.StringValue("dUUser");
                        legacyAttributeLink.OrganisationTimezone = connection.Timezone;
                        legacyAttributeLinks.Add(legacyAttributeLink);
                    }
                    catch { continue; }

                }
            }
            return legacyAttributeLinks;
        }

        /// <summary>
        /// Returns the list options chosen for each parent. The two inner joins keep only links
        /// whose option and its attribute both exist, and the where clause drops rows with a zero
        /// or negative parent or option counter. Rows come back grouped by parent, with options in
        /// description order.
        /// </summary>
        public List<AttributeListLink> FindAllListLinks(AccountConnection connection)
        {
            var legacyAttributeLinks = new List<AttributeListLink>();

            var schema = connection.Slug?.Replace("]", "]]");
            var sql = $"select AttributeLink.*, AttributeList.dDesc " +
                $" from [{schema}].AttributeLink" +
                $" inner join [{schema}].AttributeList on AttributeLink.dAttrCounter = AttributeList.dCounter" +
                $" inner join [{schema}].attributes  on attributes.dcounter = AttributeList.dAttributeCounter" +
                $" where AttributeLink.dParentCounter > 0 and AttributeLink.dAttrCounter > 0" +
                $"  order by AttributeLink.dParentCounter, AttributeList.dDesc";

            var dt = this.getSQLAsDataSet(sql, connection.ConnectionString);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        var legacyAttributeLink = new AttributeListLink();

                        // The key combines both counters by shifting the parent ten decimal digits
                        // left and adding the option, so parent 12 with option 345 gives
                        // 120000000345. Keys stay distinct while option counters are below
                        // 10,000,000,000, and parent counters above about 922,000,000 push the
                        // product past the range of long.
                        var id = dr.LongValue("dParentCounter") * 10000000000 + dr.LongValue("dAttrCounter");
                        legacyAttributeLink.Id = id;
                        
                        // dAttrCounter points at an AttributeList row, which is why it fills
                        // AttributeListId and not an attribute id.
                        legacyAttributeLink.AttributeListId = dr.LongValue("dAttrCounter");
                        legacyAttributeLink.ParentId = dr.LongValue("dParentCounter");
                        // Only the creation audit fields are mapped for list links; Updated and
                        // UpdatedBy stay at their defaults.
                        legacyAttributeLink.Created = dr.DateValue("dEDate");
                        legacyAttributeLink.CreatedBy = dr.StringValue("dEUser");
                        legacyAttributeLink.OrganisationTimezone = connection.Timezone;
                        legacyAttributeLinks.Add(legacyAttributeLink);
                    }
                    catch { continue; }

                }
            }
            return legacyAttributeLinks;
        }
    }
}
