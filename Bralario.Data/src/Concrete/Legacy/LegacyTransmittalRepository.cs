/*
 * Reads legacy transmittal records, their drawing-register, employee and contact links, and two
 * lookup tables from an account's schema, turning each result row into a model object. Every
 * method follows the same steps: it builds a SQL string with the schema name from connection.Slug,
 * runs it through getSQLAsDataSet with the account's connection string, and maps columns by name
 * onto a new model for each row, stamping each model with connection.Timezone. Six of the reads
 * wrap their SELECT in SQL text from connection.IncludedProjectsWithoutOffice and
 * connection.JoinIncludedProjects, while the method and reason lookups read their whole tables.
 * The methods share no state and can be called in any order; each builds and returns its own list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Item = Bralario.Models.Admin.Legacy.Item;

namespace Bralario.Data.Concrete.Legacy
{
    /// <summary>
    /// Inherits getSQLAsDataSet from BaseLegacyRepository and implements
    /// ILegacyTransmittalsRepository; no fields are kept, so one instance can serve any number of
    /// connections.
    /// </summary>
    public class LegacyTransmittalRepository : BaseLegacyRepository, ILegacyTransmittalsRepository
    {
        #region GetAllTransmittals

        /// <summary>
        /// Returns one Transmittal per row of the Transmittals table that survives the join built
        /// from the connection's included-projects SQL.
        /// </summary>
        public List<Transmittal> GetAllTransmittals(AccountConnection connection)
        {
            var list = new List<Transmittal>();
            // The prefix from IncludedProjectsWithoutOffice comes before the SELECT, and the join
            // text comes after it, given the Transmittals project-counter column. Both pieces must
            // keep this order for the statement to be built as written.
            var sql = connection.IncludedProjectsWithoutOffice() + @"
                                  SELECT Transmittals.* FROM " + connection.Slug + @".Transmittals  
                                 " + connection.JoinIncludedProjects("Transmittals.dProjectCounter");

            // The result is read through its Rows collection, so it is treated as a single table
            // of rows.
            var resultSet = getSQLAsDataSet(sql, connection.ConnectionString);

            // If no result set is returned, the loop is skipped and the caller gets an empty list,
            // never null.
            if (resultSet != null)
            {
                foreach (DataRow dataRow in resultSet.Rows)
                {
                   var m = new Transmittal();
                    
                    m.Id = dataRow.LongValue("dCounter");
                    // Every model in the list gets the same timezone from the connection, not a
                    // value stored in the row.
                    m.OrganisationTimezone = connection.Timezone;
                    // Date, ApprovedDate and SentDate are read with the nullable reader, so they
                    // may come back empty, while the audit dates below use DateValue.
                    m.Date = dataRow.TryNullableDateValue("dDate");
                    m.StatusId = dataRow.IntValue("dStatusId");
                    m.ProjectId = dataRow.IntValue("dProjectCounter");
                    m.TransmittalNumber = dataRow.IntValue("dTransmittalNumber");
                    m.SystemNumber = dataRow.IntValue("dSystemNumber");
                    m.ReasonId = dataRow.IntValue("dTransmittalReasonCounter");
                    m.MethodId = dataRow.IntValue("dTransmittalMethodCounter");
                    m.Active = dataRow.BooleanValue("dActive");
                    m.Note = dataRow.StringValue("dNote");
                    m.ApprovedDate = dataRow.TryNullableDateValue("dApprovedDate");
                    m.SentDate = dataRow.TryNullableDateValue("dSentDate");
                    m.ExternalId = dataRow.StringValue("dExternalID");

                    // The same four audit columns, dEDate, dEUser, dUDate and dUUser, are mapped
                    // in every method except GetTransmittalReasons.
                    m.Created = dataRow.DateValue("dEDate");
                    m.CreatedBy = dataRow.StringValue("dEUser");
                    m.Updated =  dataRow.DateValue("dUDate");
                    m.UpdatedBy = dataRow.StringValue("dUUser");

                    list.Add(m);
                }
            }
           
            return list;
        }
        #endregion


        #region GetTransmittalDrawings
        /// <summary>
        /// Returns the drawing links of transmittals, taking their project from the linked
        /// DrawingRegister row, because the project column used for the join lives on
        /// DrawingRegister.
        /// </summary>
        public List<TransmittalDrawing> GetTransmittalDrawings(AccountConnection connection)
        {
            var list = new List<TransmittalDrawing>();
            
            // Selecting only TransmittalDrawings.* keeps column names such as dCounter and dEDate
            // tied to this table, even though DrawingRegister, which the other methods read, has
            // columns with the same names.
            var sql = connection.IncludedProjectsWithoutOffice() + @"
                              SELECT TransmittalDrawings.* FROM " + connection.Slug + @".TransmittalDrawings
                              JOIN " + connection.Slug + @".DrawingRegister ON DrawingRegister.dCounter = TransmittalDrawings.dDrawingRegisterCounter
                              " + connection.JoinIncludedProjects("DrawingRegister.dProjectCounter");

            var resultSet = getSQLAsDataSet(sql, connection.ConnectionString);

            if (resultSet != null)
            {
                foreach (DataRow dataRow in resultSet.Rows)
                {
                   var m = new TransmittalDrawing();
                    m.Id = dataRow.LongValue("dCounter");
                    m.OrganisationTimezone = connection.Timezone;

                    m.TransmittalId = dataRow.IntValue("dTransmittalCounter");
                    m.DrawingRegisterId = dataRow.IntValue("dDrawingRegisterCounter");
                    m.DrawingRegisterVersionId = dataRow.IntValue("dDrawingRegisterVersionCounter");
                    // Here the active flag is read with TryBoolValue, while GetAllTransmittals
                    // uses BooleanValue for its dActive column.
                    m.IsActive = dataRow.TryBoolValue("dActive");
                    m.ClientNumber = dataRow.StringValue("dClientNumber");

                    m.Created = dataRow.DateValue("dEDate");
                    m.CreatedBy = dataRow.StringValue("dEUser");
                    m.Updated =  dataRow.DateValue("dUDate");
                    m.UpdatedBy = dataRow.StringValue("dUUser");

                    list.Add(m);
                }
            }
            
            return list;
        }
        #endregion

        #region GetDrawingRegisters
        /// <summary>
        /// Returns one DrawingRegister per row whose project passes the included-projects join. The
        /// Id of each row is the value that TransmittalDrawings and DrawingRegisterVersions refer
        /// to through dDrawingRegisterCounter.
        /// </summary>
        public List<DrawingRegister> GetDrawingRegisters(AccountConnection connection)
        {
            var list = new List<DrawingRegister>();
            
            // No extra join is needed, since DrawingRegister holds the project column directly.
            var sql = connection.IncludedProjectsWithoutOffice() + @"
                              SELECT DrawingRegister.* FROM " + connection.Slug + @".DrawingRegister 
                              " + connection.JoinIncludedProjects("DrawingRegister.dProjectCounter");

            var resultSet = getSQLAsDataSet(sql, connection.ConnectionString);

            if (resultSet != null)
            {
                foreach (DataRow dataRow in resultSet.Rows)
                {
                   var m = new DrawingRegister();
                    m.Id = dataRow.LongValue("dCounter");
                    m.OrganisationTimezone = connection.Timezone;
                    
                    m.ProjectId = dataRow.IntValue("dProjectCounter");
                    // The dSubProject column is mapped to SubProjectId. Like ProjectId, it is read
                    // as an int, while Id is read as a long.
                    m.SubProjectId = dataRow.IntValue("dSubProject");
                    m.Title = dataRow.StringValue("dTitle");
                    m.DrawingNumber = dataRow.StringValue("dDrawingNumber");
                    m.Guid = dataRow.StringValue("dGuid");
                    
                    m.Created = dataRow.DateValue("dEDate");
                    m.CreatedBy = dataRow.StringValue("dEUser");
                    m.Updated =  dataRow.DateValue("dUDate");
                    m.UpdatedBy = dataRow.StringValue("dUUser");

                    list.Add(m);
                }
            }
            
            return list;
        }
        #endregion
        
        #region GetDrawingRegisterVersions
        /// <summary>
        /// Returns the versions of drawing registers, reaching their project through the parent
        /// DrawingRegister row.
        /// </summary>
        public List<DrawingRegisterVersion> GetDrawingRegisterVersions(AccountConnection connection)
        {
            var list = new List<DrawingRegisterVersion>();
            
            // The join condition is schema-qualified on both sides. The column handed to
            // JoinIncludedProjects is unqualified, so the text it returns has to resolve
            // DrawingRegister in this statement.
            var sql = connection.IncludedProjectsWithoutOffice() + @"
                              SELECT DrawingRegisterVersions.* FROM " + connection.Slug + @".DrawingRegisterVersions 
                              JOIN " + connection.Slug + @".DrawingRegister ON 
                              " + connection.Slug + @".DrawingRegisterVersions.dDrawingRegisterCounter = " + connection.Slug + @".DrawingRegister.dCounter
                              " + connection.JoinIncludedProjects("DrawingRegister.dProjectCounter");

            var resultSet = getSQLAsDataSet(sql, connection.ConnectionString);

            if (resultSet != null)
            {
                foreach (DataRow dataRow in resultSet.Rows)
                {
                   var m = new DrawingRegisterVersion();
                    m.Id = dataRow.LongValue("dCounter");
                    m.OrganisationTimezone = connection.Timezone;

                    m.DrawingRegisterId = dataRow.IntValue("dDrawingRegisterCounter");
                    m.Version = dataRow.StringValue("dVersion");
                    m.Folder = dataRow.StringValue("dFolder");
                    m.FileName = dataRow.StringValue("dFileName");
                    // The source column is dUnControlledVersionPath, with a capital C, so it has
                    // to be spelled exactly this way when read by name.
                    m.UncontrolledVersionPath = dataRow.StringValue("dUnControlledVersionPath");

                    m.Created = dataRow.DateValue("dEDate");
                    m.CreatedBy = dataRow.StringValue("dEUser");
                    m.Updated =  dataRow.DateValue("dUDate");
                    m.UpdatedBy = dataRow.StringValue("dUUser");

                    list.Add(m);
                }
            }
            
            return list;
        }
        #endregion
        
        #region GetTransmittalEmployees
        /// <summary>
        /// Returns the employees linked to transmittals. It joins Transmittals only to reach the
        /// project column, and copies nothing from that table into the model.
        /// </summary>
        public List<TransmittalEmployee> GetTransmittalEmployees(AccountConnection connection)
        {
            var list = new List<TransmittalEmployee>();
            
            // TransmittalEmployees.* comes before the join, so dCounter and the audit columns are
            // those of the link row, not of the transmittal.
            var sql = connection.IncludedProjectsWithoutOffice() + @"
                              SELECT TransmittalEmployees.* FROM " + connection.Slug + @".TransmittalEmployees 
                              JOIN " + connection.Slug + @".Transmittals ON 
                              " + connection.Slug + @".TransmittalEmployees.dTransmittalCounter = " + connection.Slug + @".Transmittals.dCounter
                              " + connection.JoinIncludedProjects("Transmittals.dProjectCounter");

            var resultSet = getSQLAsDataSet(sql, connection.ConnectionString);

            if (resultSet != null)
            {
                foreach (DataRow dataRow in resultSet.Rows)
                {
                   var model = new TransmittalEmployee();
                    model.Id = dataRow.LongValue("dCounter");
                    model.OrganisationTimezone = connection.Timezone;

                    model.EmployeeId = dataRow.IntValue("dEmployeeCounter");
                    model.TransmittalId = dataRow.IntValue("dTransmittalCounter");

                    model.Created = dataRow.DateValue("dEDate");
                    model.CreatedBy = dataRow.StringValue("dEUser");
                    model.Updated =  dataRow.DateValue("dUDate");
                    model.UpdatedBy = dataRow.StringValue("dUUser");

                    list.Add(model);
                }
            }
            
            return list;
        }
        #endregion
        
        #region GetTransmittalContacts
        /// <summary>
        /// Works like GetTransmittalEmployees, but it reads the project-contact link rows, so
        /// ProjectContactId replaces EmployeeId.
        /// </summary>
        public List<TransmittalContact> GetTransmittalContacts(AccountConnection connection)
        {
            var list = new List<TransmittalContact>();
            
            // The same pattern applies: the link table's columns are selected, and Transmittals is
            // joined only so the included-projects join can test dProjectCounter.
            var sql = connection.IncludedProjectsWithoutOffice() + @"
                              SELECT TransmittalContacts.* FROM " + connection.Slug + @".TransmittalContacts 
                              JOIN " + connection.Slug + @".Transmittals ON 
                              " + connection.Slug + @".TransmittalContacts.dTransmittalCounter = " + connection.Slug + @".Transmittals.dCounter
                              " + connection.JoinIncludedProjects("Transmittals.dProjectCounter");

            var resultSet = getSQLAsDataSet(sql, connection.ConnectionString);

            if (resultSet != null)
            {
                foreach (DataRow dataRow in resultSet.Rows)
                {
                   var model = new TransmittalContact();
                    model.Id = dataRow.LongValue("dCounter");
                    model.OrganisationTimezone = connection.Timezone;

                    model.ProjectContactId = dataRow.IntValue("dProjectContactCounter");
                    model.TransmittalId = dataRow.IntValue("dTransmittalCounter");

                    model.Created = dataRow.DateValue("dEDate");
                    model.CreatedBy = dataRow.StringValue("dEUser");
                    model.Updated =  dataRow.DateValue("dUDate");
                    model.UpdatedBy = dataRow.StringValue("dUUser");

                    list.Add(model);
                }
            }
            
            return list;
        }
        #endregion
        
        #region GetTransmittalMethods
        /// <summary>
        /// Reads the whole TransmittalMethods lookup with no project wrapping. Every row in the
        /// schema is returned, and each can be matched to Transmittal.MethodId.
        /// </summary>
        public List<TransmittalMethod> GetTransmittalMethods(AccountConnection connection)
        {
            var list = new List<TransmittalMethod>();
            // Only the schema name is put into the statement. No SQL from the connection comes
            // before or after it.
            var sql = @"SELECT TransmittalMethods.* FROM " + connection.Slug + @".TransmittalMethods";

            var resultSet = getSQLAsDataSet(sql, connection.ConnectionString);

            if (resultSet != null)
            {
                foreach (DataRow dataRow in resultSet.Rows)
                {
                   var item = new TransmittalMethod();
                    item.Id = dataRow.LongValue("dCounter");
                    item.OrganisationTimezone = connection.Timezone;

                    item.Code = dataRow.StringValue("dCode");
                    item.Description = dataRow.StringValue("dDescription");
                    // Active is read with TryBoolValue, the same reader used for
                    // TransmittalDrawing.IsActive.
                    item.Active = dataRow.TryBoolValue("dActive");

                    item.Created = dataRow.DateValue("dEDate");
                    item.CreatedBy = dataRow.StringValue("dEUser");
                    item.Updated =  dataRow.DateValue("dUDate");
                    item.UpdatedBy = dataRow.StringValue("dUUser");

                    list.Add(item);
                }
            }

            return list;
        }
        #endregion
        
        #region GetTransmittalReasons
        /// <summary>
        /// Reads the whole TransmittalReasons lookup as generic Item models, and each one can be
        /// matched to Transmittal.ReasonId.
        /// </summary>
        public List<Item> GetTransmittalReasons(AccountConnection connection)
        {
            var list = new List<Item>();
            // Like the methods lookup, this statement is not wrapped in project SQL, so it does
            // not depend on which projects are included.
            var sql = @"SELECT TransmittalReasons.* FROM " + connection.Slug + @".TransmittalReasons";

            var resultSet = getSQLAsDataSet(sql, connection.ConnectionString);

            if (resultSet != null)
            {
                foreach (DataRow dataRow in resultSet.Rows)
                {
                   // Only Id, timezone, Code and Description are set here. No audit or active
                   // columns are mapped for reasons, unlike every other method in this class.
                   var item = new Item();
                    item.Id = dataRow.LongValue("dCounter");
                    item.OrganisationTimezone = connection.Timezone;

                    item.Code = dataRow.StringValue("dCode");
                    item.Description = dataRow.StringValue("dDescription");

                    list.Add(item);
                }
            }

            // Like the other methods, it returns an empty list when no result set comes back.
            return list;
        }
        #endregion
    }
}
