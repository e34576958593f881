using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Admin.Legacy;
using Item = Bralario.Models.Admin.Legacy.Item;

namespace Bralario.Data.Concrete.Legacy
{
    public partial class LegacyUnitOfWork : TableStorageContext, ILegacyUnitOfWork
    {
        /// <summary>
        /// Returns one Item per active audit-trail entry whose parent type is 'CONTACT' and whose
        /// parent counter matches an existing contact, because the inner join drops audits for
        /// deleted or unknown contacts. ProjectId carries that contact's counter.
        /// </summary>
        public List<Item> ContactAudits()
        {
            // Rows come back ordered by parent counter and then date, so the entries for one
            // contact are contiguous and chronological in the returned list. The summed
            // transferred value column is selected here but is not read by the row mapper below.
            var query = $@"
                select audittrail.dCounter, audittrail.dparentcounter, audittrail.dDate, audittrail.dUser, audittrail.dChanges,
                (select  Sum(audittransfer.dValue) from {_connection.Slug}.audittransfer where audittransfer.daudittrailcounter = audittrail.dcounter and audittransfer.dIsTransferred = 1) as [Value]
                from {_connection.Slug}.audittrail
                inner join {_connection.Slug}.contacts on audittrail.dparentcounter = contacts.dcounter 
                where audittrail.dParentType = 'CONTACT' and audittrail.dActive = 1
 
                order by dparentcounter, dDate
            ";

            // Tee hands the new empty list to the callback, and the filled list is what the method
            // returns; each row seen by ForEachRow adds one element.
            return new List<Item>().Tee(list =>
            {
                _connection.ForEachRow(query, row =>
                {
                    // An audit entry has only one timestamp and user, so Created/Updated and
                    // CreatedBy/UpdatedBy are both filled from dDate and dUser.
                    var audit = new Item
                    {
                        Id = row.LongValue("dCounter"),
                        ProjectId = row.LongValue("dParentCounter"),
                        Description = row.StringValue("dChanges"),
                        Created = row.DateValue("dDate"),
                        CreatedBy = row.StringValue("dUser"),
                        Updated = row.DateValue("dDate"),
                        UpdatedBy = row.StringValue("dUser"),
                        OrganisationTimezone = _connection.Timezone
                    };

                    list.Add(audit);
                });
            });
        }

        /// <summary>
        /// Loads every cost centre row, active or not; callers must filter on IsActive themselves.
        /// </summary>
        public List<Item> CostCentres()
        {
            return new List<Item>().Tee(list =>
            {
                _connection.ForEachRow($"select * from {_connection.Slug}.ComboCostCentre", row =>
                {
                    // AccountCode is read from dAccountName here, while ExpenseTypes reads it from
                    // dAccountNumber. No audit columns or timezone are mapped for cost centres.
                    list.Add(new Item
                    {
                        Id = row.LongValue("dCounter"),
                        Code = row.StringValue("dCode"),
                        AccountCode = row.StringValue("dAccountName"),
                        IsActive = row.BooleanValue("dActive"),
                        Description = row.StringValue("dDescription"),
                    });
                });
            });
        }

        /// <summary>
        /// Reads all currency rows, then drops any with a null or empty description or symbol. A
        /// row with code and factor but a blank symbol is therefore never returned.
        /// </summary>
        public List<Models.Legacy.Currency> Currencies()
        {
            return new List<Models.Legacy.Currency>().Tee(list =>
            {
                // dActive and dIsDefault are cast to bit in SQL so BooleanValue receives a boolean
                // column regardless of how the legacy table stores them.
                _connection.ForEachRow($@"
                        select dCounter, dCurrencyId, dDescription, dSymbol, dFactor, CAST(dActive as bit) as [dActive],CAST(dIsDefault as bit) as [dIsDefault],dEDate,dEUser,dUDate,dUUser
                        from 
                        {_connection.Slug}.Currency", row =>
                {
                    list.Add(new Models.Legacy.Currency
                    {
                        Id = row.LongValue("dCounter"),
                        Code = row.StringValue("dCurrencyId"),
                        Description = row.StringValue("dDescription"),
                        Symbol = row.StringValue("dSymbol"),
                        Factor = row.DecimalValue("dFactor"),
                        IsActive = row.BooleanValue("dActive"),
                        IsDefault = row.BooleanValue("dIsDefault"),
                        Created = row.DateValue("dEDate"),
                        CreatedBy = row.StringValue("dEUser"),
                        Updated = row.DateValue("dUDate"),
                        UpdatedBy = row.StringValue("dUUser")
                    });
                });
            }).Where(c => !string.IsNullOrEmpty(c.Description) && !string.IsNullOrEmpty(c.Symbol)).ToList();
        }

        /// <summary>
        /// Same shape as CostCentres but also maps the entered/updated audit columns and the
        /// organisation timezone onto each Item.
        /// </summary>
        public List<Item> Disciplines()
        {
            return new List<Item>().Tee(list =>
            {
                _connection.ForEachRow($"select * from {_connection.Slug}.ComboDiscipline", row =>
                {
                    list.Add(new Item
                    {
                        Id = row.LongValue("dCounter"),
                        Code = row.StringValue("dCode"),
                        AccountCode = row.StringValue("dAccountName"),
                        IsActive = row.BooleanValue("dActive"),
                        Description = row.StringValue("dDescription"),
                        Created = row.DateValue("dEDate"),
                        CreatedBy = row.StringValue("dEUser"),
                        Updated = row.DateValue("dUDate"),
                        UpdatedBy = row.StringValue("dUUser"),
                        OrganisationTimezone = _connection.Timezone
                    });
                });
            });
        }

        /// <summary>
        /// Returns history rows only for personnel that are not flagged as contacts, excluding one
        /// fixed contact counter and family name 'Manager', ordered by entry date.
        /// </summary>
        public List<PersonnelHistory> PersonnelHistory()
        {
            return new List<PersonnelHistory>().Tee(list =>
            {
                // The Contacts join keeps a row only if the contact is a company, or the personnel
                // record is neither contact nor person, or it is a person under a non-company
                // contact whose reference name differs from the contact name. A history row that
                // matches none of these is silently omitted.
                _connection.ForEachRow($@"
                        select 
                            PersonnelHistory.*,
                            Personnel.dcontactcounter
                        from 
                            {_connection.Slug}.PersonnelHistory 
                            INNER JOIN {_connection.Slug}.Personnel ON PersonnelHistory.dPersonnelCounter = Personnel.dCounter
                            INNER JOIN {_connection.Slug}.Contacts ON (Personnel.dContactCounter = Contacts.dCounter 
                                AND
                                (
                                    (Contacts.dCompany = 1) 
                                    OR 
                                    (Personnel.dIsContact = 0 AND Personnel.dPerson = 0) 
                                    OR 
                                    (Contacts.dCompany = 0 AND Personnel.dIsContact = 0 AND Personnel.dPerson = 1 AND Personnel.dRefName <> Contacts.dName)
                                ))
                        where 
                            Personnel.dIsContact = 0 
                            AND Personnel.dcontactcounter <> 200000000 
                            AND personnel.dFamilyName <> 'Manager'
                        order by 
                            PersonnelHistory.dEdate", row =>
                {
                    // ContactId comes from the joined Personnel.dcontactcounter, not from the
                    // history table itself.
                    list.Add(new PersonnelHistory
                    {
                        Id = row.LongValue("dCounter"),
                        PersonnelId = row.LongValue("dPersonnelCounter"),
                        ContactId = row.LongValue("dcontactcounter"),
                        Note = row.StringValue("dNote"),
                        LeftDate = row.DateValue("dLeftDate") ?? DateTime.UtcNow,
                        IsActive = row.BooleanValue("dActive"),
                        ContactName = row.StringValue("dContactName"),
                        Created = row.DateValue("dEDate"),
                        CreatedBy = row.StringValue("dEUser"),
                        Updated = row.DateValue("dUDate"),
                        UpdatedBy = row.StringValue("dUUser"),
                        OrganisationTimezone = _connection.Timezone
                    });
                });
            });
        }

        /// <summary>
        /// Loads every folder, then returns only the descendants of root folders named
        /// "&lt;Project&gt;" (parent 0), found level by level. The root folders themselves are not
        /// in the result.
        /// </summary>
        public List<Folder> ProjectFolders()
        {
            var folders = new List<Folder>().Tee(list =>
            {
                _connection.ForEachRow($"select * from {_connection.Slug}.Folders", row =>
                {
                    list.Add(new Folder
                    {
                        Id = row.LongValue("dCounter"),
                        ParentId = row.LongValue("dChildOf"),
                        Name = row.StringValue("dName"),
                        IsEmailDefaultIn = row.BooleanValue("dIsDefaultEmailIn"),
                        IsEmailDefaultOut = row.BooleanValue("dIsDefaultEmailOut"),
                        AccessLevelId = row.LongValue("dDefaultAccessLevel"),
                        Created = row.DateValue("dEDate"),
                        CreatedBy = row.StringValue("dEUser"),
                        Updated = row.DateValue("dUDate"),
                        UpdatedBy = row.StringValue("dUUser"),
                        OrganisationTimezone = _connection.Timezone
                    });
                });
            });


            // Sort the folders by the rules:
            //    * Only use folders where dChildOf = 0 AND dName=‘<Project>’
            //    * Only use folders where dChildOf = the id of a folder identified in the above rule
            //    * Only use folders where dChildOf = the id of a folder identified in the above 2 rules
            //    * So on and so forth until you are unable to find any more folders.

            var resultList = new List<Folder>();

            // Seed set: every top-level "<Project>" folder. If several exist, all of them act as
            // roots; if none exist, the loop finds no children and the result is empty.
            var ids = folders
                .Where(s => s.ParentId == 0 && s.Name == "<Project>")
                .Select(s => s.Id)
                .ToList();

            // Tracks ids of "<Sub Project>" folders and everything found beneath them, so
            // descendants can be flagged with IsSubProjectFolder.
            var subProjectIds = new List<long>();

            // Roots are removed from the pool so the loop only considers candidates not yet
            // placed.
            folders = folders.Where(s => !ids.Contains(s.Id)).ToList();
            var shouldContinue = true;

            // Each pass takes the folders whose parent was placed in an earlier pass. Example:
            // root 5, A(10, parent 5), B(11, parent 10), C(12, parent 99). Pass 1 adds A, pass 2
            // adds B, and pass 3 matches nothing, so the count is unchanged and the loop stops. C
            // is never returned.
            while (folders.Count != 0 && shouldContinue)
            {
                var countBefore = folders.Count;

                // currentIds is built before the ForEach, so ids added inside it only affect the
                // next pass.
                var currentIds = folders.Where(s => ids.Contains(s.ParentId)).ToList();

                currentIds.ForEach(f =>
                {
                    // A "<Sub Project>" folder joins ids, so its children are found next pass, but
                    // it is filtered out of the result below.
                    if (f.Name == "<Sub Project>")
                    {
                        f.IsSubProjectFolder = true;
                        ids.Add(f.Id);
                        subProjectIds.Add(f.Id);
                    }
                    else if (subProjectIds.Contains(f.ParentId))
                    {
                        f.IsSubProjectFolder = true;
                        subProjectIds.Add(f.Id);
                    }

                    // Overriding the parent id for Projects to be 0 if they had 1000000000 or 900001001
                    // since we need to find a mapping pattern in our system where entering a folder from root
                    // would have folder id of 0. This is going to help during the saving of the projects under folders.
                    if (f.ParentId.Equals(1000000000) || f.ParentId.Equals(900001001))
                    {
                        // ParentId is rewritten only after the subProjectIds check, and ids hold
                        // folder Ids rather than ParentIds, so this rewrite does not break the
                        // level-by-level search.
                        f.ParentId = 0;
                    }
                });

                // Remove the sub project folder records from the list.
                currentIds = currentIds.Where(s => s.Name != "<Sub Project>").ToList();

                resultList.AddRange(currentIds);
                // Adds the ids of folders just placed so their children qualify next pass;
                // already-known ids are skipped to avoid duplicates.
                ids.AddRange(resultList.Where(s => !ids.Contains(s.Id)).Select(s => s.Id).ToList());

                folders = folders.Where(s => !ids.Contains(s.Id)).ToList();
                var countAfter = folders.Count;

                // If a pass removed nothing, the remaining folders cannot reach a root, and
                // continuing would loop forever.
                if (countBefore == countAfter)
                {
                    shouldContinue = false;
                }
            }

            return resultList;
        }

        /// <summary>
        /// Same level-by-level walk as ProjectFolders but rooted at top-level "&lt;Contact&gt;"
        /// folders, with no sub-project handling. Every reachable descendant is returned, and the
        /// roots are excluded.
        /// </summary>
        public List<Folder> ContactFolders()
        {
            var folders = new List<Folder>().Tee(list =>
            {
                _connection.ForEachRow($"select * from {_connection.Slug}.Folders", row =>
                {
                    list.Add(new Folder
                    {
                        Id = row.LongValue("dCounter"),
                        ParentId = row.LongValue("dChildOf"),
                        Name = row.StringValue("dName"),
                        IsEmailDefaultIn = row.BooleanValue("dIsDefaultEmailIn"),
                        IsEmailDefaultOut = row.BooleanValue("dIsDefaultEmailOut"),
                        AccessLevelId = row.LongValue("dDefaultAccessLevel"),
                        Created = row.DateValue("dEDate"),
                        CreatedBy = row.StringValue("dEUser"),
                        Updated = row.DateValue("dUDate"),
                        UpdatedBy = row.StringValue("dUUser"),
                        OrganisationTimezone = _connection.Timezone
                    });
                });
            });


            // Sort the folders by the rules:
            //    * Only use folders where dChildOf = 0 AND dName=‘<Contact>’
            //    * Only use folders where dChildOf = the id of a folder identified in the above rule
            //    * Only use folders where dChildOf = the id of a folder identified in the above 2 rules
            //    * So on and so forth until you are unable to find any more folders.

            var resultList = new List<Folder>();

            var ids = folders
                .Where(s => s.ParentId == 0 && s.Name == "<Contact>")
                .Select(s => s.Id)
                .ToList();

            folders = folders.Where(s => !ids.Contains(s.Id)).ToList();
            var shouldContinue = true;

            while (folders.Count != 0 && shouldContinue)
            {
                var countBefore = folders.Count;

                // Only folders whose parent was placed in a previous pass qualify, so deeper
                // levels appear later in the result.
                var currentIds = folders.Where(s => ids.Contains(s.ParentId)).ToList();

                // Overriding the parent id for Contacts to be 0 if the had 900002001
                // since we need to find a mapping pattern in our system where entering a folder from root
                // would have folder id of 0. This is going to help during the saving of the contacts under folders.
                currentIds.ForEach(f =>
                {
                    if (f.ParentId.Equals(900002001))
                    {
                        f.ParentId = 0;
                    }
                });

                resultList.AddRange(currentIds);
                // Newly placed folder ids become valid parents for the next pass.
                ids.AddRange(resultList.Where(s => !ids.Contains(s.Id)).Select(s => s.Id).ToList());

                folders = folders.Where(s => !ids.Contains(s.Id)).ToList();
                var countAfter = folders.Count;

                // Stops once a pass places nothing, which leaves unreachable folders out of the
                // result.
                if (countBefore == countAfter)
                {
                    shouldContinue = false;
                }
            }

            return resultList;
        }

        /// <summary>
        /// Loads every expense type, active or inactive, without audit fields or timezone;
        /// AccountCode comes from the dAccountNumber column.
        /// </summary>
        public List<Item> ExpenseTypes()
        {
            return new List<Item>().Tee(list =>
            {
                _connection.ForEachRow($"select * from {_connection.Slug}.ExpenseType", row =>
                {
                    list.Add(new Item
                    {
                        Id = row.LongValue("dCounter"),
                        Code = row.StringValue("dCode"),
                        AccountCode = row.StringValue("dAccountNumber"),
                        IsActive = row.BooleanValue("dActive"),
                        Description = row.StringValue("dDescription")
                    });
                });
            });
        }
    }
}
