/*
 * Stores each organisation's numbering rules through the EF context and turns them into document
 * numbers for projects, invoices, credit notes, purchase orders, bills and communications. A rule
 * has a prefix, a numeric Format and one counter per document kind. The prefix is either literal
 * text or a date pattern wrapped in dashes. Creating a rule seeds every counter from StartFrom.
 * The number methods build the prefix, format a counter or an explicit number, and in some cases
 * step past numbers already in use before advancing the counter in memory. Fixed seed lists feed
 * onboarding and restoring missing rules, and the create, update, delete and activation methods
 * move the default flag between rules of one type. Only SetAsNotActive and
 * RestoreRequiredDefaultNumbering call SaveChanges; every other change stays pending in the shared
 * context until the caller saves.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Nearly every lookup filters on organisationId as well as id, so a rule id that belongs to
    /// another organisation behaves like a missing one and GetById returns null for it.
    /// </summary>
    public class NumberingRepository : INumberingRepository
    {

        /// <summary>
        /// Context whose Numberings and Offices sets are queried. Entities it returns are tracked,
        /// so setting their properties in place is how every method here records a change.
        /// </summary>
        private IPracticeDbContext _db;
        /// <summary>
        /// Supplies the project and invoice uniqueness checks, the last-used number lookups for
        /// UpdateNumberRule, and SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;

        public NumberingRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork)
        {
            _db = db;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Passes each rule through CreateNumberRule, so each one gets this organisation id and
        /// counters seeded from its own StartFrom. Nothing is saved here.
        /// </summary>
        public void AddRulesForOnbording(long organisationId, IList<Numbering> list)
        {
            foreach (Numbering item in list)
            {
                CreateNumberRule(organisationId, item);
            }
        }
        /// <summary>
        /// Creates the full seed set in order: project rules (including the ProjectTemplate and
        /// inactive Internal rules), then invoice, credit, purchase order and communication rules.
        /// CreateNumberRule only clears defaults already in the database, so this works because
        /// each type in the seed lists carries at most one default.
        /// </summary>
        public void Onboard(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - NumberingRepository.Onboard - step 1");
            var entities = new List<Numbering>();
            entities.AddRange(this.getProjectNumberings());
            entities.AddRange(this.getInvoiceNumberings());
            entities.AddRange(this.getCreditNumberings());
            entities.AddRange(this.getPurchaseOrderNumberings());
            entities.AddRange(this.getCommunicationNumbering());

            entities.ForEach(d => this.CreateNumberRule(organisationId, d));
            TraceLogger.LogTrace("OnBoarding - NumberingRepository.Onboard - step 2");
        }
        /// <summary>
        /// Adds only the seed rules the organisation lacks, leaving existing rules and their
        /// counters untouched. Passing false leaves the Internal project rule out of the seed set.
        /// </summary>
        public void OnboardMigrations(long organisationId)
        {
            var entities = new List<Numbering>();
            entities.AddRange(this.getProjectNumberings(false));
            entities.AddRange(this.getInvoiceNumberings());
            entities.AddRange(this.getCreditNumberings());
            entities.AddRange(this.getPurchaseOrderNumberings());
            entities.AddRange(this.getCommunicationNumbering());

            // Loaded once before the loop, so rules added inside the loop are not matched against
            // later seeds. The seed prefixes within each type all differ, so this does not cause
            // duplicates.
            var existingNumberings = _db.Numberings.Where(n => n.OrganisationId == organisationId).ToList();
            entities.ForEach(delegate (Numbering d)
            {
                // Matching ignores case. For example, an existing invoice rule with prefix "inv"
                // counts as the "INV" seed, so no second invoice rule is added.
                var existing = existingNumberings.Where(n => n.Prefix.ToUpper() == d.Prefix.ToUpper() && n.NumberingType == d.NumberingType).FirstOrDefault();
                if(existing == null)
                {
                    // A seed added here is never the default. Because of this, CreateNumberRule
                    // leaves the organisation's current default of that type alone.
                    if (d.IsDefault) {
                        d.IsDefault = false;
                    }
                    this.CreateNumberRule(organisationId, d);
                }
            });
        }
        /// <summary>
        /// Adds the inactive, non-default Internal project rule without checking for one, so each
        /// call adds another copy.
        /// </summary>
        public void OnboardMigrationInternalProjectNumbering(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - NumberingRepository.OnboardMigrationInternalProjectNumbering - step 1");
            var entities = new List<Numbering>();           
            entities.AddRange(this.getInternalProjectNumberings());

            entities.ForEach(d => this.CreateNumberRule(organisationId, d));
            TraceLogger.LogTrace("OnBoarding - NumberingRepository.OnboardMigrationInternalProjectNumbering - step 2");
        }
        /// <summary>
        /// Same as the project variant but for invoices: adds an inactive Internal invoice rule on
        /// every call.
        /// </summary>
        public void OnboardMigrationInternalInvoiceNumbering(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - NumberingRepository.OnboardMigrationInternalInvoiceNumbering - step 1");
            var entities = new List<Numbering>();
            entities.AddRange(this.getInternalInvoiceNumberings());

            entities.ForEach(d => this.CreateNumberRule(organisationId, d));
            TraceLogger.LogTrace("OnBoarding - NumberingRepository.OnboardMigrationInternalInvoiceNumbering - step 2");
        }
        /// <summary>
        /// Same as the project variant but for credit notes: adds an inactive Internal credit rule
        /// on every call.
        /// </summary>
        public void OnboardMigrationInternalCreditNumbering(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - NumberingRepository.OnboardMigrationInternalCreditNumbering - step 1");
            var entities = new List<Numbering>();
            entities.AddRange(this.getInternalCreditNumberings());

            entities.ForEach(d => this.CreateNumberRule(organisationId, d));
            TraceLogger.LogTrace("OnBoarding - NumberingRepository.OnboardMigrationInternalCreditNumbering - step 2");
        }
        /// <summary>
        /// Returns null when the id doesn't exist in this organisation. The number builders read
        /// item.Prefix straight away, so they need an id that resolves.
        /// </summary>
        public Numbering GetById(long organisationId, long id)
        {
            return _db.Numberings.Where(n => n.OrganisationId == organisationId && n.Id == id).FirstOrDefault();
        }
        /// <summary>
        /// Previews the project number of the given rule at the current UTC time. An id of 0
        /// returns an empty string.
        /// </summary>
        public string GetStaffDefaultPreview(long organisationId, long id)
        {
            return GetNumberForPreview(organisationId, id, string.Empty, DateTime.UtcNow, true);
        }
        /// <summary>
        /// Builds a number the same way GetNumber does, but skips the final counter increment. The
        /// project branch can still raise item.MaxNumber on the tracked entity while it searches
        /// for a free number.
        /// </summary>
        private string GetNumberForPreview(long organisationId, long id, string customNumber, DateTime currDateTime, bool forProject = false, bool forInvoice = false, bool forPO = false, bool forBill = false, bool forCredit = false, bool forCommunication = false, long number = 0)
        {
            // An id of 0 means no rule is selected, so the caller's customNumber is returned
            // unchanged (this may be null).
            if (id == 0)
            {
                return customNumber;
            }
            var item = GetById(organisationId, id);
            var prefix = string.Empty;
            var shouldStretchPrefix = false;
            var customPrefix = false;

            // The prefix is classified into three cases. A non-empty prefix wrapped in dashes,
            // such as "- yyyy -", is a date pattern. Any other non-empty prefix, such as "INV", is
            // literal text. An empty prefix produces nothing.
            if (!String.IsNullOrEmpty(item.Prefix))
            {
                if (item.Prefix.StartsWith("-") && item.Prefix.EndsWith("-"))
                {
                    customPrefix = true;
                }
                else
                {
                    shouldStretchPrefix = true;
                }
            }

            if (shouldStretchPrefix)
            {
                prefix = item.Prefix;
            }
            else
            {
                // NoPrefix only suppresses a dashed date pattern. A literal prefix is used even
                // when NoPrefix is true; the "INV" seed has NoPrefix set and still yields "INV".
                if (!(item.NoPrefix) && customPrefix)
                {
                    if (!string.IsNullOrWhiteSpace(item.PrefixFormat))
                    {
                        prefix = currDateTime.ToString(item.PrefixFormat);
                    }
                    else
                    {
                        // With no PrefixFormat, the dashes are stripped and the rest becomes the
                        // pattern. For example, "- yyyy -" becomes " yyyy ", is trimmed to "yyyy",
                        // and formats as the four-digit year.
                        prefix = currDateTime.ToString(item.Prefix.Replace("-", "").Trim());
                    }
                }
            }

            // number
            string newNumber;
            // An explicit number is formatted as given and every counter is ignored. For example,
            // number 12 with Format "0000" gives "0012" after the prefix.
            if (number > 0)
            {
                newNumber = prefix + number.ToString(item.Format);
            }
            else
            {
                if (forProject)
                {
                    // A project rule with Format "0000" and a yyyy prefix gives the year digits
                    // followed by "0001" when MaxNumber is 1.
                    newNumber = prefix + item.MaxNumber.ToString(item.Format);

                    // Steps MaxNumber up until the full number is unused. For example, if 0001 and
                    // 0002 already exist, the loop ends on 0003 with MaxNumber set to 3.
                    while (!_unitOfWork.Projects.IsProjectNumberUnique(organisationId, 0, newNumber))
                    {
                        item.MaxNumber = item.MaxNumber + 1;
                        string zeros = item.MaxNumber.ToString(item.Format);
                        // The loop stops with an exception when the formatted text, read back
                        // through ToInt, is smaller than the counter.
                        if (zeros.ToInt() < item.MaxNumber)
                            throw new ValidationException("Unable to generate a new project number, check your configuration for this project number rule.");

                        newNumber = prefix + zeros;
                    }
                }
                else if (forInvoice)
                {
                    newNumber = prefix + item.InvoiceMaxNumber.ToString(item.Format);
                }
                else if (forPO)
                {
                    // A counter of 0 is treated as unset and restarts at StartFrom before
                    // formatting.
                    if (item.POMaxNumber == 0)
                    {
                        item.POMaxNumber = item.StartFrom;
                    }

                    newNumber = prefix + item.POMaxNumber.ToString(item.Format);
                }
                else if (forCredit)
                {
                    if (item.CreditMaxNumber == 0)
                    {
                        item.CreditMaxNumber = item.StartFrom;
                    }

                    newNumber = prefix + item.CreditMaxNumber.ToString(item.Format);
                }
                else if (forBill)
                {
                    if (item.BillMaxNumber == 0)
                    {
                        item.BillMaxNumber = item.StartFrom;
                    }

                    newNumber = prefix + item.BillMaxNumber.ToString(item.Format);
                }
                else
                {
                    // Any call that sets none of the project, invoice, purchase order, credit or
                    // bill flags uses the communication counter.
                    if(item.CommunicationMaxNumber == 0)
                    {
                        item.CommunicationMaxNumber = item.StartFrom;
                    }

                    newNumber = prefix + item.CommunicationMaxNumber.ToString(item.Format);
                }
            }

            return newNumber;
        }
        /// <summary>
        /// Returns the next number for one counter of the rule and then advances that counter by
        /// one on the tracked entity. The new value is stored only when the caller saves. Unlike
        /// GetInvoiceNumber and GetCreditNumber, only the project branch here checks uniqueness.
        /// </summary>
        private string GetNumber(long organisationId, long id, string customNumber, DateTime currDateTime, bool forProject = false, bool forInvoice = false, bool forPO = false, bool forBill = false, bool forCredit = false, bool forCommunication = false, long number = 0)
        {
            if (id == 0)
            {
                return customNumber;
            }

            var item = this.GetById(organisationId, id);            
            var prefix = string.Empty;
            var shouldStretchPrefix = false;
            var customPrefix = false;

            // The prefix is classified the same way as in GetNumberForPreview: dashed means date
            // pattern, other non-empty means literal, empty means none.
            if (!String.IsNullOrEmpty(item.Prefix))
            {
                if (item.Prefix.StartsWith("-") && item.Prefix.EndsWith("-"))
                {
                    customPrefix = true;
                }
                else
                {
                    shouldStretchPrefix = true;
                }
            }
            
            if (shouldStretchPrefix)
            {
               prefix = item.Prefix;
            }
            else
            {
               // NoPrefix suppresses only the date pattern. A literal prefix is kept either way.
               if (!(item.NoPrefix) && customPrefix)
               {
                  if (!string.IsNullOrWhiteSpace(item.PrefixFormat)) {
                      prefix = currDateTime.ToString(item.PrefixFormat);
                  }
                  else {
                      prefix = currDateTime.ToString(item.Prefix.Replace("-","").Trim());
                  }
               }
            }

            // number
            string newNumber;
            // An explicit positive number bypasses the counters, and the increment below is
            // skipped for it.
            if (number > 0)
            {
                newNumber = prefix + number.ToString(item.Format);
            }
            else
            {
                if (forProject)
                {
                    newNumber = prefix + item.MaxNumber.ToString(item.Format);

                    // Probes project numbers upward until the unit of work reports one unused. The
                    // value found is then advanced again by the increment below.
                    while (!_unitOfWork.Projects.IsProjectNumberUnique(organisationId, 0, newNumber))
                    {
                        item.MaxNumber = item.MaxNumber + 1;
                        string zeros = item.MaxNumber.ToString(item.Format);
                        // The guard throws once the formatted counter, read back through ToInt, is
                        // smaller than the counter itself.
                        if (zeros.ToInt() < item.MaxNumber)
                            throw new ValidationException("Unable to generate a new project number, check your configuration for this project number rule.");

                        newNumber = prefix + zeros;
                    }
                }
                else if (forInvoice)
                {
                    newNumber = prefix + item.InvoiceMaxNumber.ToString(item.Format);
                }
                else if (forPO)
                {
                    // For example, a purchase order rule with prefix "PO", Format "0000000",
                    // POMaxNumber 0 and StartFrom 1 returns "PO0000001" and leaves the counter at
                    // 2.
                    if (item.POMaxNumber == 0)
                    {
                        item.POMaxNumber = item.StartFrom;
                    }

                    newNumber = prefix + item.POMaxNumber.ToString(item.Format);
                }
                else if (forCredit)
                {
                    if (item.CreditMaxNumber == 0)
                    {
                        item.CreditMaxNumber = item.StartFrom;
                    }

                    newNumber = prefix + item.CreditMaxNumber.ToString(item.Format);
                }
                else if (forBill)
                {
                    if (item.BillMaxNumber == 0)
                    {
                        item.BillMaxNumber = item.StartFrom;
                    }

                    newNumber = prefix + item.BillMaxNumber.ToString(item.Format);
                }
                else
                {
                    // This branch also serves any caller that sets none of the earlier flags.
                    if(item.CommunicationMaxNumber == 0)
                    {
                        item.CommunicationMaxNumber = item.StartFrom;
                    }

                    newNumber = prefix + item.CommunicationMaxNumber.ToString(item.Format);
                }
            }

            // When no explicit number is given (zero or negative), the counter just used is moved
            // one past the returned value.
            if (number <= 0)
            {
                if (forProject)
                {
                    item.MaxNumber = item.MaxNumber + 1;
                }
                else if (forInvoice)
                {
                    item.InvoiceMaxNumber = item.InvoiceMaxNumber + 1;
                }
                else if (forPO)
                {
                    item.POMaxNumber = item.POMaxNumber + 1;
                }
                else if (forCredit)
                {
                    item.CreditMaxNumber = item.CreditMaxNumber + 1;
                }
                else if (forBill)
                {
                    item.BillMaxNumber = item.BillMaxNumber + 1;
                }
                else
                {
                    item.CommunicationMaxNumber = item.CommunicationMaxNumber + 1;
                }
            }

            return newNumber;
        }
        /// <summary>
        /// Attaches the rule to the organisation, resets all six counters to StartFrom, and adds it
        /// to the context without saving. Add returns the same tracked entity.
        /// </summary>
        public Numbering CreateNumberRule(long organisationId, Numbering numbering)
        {
            if (numbering.IsDefault)
            {
                // This query reads the database, not pending additions. A default added earlier in
                // the same unsaved batch is therefore not cleared.
                var existingRules = _db.Numberings.Where(n => n.OrganisationId == organisationId 
                                                    && n.NumberingType == numbering.NumberingType 
                                                    && n.IsDefault == true).ToList();
                foreach (Numbering item in existingRules) 
                {
                    item.IsDefault = false;
                }
            }

            numbering.OrganisationId = organisationId;
            // Each counter starts at StartFrom, so with StartFrom 1 the first number of every kind
            // is 1.
            numbering.MaxNumber = numbering.StartFrom;
            numbering.InvoiceMaxNumber = numbering.StartFrom;
            numbering.POMaxNumber = numbering.StartFrom;
            numbering.BillMaxNumber = numbering.StartFrom;            
            numbering.CreditMaxNumber = numbering.StartFrom;
            numbering.CommunicationMaxNumber = numbering.StartFrom;

            return _db.Numberings.Add(numbering);
        }
        /// <summary>
        /// Returns one page of the organisation's rules of the given type, ordered by prefix, each
        /// with a Preview filled in.
        /// </summary>
        public IPagingList<Numbering> GetPaged(long organisationId, string type, FilterCriteria criteria)
        {
            // The rule type is compared exactly. Previews come from GetNumber, which advances the
            // counter of each tracked rule in memory. Types other than Project, Invoice and Credit
            // go to the communication branch.
            var query = _db.Numberings.AsQueryable().Where(c => c.OrganisationId == organisationId && c.NumberingType.Equals(type));
            // We have to do this first due to entityFramework filters
            query.ToList().ForEach(x => x.Preview = GetNumber(organisationId, x.Id, null, DateTime.UtcNow, type.Equals("Project"), type.Equals("Invoice"), false, false, type.Equals("Credit"), false, 0));

            // The search filter narrows by prefix substring after the previews have been set on
            // all rules of the type.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(x => x.Prefix.Contains(criteria.Search));
            }

            // Sorting by prefix before paging keeps page contents in a fixed order between
            // requests.
            query = query.OrderBy(x => x.Prefix);

            return query.ToPagingList(criteria, true);

        }
        /// <summary>
        /// Uses the type's default rule, or its first rule when none is default, and reads the bill
        /// counter. The result gets a leading "B"; for example, prefix "PO", Format "0000000" and
        /// BillMaxNumber 3 give "BPO0000003". If no rule of the type exists, numbering is null and
        /// reading Id throws.
        /// </summary>
        public string GetBillNumber(long organisationId, string type)
        {
            Numbering numbering = GetDefaultRule(organisationId, type);

            return string.Format("B{0}", GetNumber(organisationId, numbering.Id, null, DateTime.UtcNow, false, false, false, true));
        }
        /// <summary>
        /// Takes the rule id directly and prefixes the credit counter's number with "C". An id of 0
        /// makes GetNumber return null, so the result is just "C".
        /// </summary>
        public string GetCreditNumber(long organisationId, long ruleId)
        {
            return string.Format("C{0}", GetNumber(organisationId, ruleId, null, DateTime.UtcNow, false, false, false, false, true));
        }
        /// <summary>
        /// Resolves the rule an office assigns for Project, Invoice or Credit. If the office isn't
        /// found or the type is anything else, an empty new Numbering is returned. If the office's
        /// rule id matches no rule, the result is null.
        /// </summary>
        public Numbering GetOfficeNumberingRule(long organisationId, long officeId, string type)
        {
            var office = _db.Offices.Where(o => o.Id == officeId).FirstOrDefault();
            Numbering numbering = new Numbering();
            if (office != null)
            {
                if (type == "Project")
                {
                    numbering = _db.Numberings.Where(n => n.Id == office.ProjectNumberingId).FirstOrDefault();
                }
                else if (type == "Invoice")
                {
                    numbering = _db.Numberings.Where(n => n.Id == office.InvoiceNumberingId).FirstOrDefault();
                }
                else if (type == "Credit")
                {
                    numbering = _db.Numberings.Where(n => n.Id == office.CreditNumberingId).FirstOrDefault();
                }

            }

            return numbering;
        }
        /// <summary>
        /// Falls back to GetFirstRule when no rule of the type is marked default. It returns null
        /// only when the organisation has no rule of that type at all.
        /// </summary>
        public Numbering GetDefaultRule(long organisationId, string type)
        {
            Numbering item = _db.Numberings.Where(n => n.OrganisationId == organisationId && n.NumberingType == type && n.IsDefault == true).FirstOrDefault();

            if (item == null)
            {
                item = GetFirstRule(organisationId, type);
            }

            return item;
        }
        /// <summary>
        /// No ordering is applied, so which rule counts as first is left to the database.
        /// </summary>
        public Numbering GetFirstRule(long organisationId, string type)
        {
            return _db.Numberings.Where(n => n.OrganisationId == organisationId && n.NumberingType == type).FirstOrDefault();
        }
        /// <summary>
        /// Builds an invoice number from the rule and reports the rule, prefix, raw number,
        /// formatted number and full number together. The date pattern uses the caller's date, not
        /// the current time.
        /// </summary>
        public NumberingResult GetInvoiceNumber(long organisationId, long id, long number, DateTime date)
        {
            var result = new NumberingResult();
            result.Numbering = this.GetById(organisationId, id);
            result.Prefix = string.Empty;
            var shouldStretchPrefix = false;
            var customPrefix = false;

            if (!String.IsNullOrEmpty(result.Numbering.Prefix))
            {
                if (result.Numbering.Prefix.StartsWith("-") && result.Numbering.Prefix.EndsWith("-"))
                {
                    customPrefix = true;
                }
                else
                {
                    shouldStretchPrefix = true;
                }
            }

            if (shouldStretchPrefix)
            {
                result.Prefix = result.Numbering.Prefix;
            }
            else
            {
                if (!(result.Numbering.NoPrefix) && customPrefix)
                {
                    if (!string.IsNullOrWhiteSpace(result.Numbering.PrefixFormat))
                    {
                        result.Prefix = date.ToString(result.Numbering.PrefixFormat);
                    }
                    else
                    {
                        result.Prefix = date.ToString(result.Numbering.Prefix.Replace("-","").Trim());
                    }
                }
            }

            //number
            if (number > 0)
            {
                // A caller-supplied number is neither checked for uniqueness nor allowed to move
                // InvoiceMaxNumber.
                result.Number = number;
                result.NumberFormatted = result.Number.ToString(result.Numbering.Format);
                result.FullNumber = result.Prefix + result.NumberFormatted;
            }
            else
            {
                result.Number = result.Numbering.InvoiceMaxNumber;
                result.NumberFormatted = result.Number.ToString(result.Numbering.Format);
                result.FullNumber = result.Prefix + result.NumberFormatted;

                // Walks the counter upward past used invoice numbers. For example, with
                // InvoiceMaxNumber 5 where "INV00005" exists and "INV00006" does not, the result
                // is 6 and the counter ends at 7 after the increment below.
                var isUnique = _unitOfWork.Invoices.IsUniqueInvoiceNumber(organisationId, 0, result.FullNumber);
                while (!isUnique)
                {
                    result.Numbering.InvoiceMaxNumber = result.Numbering.InvoiceMaxNumber + 1;
                    result.Number = result.Numbering.InvoiceMaxNumber;
                    result.NumberFormatted = result.Number.ToString(result.Numbering.Format);
                    result.FullNumber = result.Prefix + result.NumberFormatted;

                    isUnique = _unitOfWork.Invoices.IsUniqueInvoiceNumber(organisationId, 0, result.FullNumber);
                }
            }

            // Only an exact 0 advances the counter. A negative number still draws from the counter
            // but leaves it where the loop stopped.
            if (number == 0)
            {
                result.Numbering.InvoiceMaxNumber++;
            }

            return result;
        }
        /// <summary>
        /// Works like GetInvoiceNumber but uses MaxNumber and the project uniqueness check, which
        /// also takes isTemplate. The date is cut to its day before the prefix pattern is applied.
        /// </summary>
        public NumberingResult GetProjectNumber(long organisationId, long id, long number, DateTime date, bool isTemplate)
        {
            var result = new NumberingResult();
            result.Numbering = this.GetById(organisationId, id);
            result.Prefix = string.Empty;
            var shouldStretchPrefix = false;
            var customPrefix = false;

            if (!String.IsNullOrEmpty(result.Numbering.Prefix))
            {
                if (result.Numbering.Prefix.StartsWith("-") && result.Numbering.Prefix.EndsWith("-"))
                {
                    customPrefix = true;
                }
                else
                {
                    shouldStretchPrefix = true;
                }
            }

            if (shouldStretchPrefix)
            {
                result.Prefix = result.Numbering.Prefix;
            }
            else
            {
                if (!(result.Numbering.NoPrefix) && customPrefix)
                {
                    if (!string.IsNullOrWhiteSpace(result.Numbering.PrefixFormat))
                    {
                        result.Prefix = date.Date.ToString(result.Numbering.PrefixFormat);
                    }
                    else
                    {
                        result.Prefix = date.Date.ToString(result.Numbering.Prefix.Replace("-", "").Trim());
                    }
                }
            }

            //number
            if (number > 0)
            {
                result.Number = number;
                result.NumberFormatted = result.Number.ToString(result.Numbering.Format);
                result.FullNumber = result.Prefix + result.NumberFormatted;
            }
            else
            {
                result.Number = result.Numbering.MaxNumber;
                result.NumberFormatted = result.Number.ToString(result.Numbering.Format);
                result.FullNumber = result.Prefix + result.NumberFormatted;

                // The uniqueness check receives isTemplate along with the full number.
                var isUnique = _unitOfWork.Projects.IsUniqueProjectNumber(organisationId, 0, result.FullNumber, isTemplate);
                while (!isUnique)
                {
                    result.Numbering.MaxNumber = result.Numbering.MaxNumber + 1;
                    result.Number = result.Numbering.MaxNumber;
                    result.NumberFormatted = result.Number.ToString(result.Numbering.Format);
                    result.FullNumber = result.Prefix + result.NumberFormatted;

                    isUnique = _unitOfWork.Projects.IsUniqueProjectNumber(organisationId, 0, result.FullNumber, isTemplate);
                }
            }

            if (number == 0)
            {
                // Moves MaxNumber past the number just returned, but only when the caller passed
                // 0.
                result.Numbering.MaxNumber++;
            }

            return result;
        }
        /// <summary>
        /// Finds the rule by exact type and prefix and returns its next number, advancing the
        /// matching counter in memory. Returns an empty string when no rule matches.
        /// </summary>
        public string GetNextNumber(long organisationId, string type, string prefix)
        {
            var nextNumber = "";
            Numbering numbering = _db.Numberings.Where(n => n.OrganisationId == organisationId && n.NumberingType == type && n.Prefix.Equals(prefix)).FirstOrDefault();

            if (numbering != null)
            {
                nextNumber = GetNumber(numbering.OrganisationId, numbering.Id, null, DateTime.UtcNow, type.Equals("Project"), type.Equals("Invoice"), false, false, type.Equals("Credit"));
            }
            return nextNumber;
        }
        /// <summary>
        /// Works like GetInvoiceNumber on CreditMaxNumber. Uniqueness is checked with
        /// IsUniqueInvoiceNumber, so a credit's full number is tested with the same call as invoice
        /// numbers.
        /// </summary>
        public NumberingResult GetCreditNumber(long organisationId, long id, long number, DateTime date)
        {
            var result = new NumberingResult();
            result.Numbering = this.GetById(organisationId, id);
            result.Prefix = string.Empty;
            var shouldStretchPrefix = false;
            var customPrefix = false;

            if (!String.IsNullOrEmpty(result.Numbering.Prefix))
            {
                if (result.Numbering.Prefix.StartsWith("-") && result.Numbering.Prefix.EndsWith("-"))
                {
                    customPrefix = true;
                }
                else
                {
                    shouldStretchPrefix = true;
                }
            }

            if (shouldStretchPrefix)
            {
                result.Prefix = result.Numbering.Prefix;
            }
            else
            {
                if (!(result.Numbering.NoPrefix) && customPrefix)
                {
                    if (!string.IsNullOrWhiteSpace(result.Numbering.PrefixFormat))
                    {
                        result.Prefix = date.Date.ToString(result.Numbering.PrefixFormat);
                    }
                    else
                    {
                        result.Prefix = date.Date.ToString(result.Numbering.Prefix.Replace("-", "").Trim());
                    }
                }
            }

            //number
            if (number > 0)
            {
                result.Number = number;
                result.NumberFormatted = result.Number.ToString(result.Numbering.Format);
                result.FullNumber = result.Prefix + result.NumberFormatted;
            }
            else
            {
                result.Number = result.Numbering.CreditMaxNumber;
                result.NumberFormatted = result.Number.ToString(result.Numbering.Format);
                result.FullNumber = result.Prefix + result.NumberFormatted;

                // Each candidate full number is checked through the invoice check before it is
                // accepted.
                var isUnique = _unitOfWork.Invoices.IsUniqueInvoiceNumber(organisationId, 0, result.FullNumber);
                while (!isUnique)
                {
                    result.Numbering.CreditMaxNumber = result.Numbering.CreditMaxNumber + 1;
                    result.Number = result.Numbering.CreditMaxNumber;
                    result.NumberFormatted = result.Number.ToString(result.Numbering.Format);
                    result.FullNumber = result.Prefix + result.NumberFormatted;

                    isUnique = _unitOfWork.Invoices.IsUniqueInvoiceNumber(organisationId, 0, result.FullNumber);
                }
            }

            if (number == 0)
            {
                result.Numbering.CreditMaxNumber++;
            }

            return result;
        }
        /// <summary>
        /// Lists every rule of the type, active or not, with the prefix as text and the default
        /// rule marked selected. Rule ids are cast to int.
        /// </summary>
        public IList<ListItem> GetItems(long organisationId, string type)
        {
            return _db.Numberings.Where(n => n.OrganisationId == organisationId && n.NumberingType == type).ToList().Select(x => new ListItem
            {
                Value = (int)x.Id,
                Text = x.Prefix,
                Selected = x.IsDefault
            }).ToList();
        }
        /// <summary>
        /// Same list as GetItems, shaped as id and description pairs.
        /// </summary>
        public IList<ListItemIdDescription> GetItemsAsIdDescription(long organisationId, string type)
        {
            return _db.Numberings.Where(n => n.OrganisationId == organisationId && n.NumberingType == type).ToList().Select(x => new ListItemIdDescription
            {
                Id = (int)x.Id,
                Description = x.Prefix,
                Selected = x.IsDefault
                
            }).ToList();
        }
        /// <summary>
        /// Returns every rule of the type, including inactive ones, without previews.
        /// </summary>
        public IList<Numbering> GetAllNumberRules(long organisationId, string type)
        {
            return _db.Numberings.Where(n => n.OrganisationId == organisationId && n.NumberingType == type).ToList();
        }
        /// <summary>
        /// Only active rules are returned. Filling Preview through GetNumber advances the matching
        /// counter of each rule in memory.
        /// </summary>
        public IList<Numbering> GetNumberRules(long organisationId, string type)
        {
            var list = _db.Numberings.Where(n => n.OrganisationId == organisationId && n.IsActive == true && n.NumberingType == type).ToList();
            list.ForEach(n => n.Preview = GetNumber(organisationId, n.Id, null, DateTime.UtcNow, type.Equals("Project"), type.Equals("Invoice"), false, false, type.Equals("Credit")));
            return list;
        }
        /// <summary>
        /// Uses the default or first rule of the type and returns the purchase order counter's
        /// number. The "{0}" format leaves the text as GetNumber built it.
        /// </summary>
        public string GetPONumber(long organisationId, string type)
        {
            Numbering numbering = GetDefaultRule(organisationId, type);

            return string.Format("{0}", GetNumber(organisationId, numbering.Id, null, DateTime.UtcNow, false, false, true, false, false));
        }
        /// <summary>
        /// Copies editable fields onto the stored rule, recomputes counters and moves the default
        /// flag. The changes live on the tracked dbEntity and are saved by the caller; the incoming
        /// object is what gets returned.
        /// </summary>
        public Numbering UpdateNumberRule(Numbering numberingRule)
        {
            var dbEntity = GetById(numberingRule.OrganisationId, numberingRule.Id);

            // The rule must already exist, because dbEntity is dereferenced below without a null
            // check.
            if (!string.IsNullOrEmpty(numberingRule.Prefix) 
                && numberingRule.Prefix.StartsWith("-")  && numberingRule.Prefix.EndsWith("-")
                && string.IsNullOrEmpty(numberingRule.PrefixFormat))
            {
                // A dashed prefix without an explicit format gets one derived from it. For
                // example, "- yy -" stores PrefixFormat "yy".
                numberingRule.PrefixFormat = numberingRule.Prefix.Replace("-", "").Trim();
            }

            // These are the highest numbers already used by stored projects, invoices and credits
            // under this rule. They keep a lowered StartFrom from restarting at numbers already
            // taken.
            var lastUsedProjectNbr = _unitOfWork.Projects.GetLastUsedProjectNumber(numberingRule.OrganisationId, dbEntity.Id);
            var lastUsedInvoiceNbr = _unitOfWork.Invoices.GetLastUsedInvoiceNumber(numberingRule.OrganisationId, dbEntity.Id);
            var lastUsedCreditNbr = _unitOfWork.Invoices.GetLastUsedCreditNumber(numberingRule.OrganisationId, dbEntity.Id);

            dbEntity.DefaultInvoiceNumberId = numberingRule.DefaultInvoiceNumberId;
            dbEntity.Prefix = numberingRule.Prefix;
            dbEntity.StartFrom = numberingRule.StartFrom;
            dbEntity.Format = numberingRule.Format;
            dbEntity.PrefixFormat = numberingRule.PrefixFormat ?? "";
            // Each counter becomes the larger of StartFrom and the last used number. For example,
            // StartFrom 1 with last used 42 gives 42, while StartFrom 100 gives 100.
            dbEntity.MaxNumber = numberingRule.StartFrom > lastUsedProjectNbr ? numberingRule.StartFrom : lastUsedProjectNbr;
            dbEntity.InvoiceMaxNumber = numberingRule.StartFrom > lastUsedInvoiceNbr ? numberingRule.StartFrom : lastUsedInvoiceNbr;
            // Purchase order, bill and communication counters compare against their own current
            // values instead, so lowering StartFrom never moves them back.
            dbEntity.POMaxNumber = numberingRule.StartFrom > dbEntity.POMaxNumber ? numberingRule.StartFrom : dbEntity.POMaxNumber;
            dbEntity.BillMaxNumber = numberingRule.StartFrom > dbEntity.BillMaxNumber? numberingRule.StartFrom : dbEntity.BillMaxNumber;
            dbEntity.CreditMaxNumber = numberingRule.StartFrom > lastUsedCreditNbr ? numberingRule.StartFrom : lastUsedCreditNbr;
            dbEntity.CommunicationMaxNumber = numberingRule.StartFrom > dbEntity.CommunicationMaxNumber ? numberingRule.StartFrom : dbEntity.CommunicationMaxNumber;


            var currentDefaultState = dbEntity.IsDefault;
            // An inactive rule can't stay default, so deactivating it also takes it down the path
            // that hands the default away.
            if (!numberingRule.IsActive)
            {
                numberingRule.IsDefault = false;
            }
            dbEntity.IsActive = numberingRule.IsActive;

            // When the rule loses its default flag, the first other active rule of the same type
            // by prefix becomes default. If no such rule exists, the type is left without a
            // default.
            if (!numberingRule.IsDefault && currentDefaultState)
            {
                dbEntity.IsDefault = false;
                var item = _db.Numberings
                    .Where(s => s.OrganisationId == numberingRule.OrganisationId && s.NumberingType.Equals(dbEntity.NumberingType) && s.IsActive && !s.Id.Equals(numberingRule.Id))
                    .OrderBy(t => t.Prefix).FirstOrDefault();

                if (item != null)
                {
                    item.IsDefault = true;
                }
            }
            else if (numberingRule.IsDefault && !currentDefaultState)
            {
                // Becoming default also reactivates the rule. The stored flag of this rule is
                // still false in the database, so the query below clears only the other defaults.
                dbEntity.IsDefault = true;
                dbEntity.IsActive = true;

                var existingRules = _db.Numberings.Where(n => n.OrganisationId == numberingRule.OrganisationId 
                                                        && n.NumberingType == numberingRule.NumberingType
                                                        && n.IsDefault == true).ToList();
                foreach (Numbering item in existingRules)
                {
                    item.IsDefault = false;
                }
            }

            return numberingRule;
        }
        /// <summary>
        /// When the deleted rule was default, the first other rule of the type by prefix, active or
        /// not, takes the flag. An unknown id does nothing, and nothing is saved here.
        /// </summary>
        public void DeleteNumberRule(long organisationId, long id)
        {
            var dbEntity = this.GetById(organisationId, id);

            if (dbEntity != null)
            {
                if (dbEntity.IsDefault)
                {
                    var activeItem = _db.Numberings
                    .Where(s => s.OrganisationId == organisationId && s.NumberingType.Equals(dbEntity.NumberingType) && !s.Id.Equals(id))
                    .OrderBy(t => t.Prefix).FirstOrDefault();

                    if (activeItem != null)
                    {
                        activeItem.IsDefault = true;
                    }

                }
                 _db.Numberings.Remove(dbEntity);
            }
        }
        /// <summary>
        /// Marks the rule active without touching its default flag or saving. An unknown id is
        /// ignored.
        /// </summary>
        public void SetAsActive(long organisationId, long id)
        {
            var dbEntity = this.GetById(organisationId, id);
            if (dbEntity != null)
            {
                dbEntity.IsActive = true;
            }
        }
        /// <summary>
        /// The rule must exist, since dbEntity is read without a null check. Unlike SetAsActive,
        /// this method saves at once.
        /// </summary>
        public void SetAsNotActive(long organisationId, long id)
        {
            var dbEntity = this.GetById(organisationId, id);
            if (dbEntity.IsDefault)
            {
                var activeItem = _db.Numberings
                .Where(s => s.OrganisationId == organisationId && s.NumberingType.Equals(dbEntity.NumberingType) && s.IsActive)
                .OrderBy(t => t.Prefix).FirstOrDefault();

                if (activeItem != null)
                {
                    activeItem.IsDefault = true;
                }

                dbEntity.IsDefault = false;
            }

            dbEntity.IsActive = false;
            _unitOfWork.SaveChanges();
        }
        /// <summary>
        /// True when no other active rule of this type exists in the organisation. Callers can use
        /// it to avoid deactivating the only active one.
        /// </summary>
        public bool IsLastActive(long organisationId, long id, string type)
        {
            var result = _db.Numberings.AsQueryable()
                    .Where(r => r.OrganisationId == organisationId && !r.Id.Equals(id) && r.NumberingType.Equals(type) && r.IsActive).FirstOrDefault();

            return result == null;
        }
        /// <summary>
        /// True when no other rule in the organisation has exactly this prefix under the given type
        /// or the complementary type. Excluding the rule's own id lets an edit keep its prefix.
        /// </summary>
        public bool IsUnique(long organisationId, long id, string prefix, string type, string complementaryType = "")
        {
            var result = _db.Numberings.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Prefix.Equals(prefix) && (r.NumberingType.Equals(type) || r.NumberingType.Equals(complementaryType))).FirstOrDefault();

            return result == null;
        }
        /// <summary>
        /// The default project rule prefixes the year to a four-digit counter. The number-only rule
        /// sets NoPrefix, so its dashed label is never printed. The template rule is a separate
        /// ProjectTemplate type.
        /// </summary>
        public IList<Numbering> getProjectNumberings(bool includeInternalProject = true)
        {
            var items = new List<Numbering>()
                {
                    new Numbering { NumberingType = "Project", Prefix = "- yyyy -", PrefixFormat = "yyyy", Format = "0000", StartFrom = 1, IsDefault = true, NoPrefix = false, IsActive = true },
                    new Numbering { NumberingType = "Project", Prefix = "- Number only -", PrefixFormat = "", Format = "00000000", StartFrom = 1, IsDefault = false, NoPrefix = true, IsActive = true },
                    new Numbering { NumberingType = "ProjectTemplate", Prefix = "TEMPLATE#", PrefixFormat = "", Format = "0000", StartFrom = 1, IsDefault = false, NoPrefix = false, IsActive = true }
                };
            if (includeInternalProject)
            {
                // The Internal project rule is seeded inactive and non-default. OnboardMigrations
                // passes false to leave it out.
                items.Add(new Numbering { NumberingType = "Project", Prefix = "Internal", PrefixFormat = "", Format = "00000000", StartFrom = 1, IsDefault = false, NoPrefix = true, IsActive = false });

            }

            return items;            
        }
        public IList<Numbering> getInternalProjectNumberings()
        {
            return new List<Numbering>()
                {
                    new Numbering { NumberingType = "Project", Prefix = "Internal", PrefixFormat = "", Format = "00000000", StartFrom = 1, IsDefault = false, NoPrefix = true, IsActive = false }
                };
        }
        /// <summary>
        /// The single invoice seed is the default. Its literal prefix still prints despite
        /// NoPrefix, so the first number is "INV00001".
        /// </summary>
        public IList<Numbering> getInvoiceNumberings()
        {
            return new List<Numbering>()
                {
                    new Numbering { NumberingType = "Invoice", Prefix = "INV", PrefixFormat = "", Format = "00000", StartFrom = 1, IsActive = true, IsDefault = true, NoPrefix = true }
                };
        }
        public IList<Numbering> getInternalInvoiceNumberings()
        {
            return new List<Numbering>()
                {
                    new Numbering { NumberingType = "Invoice", Prefix = "Internal", PrefixFormat = "", Format = "00000000", StartFrom = 1, NoPrefix = true, IsActive = false }
                };
        }
        /// <summary>
        /// The credit seed is default, and with StartFrom 1 its first number is "CRN00001".
        /// </summary>
        public IList<Numbering> getCreditNumberings()
        {
            return new List<Numbering>()
                {
                    new Numbering { NumberingType = "Credit", Prefix = "CRN", PrefixFormat = "", Format = "00000", StartFrom = 1, IsActive = true, IsDefault = true, NoPrefix = true }
                };
        }
        public IList<Numbering> getInternalCreditNumberings()
        {
            return new List<Numbering>()
                {
                    new Numbering { NumberingType = "Credit", Prefix = "Internal", PrefixFormat = "", Format = "00000000", StartFrom = 1, NoPrefix = true, IsActive = false }
                };
        }
        /// <summary>
        /// The single purchase order seed is the type's default, and its first number is
        /// "PO0000001".
        /// </summary>
        public IList<Numbering> getPurchaseOrderNumberings()
        {
            return new List<Numbering>()
                {
                    new Numbering { NumberingType = "PurchaseOrder", Prefix = "PO", PrefixFormat = "", Format = "0000000", StartFrom = 1, IsDefault = true, NoPrefix = true }
                };
        }
        /// <summary>
        /// Uses the default or first rule of the given type and draws from its communication
        /// counter.
        /// </summary>
        public string GetCommunicationNumber(long organisationId, string type)
        {
            Numbering numbering = GetDefaultRule(organisationId, type);

            return string.Format("{0}", GetNumber(organisationId, numbering.Id, null, DateTime.UtcNow, false, false, false, false, false, true));
        }
        /// <summary>
        /// Two communication rules are seeded, with the inbound prefix as the type's default.
        /// </summary>
        public IList<Numbering> getCommunicationNumbering()
        {
            return new List<Numbering>()
                {
                    new Numbering { NumberingType="Communication", Prefix="INB", PrefixFormat="", Format = "0000000", StartFrom = 1, IsDefault = true, NoPrefix = true },
                    new Numbering { NumberingType="Communication", Prefix="OUT", PrefixFormat="", Format = "0000000", StartFrom = 1, IsDefault = false, NoPrefix = true }
                };
        }
        /// <summary>
        /// GetDefaultRule falls back to any rule of the type, so a seed set is re-added only when
        /// the organisation has no rule of that type at all. A missing Project type brings back the
        /// whole project list, including the template and Internal rules.
        /// </summary>
        public void RestoreRequiredDefaultNumbering(long organisationId)
        {
            var items = new List<Numbering>();
            if (this.GetDefaultRule(organisationId, "Project") == null)
            {
                items.AddRange(this.getProjectNumberings());
            }
            if (this.GetDefaultRule(organisationId, "Invoice") == null)
            {
                items.AddRange(this.getInvoiceNumberings());
            }
            if (this.GetDefaultRule(organisationId, "Credit") == null)
            {
                items.AddRange(this.getCreditNumberings());
            }
            if (this.GetDefaultRule(organisationId, "PurchaseOrder") == null)
            {
                items.AddRange(this.getPurchaseOrderNumberings());
            }
            if (this.GetDefaultRule(organisationId, "Communication") == null)
            {
                items.AddRange(this.getCommunicationNumbering());
            }

            // Rules are created and saved in one batch, and only when at least one type was
            // missing.
            if (items.Any())
            {
                TraceLogger.LogTrace("RestoreRequiredDefaultNumbering - NumberingRepository.Restore  - step 1");
                items.ForEach(d => this.CreateNumberRule(organisationId, d));
                _unitOfWork.SaveChanges();
                TraceLogger.LogTrace("RestoreRequiredDefaultNumbering - NumberingRepository.Restore - step 2");
            }
        }
        /// <summary>
        /// Matches type and prefix exactly. Returns null when no rule matches.
        /// </summary>
        public Numbering GetRuleByTypeAndPrefix(long organisationId, string numberingType, string prefix)
        {
            return _db.Numberings.Where(n => n.OrganisationId == organisationId && n.NumberingType == numberingType && n.Prefix == prefix).FirstOrDefault();
        }
    }
}
