/*
 * Builds the Entity Framework context for practice data: it declares the entity sets, shapes the
 * model (cascade rules, decimal precision, template-hiding filters) and enforces
 * organisation-scoped access. Each entity materialized by a query goes through a read check
 * against the organisations the current user can reach, and each saved entity goes through a write
 * check before the base save logic and the callback handler run. That organisation list is loaded
 * by raw SQL and cached per context until a save clears it. Materialization also feeds a
 * working-set monitor that logs when process memory grows past multiples of 400 MiB. Public switch
 * methods relax these checks for the rest of the context's life.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SqlClient;
using EntityFramework.DynamicFilters;
using Unity;
using Bralario.Data.Abstract;
using PracticeConfig = Bralario.Data.Migrations.PracticeDbContext.PracticeConfig;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Identity.Concrete;

using Bralario.Models;

namespace Bralario.Data.Concrete
{
    using Office = Bralario.Models.Office;

    public partial class PracticeDbContext : BaseDbContext, IPracticeDbContext
    {
        /// <summary>
        /// Count of entities materialized by this context so far. CheckYodaMemoryUsage increments
        /// it once per entity and uses it to space memory readings 1000 entities apart and to log
        /// once at 25,000.
        /// </summary>
        private int entityCount;
        /// <summary>
        /// Process working set in bytes, taken when this context was constructed. Memory growth is
        /// measured against this baseline, so it also includes memory taken by anything else in the
        /// process since then.
        /// </summary>
        private long startingBytesUsed;
        /// <summary>
        /// UTC construction time. It is only written into the memory log message, so readers can
        /// see how long the context had been alive.
        /// </summary>
        private DateTime startTime;
        /// <summary>
        /// Step size for memory warnings: 400 × 1024 × 1024 = 419,430,400 bytes. The L suffixes
        /// keep the product in long arithmetic, and thresholdCounter multiplies it to get each
        /// later threshold.
        /// </summary>
        private const long LargeBytesUsed = 400L*1024L*1024L;
        /// <summary>
        /// Multiplier on LargeBytesUsed for the next warning. It starts at 1 and rises after each
        /// warning, so warnings fire at about 400, 800, 1200 MiB of growth and so on, and a context
        /// above one step does not log on every sample.
        /// </summary>
        private int thresholdCounter = 1;

        /// <summary>
        /// Unity builds the context through this parameterless constructor, which binds to the
        /// connection string named "DefaultConnection".
        /// </summary>
        [InjectionConstructor]
        public PracticeDbContext() : this("DefaultConnection")
        {
        }

        /// <summary>
        /// One extra organisation id that GetAccessableOrganisations adds to the user's list. The
        /// value -1 means none has been set.
        /// </summary>
        protected long _allowedAdditionalOrgs = -1;
        /// <summary>
        /// Cached organisation ids the current user can reach; null means not loaded yet.
        /// preSaveChanges and postSaveChanges reset it to null, so it is reloaded after each save.
        /// </summary>
        private List<long> _accessableOrganisations;
        /// <summary>
        /// When true, ValidateEntityOrganisationID skips both its read and write rules for this
        /// context.
        /// </summary>
        protected bool allowAllOrganisations;
        /// <summary>
        /// Set only by SkipYodaMemoryCheck. It suppresses both memory log messages, but entityCount
        /// still counts.
        /// </summary>
        protected bool _skipYodaMemoryCheck;
        /// <summary>
        /// Set by LegacyImportSwitchOffAccessRestrictions and never cleared in this class. While it
        /// is true, ForceAllowAllOrganisations cannot turn allowAllOrganisations back off.
        /// </summary>
        protected bool _legacyImportSwitchOffAccessRestrictions;

        /// <summary>
        /// Takes the memory baseline and start time first, then hooks ObjectMaterialized so that
        /// every entity EF builds from a query is access-checked and counted. Memory allocated
        /// before this point is excluded from the growth figure.
        /// </summary>
        public PracticeDbContext(string connectionStringName) : base(connectionStringName)
        {
            this.allowAllOrganisations = false;
            this.startTime = DateTime.UtcNow;
            this.startingBytesUsed = this.ReadProcessMemory();
            ((IObjectContextAdapter)this).ObjectContext.ObjectMaterialized += delegate(object sender, System.Data.Entity.Core.Objects.ObjectMaterializedEventArgs e)
            {
                // The static flag is tested here and again inside ValidateEntityOrganisationID.
                // When it is off, reads skip validation but still reach the memory counter below.
                if (VALIDATE_ENTITY_ACCESS)
                {
                    // An entity from an organisation the user cannot reach raises
                    // UnauthorizedAccessException inside materialization. That aborts the
                    // enumeration of the query that loaded it.
                    ValidateEntityOrganisationID(e.Entity, OperationType.ot_READ);
                }
                // Runs for every materialized entity, whether or not access validation is on, so
                // entityCount reflects all entities loaded through EF queries.
                this.CheckYodaMemoryUsage(e.Entity);
                
            };
            ((IObjectContextAdapter)this).ObjectContext.CommandTimeout = 300;
        }

        /// <summary>
        /// Returns the current process working set in bytes, read through a Process object that is
        /// disposed right after the single read.
        /// </summary>
        private long ReadProcessMemory()
        {
            long privateBytes = 0;
            using(var process = System.Diagnostics.Process.GetCurrentProcess())
            {
                privateBytes = process.WorkingSet64;
            }
            return privateBytes;
        }

        /// <summary>
        /// Samples memory once per 1000 materialized entities rather than on each one. Example: the
        /// baseline is 1 GiB and the working set is 1.5 GiB at entity 3000. Growth is 536,870,912
        /// bytes, which exceeds 419,430,400 × 1, so a warning logs and thresholdCounter becomes 2.
        /// The next warning then needs growth above 838,860,800 bytes.
        /// </summary>
        private void CheckYodaMemoryUsage(object entity)
        {
            entityCount++;
            if (!_skipYodaMemoryCheck && entityCount % 1000 == 0)
            {
                // Growth can be negative if the working set has shrunk below the baseline, and
                // then no warning fires.
                var currentBytesUsed = this.ReadProcessMemory() - this.startingBytesUsed;
                if (currentBytesUsed > LargeBytesUsed*thresholdCounter)
                {
                    var currentTime = DateTime.UtcNow;
                    // Converts bytes to GiB for the message. For example, 536,870,912 bytes prints
                    // as 0.5000 with the f4 format.
                    double gbUsed = (currentBytesUsed/1024d/1024d/1024d);
                    LogYodaMemory(entity,
                        $"Large amount of bytes used. Total additional bytes used by process since this DbContext started: {gbUsed:f4} GB. EntityCount: {entityCount} This DbContext started utc: {startTime}. UtcNow: {currentTime}");
                    // Only one step is advanced per sample. If growth jumps past several steps at
                    // once, each later sample logs again until the counter catches up. For
                    // example, 1300 MiB of growth logs at three consecutive samples: against 400,
                    // 800 and 1200 MiB.
                    thresholdCounter++;
                }
            }
            // Logs a single extra message when the count reaches exactly 25,000. entityCount only
            // increases, so this fires at most once per context.
            if (!_skipYodaMemoryCheck && entityCount == 25000)
            {
                LogYodaMemory(entity,$"Entity Count at {entityCount}");
            }
        }

        /// <summary>
        /// Builds one log line from the message, the entity's organisation, the user name and the
        /// current call stack. Any exception raised while gathering these is caught and logged, not
        /// passed into the materialization that triggered the check.
        /// </summary>
        private void LogYodaMemory(object entity, string message)
        {
            try
            {
                // Placeholder used when there is no current user or its name is empty.
                var username = "CurrentUserName is null or empty";
                if (this.CurrentUser != null && !string.IsNullOrEmpty(this.CurrentUser.UserName))
                {
                    username = this.CurrentUser.UserName;
                }
                long organisationId = 0;
                // The type test keeps GetOrganisationId from throwing for other entity types. An
                // organisation of 0 in the log means the entity was null, was not a
                // BasePracticeModel, or itself reported 0.
                if (entity != null && entity is BasePracticeModel)
                {
                    organisationId = this.GetOrganisationId(entity);
                }
                // Captures the stack at the point of logging, which includes the caller whose
                // query caused the materialization.
                System.Diagnostics.StackTrace t = new System.Diagnostics.StackTrace();
                TraceLogger.LogError($"YODA-MEMORY Message: {message}. OrganisationId: {organisationId}. Username: {username}. Stack trace: {t.ToString()}");
            }
            catch (Exception e)
            {
                // Only the failing exception's stack is written here, followed by the full
                // exception.
                TraceLogger.LogError("YODA-MEMORY Exception occurred. Stack trace: " + e.StackTrace);
                TraceLogger.LogException(e);
            }
        }

        /// <summary>
        /// Static, so one switch is shared by every context instance in the process. While it is
        /// false, ValidateEntityOrganisationID does nothing on either read or write.
        /// </summary>
        public static bool VALIDATE_ENTITY_ACCESS { get; set; }

        /// <summary>
        /// Selects which rules ValidateEntityOrganisationID applies. Both kinds check organisation
        /// membership, but only ot_WRITE also rejects organisation 0.
        /// </summary>
        protected enum OperationType
        {
            ot_READ,
            ot_WRITE
        }

        /// <summary>
        /// Filled by Unity property injection after construction, so it is unset while the
        /// constructor and any construction-time work run.
        /// </summary>
        [Dependency]
        public ICallbackHandler CallbackHandler { get; set; }

        /// <summary>
        /// Queries the database on every call for the given user. Nothing is cached, and the
        /// additional organisation from SetAllowedAdditionalOrganisation is not included.
        /// </summary>
        public List<long> GetAccessableOrganisations(string username)
        {
            return GetAccessibleOrgsByUsername(username);
        }

        /// <summary>
        /// Lazily loads and caches the current user's organisations. Example: the user reaches {5,
        /// 9} and _allowedAdditionalOrgs is 12, so the result is {5, 9, 12}. The cached list itself
        /// is changed, so 12 stays until the cache is cleared.
        /// </summary>
        public List<long> GetAccessableOrganisations()
        {
            if (_accessableOrganisations == null)
            {
                // An empty user name yields a new empty list that is not cached. It also lacks the
                // additional organisation, so a membership check with any real organisation id
                // fails.
                if (string.IsNullOrEmpty(this.CurrentUser.UserName))
                {
                    TraceLogger.LogTrace("EF Protection: CurrentUser was null");
                    return new List<long>();
                }
                _accessableOrganisations = GetAccessibleOrgsByUsername(this.CurrentUser.UserName);    
            }
            // The additional organisation is appended on each call, with a duplicate guard, so an
            // id set after the cache was loaded is still picked up.
            if(_allowedAdditionalOrgs != -1 && !_accessableOrganisations.Contains(_allowedAdditionalOrgs))
            {
                _accessableOrganisations.Add(_allowedAdditionalOrgs);
            }
            return _accessableOrganisations;
        }

        private List<long> GetAccessibleOrgsByUsername(string username)
        {
            return Database.SqlQuery<long>(@"
                        select DISTINCT
	                        o.Id as [OrganisationId]
                        from
	                        Subscriptions s
	                        INNER JOIN Organisations o ON s.Id = o.SubscriptionId
	                        INNER JOIN Contacts c on c.OrganisationId = o.Id
	                        INNER JOIN SecurityLevels l on c.SecurityLevelId = l.Id
                        WHERE
	                        c.UserName = @p0
	                        AND c.IsStaff = 1
	                        AND c.IsActive = 1
	                        AND o.IsActive = 1
                        union
                        select distinct ProjectContacts.OrganisationId from ProjectContacts 
		                        inner join projects on projects.id = ProjectContacts.ProjectId
	                            INNER JOIN Organisations o ON o.id  = projects.OrganisationId
		                        INNER join Subscriptions on Subscriptions.id = o.SubscriptionId
	                            INNER JOIN Contacts c on c.id = ProjectContacts.ContactId
                                            WHERE
	                    c.UserName = @p0  
	                    AND ProjectContacts.HasPortalAccess = 1
                        union
                        select distinct ProjectContacts.OrganisationId from ProjectContacts 
		                        inner join projects on projects.id = ProjectContacts.ProjectId
	                            INNER JOIN Organisations o ON o.id  = projects.OrganisationId
		                        INNER join Subscriptions on Subscriptions.id = o.SubscriptionId
	                            INNER JOIN Contacts c on c.id = ProjectContacts.PersonnelContactId
                                            WHERE
	                    c.UserName = @p0  
	                    AND ProjectContacts.HasPortalAccess = 1
                       ", new SqlParameter("@p0", username)
                        ).ToList<long>();
        }

        /// <summary>
        /// Drops the cached list before saving, so the write checks in preSaveEntity compare
        /// against membership freshly read from the database.
        /// </summary>
        protected override void preSaveChanges()
        {
            _accessableOrganisations = null;
            base.preSaveChanges();
        }

        protected override void postSaveChanges()
        {
            // It is cleared again after the save so later reads reload membership that the save
            // may have changed. The callback handler then runs with the current suppression and
            // async flags. Any flag that must affect the post-save work has to be set before
            // SaveChanges is called. A new database is seeded and saved while this context is
            // still being built, before the container has set the handler.
            _accessableOrganisations = null;
            // Base post-save processing runs before the callback handler.
            base.postSaveChanges();

            CallbackHandler?.PostSaveChanges(this.SuppressAPITasks, this.AsyncProjectFinancialCalculations, this.AsyncProjectFinancialCalculationsWithInvoicing, this.SuppressForecasting);

        }

        /// <summary>
        /// Public entry point that applies only the read rules, so an entity with organisation 0
        /// passes here.
        /// </summary>
        public void ValidateEntityOrganisationId(object entity)
        {
            this.ValidateEntityOrganisationID(entity, OperationType.ot_READ);            
        }

        /// <summary>
        /// Checks nothing if any exemption holds: the global flag is off, there is no named user,
        /// the user is "System" or the worker-role user, allow-all is set on this context,
        /// ContextIgnoreOrganisationScope says to ignore organisations, the SynergyEnvironment app
        /// setting is "sandbox", or the entity is a SentNotificationLog. Otherwise it applies a
        /// membership rule and, for writes, a rule against organisation 0.
        /// </summary>
        protected void ValidateEntityOrganisationID(object entity, OperationType operationType)
        {
            // Validate security and ensure user access entities in their org only
            if (VALIDATE_ENTITY_ACCESS
                && this.CurrentUser != null 
                && !string.IsNullOrEmpty(this.CurrentUser.UserName)
                && this.CurrentUser.UserName != "System"
                && this.CurrentUser.UserName != Jobs.JobCurrentUser.WORKER_ROLE_USER_NAME
                && !this.allowAllOrganisations 
                && !ContextIgnoreOrganisationScope.IgnoreOrganisation
                && ConfigurationManager.AppSettings["SynergyEnvironment"] != "sandbox"
                && !(entity is SentNotificationLog)
                )
            {
                // GetOrganisationId throws InvalidOperationException for anything that is not a
                // BasePracticeModel, so every entity type that reaches this point must derive from
                // it.
                long OrganisationID = this.GetOrganisationId(entity);
                // Ids 0 and -1 skip the membership test. Example: the user reaches {5, 9}. An
                // entity in organisation 7 fails, one in 5 passes, and one in 0 passes here but is
                // rejected below if it is being written.
                if (OrganisationID != 0 && OrganisationID != -1 && !GetAccessableOrganisations().Contains(OrganisationID))
                { //Organisation ID == 0 is used for things such as Notifications, which predefine their organisation

                    // Log which user, entity and organisation failed validation
                    try
                    {
                            // Records who tried to reach which entity type and organisation. Any
                            // failure while formatting or writing this line is ignored so it
                            // cannot hide the denial that follows.
                            TraceLogger.LogError(string.Format("Unauthorized access for {0} trying to access {1} OrganisationId {2}", CurrentUser.UserName, entity.GetType().Name, OrganisationID));
                    }
                    catch
                    {
                        //Swallow logging issues
                    }                             
                    

                    // The exception handed over here is built without a custom message. The log
                    // line above is the only place that names the user, type and organisation.
                    TraceLogger.LogErrorAndThrowException(new UnauthorizedAccessException());
                }

                // On writes, organisation 0 is rejected except for Organisation,
                // SubscriptionPaymentLine and SentNotificationLog entities. An id of -1 is not
                // rejected by this rule.
                if (operationType== OperationType.ot_WRITE && OrganisationID == 0 
                    && !(entity is Organisation) 
                    && !(entity is SubscriptionPaymentLine)
                    && !(entity is SentNotificationLog)
                    )
                {//Organisation ID == 0 is used for things such as Notifications, which predefine their organisation
                    TraceLogger.LogErrorAndThrowException(new UnauthorizedAccessException()); // If OrganisationID is 0 (and not overridden) DO NOT ALLOW Write/Save
                }
            }
        }



        /// <summary>
        /// Turns on allow-all only for an organisation user whose Slug equals the fixed slug. Any
        /// other user gets an UnauthorizedAccessException and the flag stays unchanged.
        /// ForceAllowAllOrganisations is the only other writer of the flag apart from the legacy
        /// switch.
        /// </summary>
        public void SetAllowAllOrganisations(OrganisationUser organisationUser)
        {

            if (organisationUser.Slug != "gartanor")
            {
                throw new UnauthorizedAccessException("Access denied as not part of the right organisation.");
            }

            allowAllOrganisations = true;
        }

        public bool GetAllowAllOrganisation()
        {
            return allowAllOrganisations;
        }
        
        /// <summary>
        /// Sets allow-all to the given value. Once legacy import has switched restrictions off,
        /// passing false still leaves the flag true.
        /// </summary>
        public void ForceAllowAllOrganisations(bool value)
        {
            this.allowAllOrganisations = value || this._legacyImportSwitchOffAccessRestrictions;
        }

        /// <summary>
        /// One-way switch: sets allow-all and the sticky legacy flag together, so later
        /// ForceAllowAllOrganisations(false) calls cannot re-enable checks.
        /// </summary>
        public void LegacyImportSwitchOffAccessRestrictions()
        {
            this.allowAllOrganisations = true;
            this._legacyImportSwitchOffAccessRestrictions = true;
        }

        /// <summary>
        /// Read-only view of the legacy flag, exposed as a property despite its verb-style name.
        /// </summary>
        public bool GetLegacyImportSwitchOffAccessRestrictions
        {
            get { return this._legacyImportSwitchOffAccessRestrictions; }
        }

        /// <summary>
        /// Using this function will greatly increase the speed of saving entities - so call it at the beginning of your function to (greatly) increase saving speed, Importing / Calendar Write calls etc...
        /// </summary>
        public void TurnOffAutoDetectChanges()
        {
            // With auto detection off, edits to tracked entities are only seen if their state is
            // set explicitly or ChangeTracker.DetectChanges is called before saving. No method
            // here turns it back on, so it stays off for the rest of the context's life.
            this.Configuration.AutoDetectChangesEnabled = false;
        }

        /// <summary>
        /// Stores a single id, and a second call replaces it. An id already appended to the cached
        /// list stays there until the next save clears the cache.
        /// </summary>
        public void SetAllowedAdditionalOrganisation(long organisationID)
        {
            _allowedAdditionalOrgs = organisationID;
        }

        /// <summary>
        /// One-way switch for this context. Entities are still counted, but neither memory message
        /// is logged.
        /// </summary>
        public void SkipYodaMemoryCheck()
        {
            _skipYodaMemoryCheck = true;
        }

        /// <summary>
        /// Per-entity order on save: the write check first, then the base processing, then the
        /// callback handler. If the check throws, neither the base logic nor the handler runs for
        /// that entity.
        /// </summary>
        protected override void preSaveEntity(object entity, EntityState state)
        {
            this.ValidateEntityOrganisationID(entity, OperationType.ot_WRITE);

            // Call the core process.
            base.preSaveEntity(entity, state);

            this.CallbackHandler.PreSaveEntity(this.SuppressAPITasks, entity, state);
        }

        /// <summary>
        /// Only BasePracticeModel entities carry an organisation id. Any other object, including
        /// null, ends in InvalidOperationException.
        /// </summary>
        protected long GetOrganisationId(object entity)
        {
            var basePracticeEntity = entity as BasePracticeModel;
            if (basePracticeEntity != null)
            {
                return basePracticeEntity.GetOrganisationID();
            }

            var exception = new InvalidOperationException("No organisation id found for entity.");
            TraceLogger.LogErrorAndThrowException(exception);
            // This throw makes sure the exception reaches the caller whether or not the logger
            // call above rethrows it.
            throw exception;
        }


        /// <summary>
        /// Returns false unconditionally and touches no schema.
        /// </summary>
        public bool CheckInitialSchema()
        {
            return false;
        }

        /// <summary>
        /// Configures conventions, table names, global filters, relationships and decimal
        /// precision. EF runs this when it builds the model, before the first query on the context
        /// type.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // Without these conventions, deleting a principal no longer removes its dependents by
            // default. Dependent rows must be removed first, or SQL Server rejects the delete
            // through the foreign key.
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();
            modelBuilder.Conventions.Remove<ManyToManyCascadeDeleteConvention>();
            // Replaces EF6's default decimal(18,2) with (18,4) for every decimal property.
            // Explicit HasPrecision calls below override it, e.g. latitude and longitude (9,6),
            // ExchangeRate (18,6) and CreditRemaining (18,2).
            modelBuilder.Conventions.Remove<DecimalPropertyConvention>();
            modelBuilder.Conventions.Add(new DecimalPropertyConvention(18, 4));

            #region Name Table to match class name
            // Pins the table names of these two entities to exactly the given strings, regardless
            // of any table-naming convention.
            modelBuilder.Entity<Leave>().ToTable("Leave");
            modelBuilder.Entity<SynergyConfiguration>().ToTable("SynergyConfiguration");
            #endregion

            #region Setup Master (template) record filters for entity types that use it.
            // DynamicFilters global filters: every query on these types excludes rows with
            // IsTemplate set, unless the filter is disabled by name through DisableGlobalFilter.
            // The names used there must match these strings exactly.
            modelBuilder.Filter("HideTemplateProjects", (Project project) => project.IsTemplate == false);
            modelBuilder.Filter("HideTemplatePhases", (Phase phase) => phase.IsTemplate == false);
            modelBuilder.Filter("HideTemplateStages", (Stage stage) => stage.IsTemplate == false);
            modelBuilder.Filter("HideTemplateTasks", (Task task) => task.IsTemplate == false);
            modelBuilder.Filter("HideTemplateTaskRateStaffs", (TaskRateStaff taskRateStaff) => taskRateStaff.IsTemplate == false);
            // This filter goes through the Stage navigation, so a forecast is hidden when its
            // stage is a template.
            modelBuilder.Filter("HideTemplateStageForecasts", (Forecast forecast) => forecast.Stage.IsTemplate == false);
            #endregion

            #region Disable Cascade Deletion for ProjectContact - Otherwise: Unable to determine the principal end of an association between the types 'Bralario.Models.Contact' and 'Bralario.Models.ProjectContact'. The principal end of this association must be explicitly configured using either the relationship fluent API or data annotations.
            
            // Contact is required and its foreign key is ContactId. Without cascade, a contact
            // that still has project contacts cannot be deleted until they are removed.
            modelBuilder.Entity<ProjectContact>()
                    .HasRequired(m => m.Contact)
                    .WithMany(t => t.ProjectContacts)
                    .HasForeignKey(m => m.ContactId)
                    .WillCascadeOnDelete(false);

            // PersonnelContact is optional, so PersonnelContactId may be null. It also has no
            // cascade, so the personnel contact's deletion is blocked while links remain.
            modelBuilder.Entity<ProjectContact>()
                    .HasOptional(m => m.PersonnelContact)
                    .WithMany(t => t.ProjectContactsPersonnel)
                    .HasForeignKey(m => m.PersonnelContactId)
                    .WillCascadeOnDelete(false);
            #endregion

            // A contact's address link is keyed by its contact and address.
            modelBuilder.Entity<ContactAddress>().HasKey(x => new { x.ContactId, x.AddressId });

            #region Default decimalt types for Addressing Geographic Information system Standards 
            // https://epsg.io/4326
            modelBuilder.Entity<Address>().Property(x => x.Latitude).HasPrecision(9, 6);
            // Like Latitude above, (9,6) keeps three integer digits and six decimals. That covers
            // ±180 degrees at about 0.1 m resolution.
            modelBuilder.Entity<Address>().Property(x => x.Longitude).HasPrecision(9, 6);
            #endregion

            #region Default decimal types 
            // These (18,4) settings restate the convention set above, but because they are
            // explicit they stay fixed even if that convention changes. A (18,4) column holds up
            // to 14 integer digits, e.g. 99,999,999,999,999.9999.
            modelBuilder.Entity<Transaction>().Property(x => x.CostIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.Cost).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.OverheadCost).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.ActualCost).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.StandardCost).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.CostTotal).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.ActualCostTotal).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.StandardCostTotal).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.Charge).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.TargetCharge).HasPrecision(18, 4); 
            modelBuilder.Entity<Transaction>().Property(x => x.Markup).HasPrecision(18, 4);
            
            modelBuilder.Entity<Transaction>().Property(x => x.ChargeTotal).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.TargetCharge).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.TotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.RateValue).HasPrecision(18, 4);

            modelBuilder.Entity<Transaction>().Property(x => x.Value).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.ValueTotal).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.WipValue).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.WipValueTotal).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.CostIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.TargetProfit).HasPrecision(18, 4);

            modelBuilder.Entity<Transaction>().Property(x => x.InvoiceCharge).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.InvoiceRateValue).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.InvoiceValue).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.InvoiceValueTotal).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.InvoiceOriginalValue).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.InvoiceOriginalValueTotal).HasPrecision(18, 4);

            modelBuilder.Entity<Transaction>().Property(x => x.InvoiceMarkup).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.InvoiceTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.OriginalInvoiceCharge).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.BillTotal).HasPrecision(18, 4);

            modelBuilder.Entity<Transaction>().Property(x => x.DraftInvoiceCharge).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.DraftInvoiceRateValue).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.DraftInvoiceValue).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.DraftInvoiceValueTotal).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.DraftInvoiceOriginalValue).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.DraftInvoiceOriginalValueTotal).HasPrecision(18, 4);
            
            modelBuilder.Entity<Transaction>().Property(x => x.DraftInvoiceMarkup).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.DraftInvoiceMarkupTotal).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.DraftInvoiceUnits).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.DraftInvoiceTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.DraftRevenueTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.RevenueMarkupExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.RevenueExTax).HasPrecision(18, 4);

            modelBuilder.Entity<Transaction>().Property(x => x.RevenueTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.NetInvoiceExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Transaction>().Property(x => x.NetInvoiceTotalExTax).HasPrecision(18, 4);

            // Stage amounts and percentages share the same scale, so a percentage is stored with
            // four decimals, e.g. 12.3456.
            modelBuilder.Entity<Stage>().Property(x => x.ContractAmount).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.Fee).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.AgreedFee).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.CapValue).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.Charge).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.Total).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.RevenueForecast).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.InvoiceTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.InvoiceTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.InvoiceWriteOffExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.InvoiceWriteOffIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.CreditTotalExTax).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.CreditTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.LastInvoiceExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.Budget).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.BudgetUsed).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.PercentBudgetUsed).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.BudgetRemaining).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.PercentBudgetRemaining).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.Residual).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionValue).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionOriginalValue).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionNonCommittedValue).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionWipValue).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.TransactionInvoicedValue).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionWipAndInvoicedValue).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionWrittenOffValue).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionInvoiceMarkupValue).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionBudgetCost).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionBudgetNonCommittedCost).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.TransactionBudgetWipCost).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionBudgetInvoiceCost).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionBudgetWrittenOffCost).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionActualCost).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionActualNonCommittedCost).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionActualWipCost).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.TransactionActualInvoiceCost).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TransactionActualWrittenOffCost).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitBudget).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitBudgetNonCommitted).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitBudgetEstimated).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitBudgetInvoiced).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.ProfitPercentBudget).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitPercentBudgetNonCommitted).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitPercentBudgetEstimated).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitPercentBudgetInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.MarkupPercentBudget).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.MarkupPercentBudgetNonCommitted).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.MarkupPercentBudgetEstimated).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.MarkupPercentBudgetInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitActual).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitActualNonCommitted).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitActualEstimated).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitActualInvoiced).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.ProfitPercentActual).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitPercentActualNonCommitted).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitPercentActualInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitPercentActualInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.MarkupPercentActual).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.MarkupPercentActualNonCommitted).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.MarkupPercentActualEstimated).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.MarkupPercentActualInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.InvoiceWriteUpExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.InvoiceWriteUpIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.TargetChargeTotal).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.BudgetVariance).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.BudgetPercentComplete).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.NetResidual).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.CapUsedPercent).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.InvoiceWip).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ChargeInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ChargeWIP).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.BudgetAtCost).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.WrittenOffCost).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.TotalCost).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.ProfitBudgetWIP).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.CapAvailablePercent).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.CreditReturningFeeTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.CreditReturningFeeTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.RevenueTotalExTax).HasPrecision(18, 4);

            modelBuilder.Entity<Stage>().Property(x => x.RevenueTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.AdjustedAmountExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.AdjustedAmountIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.InvoiceAndWip).HasPrecision(18, 4);
            modelBuilder.Entity<Stage>().Property(x => x.RevenueAndWip).HasPrecision(18, 4);

            // Project totals use the same (18,4) scale as the stage fields above.
            modelBuilder.Entity<Project>().Property(x => x.InvoiceTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.InvoiceTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.InvoiceWriteOffExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.InvoiceWriteOffIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.CreditTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.CreditTotalIncTax).HasPrecision(18, 4);

            modelBuilder.Entity<Project>().Property(x => x.PaymentTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.OwingTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.LastInvoiceExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.Fee).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.AgreedFee).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.Budget).HasPrecision(18, 4);

            modelBuilder.Entity<Project>().Property(x => x.BudgetUsed).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.PercentBudgetUsed).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.BudgetRemaining).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.PercentBudgetRemaining).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.Residual).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionValue).HasPrecision(18, 4);

            modelBuilder.Entity<Project>().Property(x => x.TransactionOriginalValue).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionNonCommittedValue).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionWipValue).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionInvoicedValue).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionWipAndInvoicedValue).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionWrittenOffValue).HasPrecision(18, 4);

            modelBuilder.Entity<Project>().Property(x => x.TransactionInvoiceMarkupValue).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionBudgetCost).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionBudgetNonCommittedCost).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionBudgetWipCost).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionBudgetInvoiceCost).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionActualCost).HasPrecision(18, 4);

            modelBuilder.Entity<Project>().Property(x => x.TransactionActualNonCommittedCost).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionActualWipCost).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.TransactionActualInvoiceCost).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitBudget).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitBudgetNonCommitted).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitBudgetEstimated).HasPrecision(18, 4);

            modelBuilder.Entity<Project>().Property(x => x.ProfitBudgetInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitPercentBudget).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitPercentBudgetNonCommitted).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitPercentBudgetEstimated).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitPercentBudgetInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.MarkupPercentBudget).HasPrecision(18, 4);

            modelBuilder.Entity<Project>().Property(x => x.MarkupPercentBudgetNonCommitted).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.MarkupPercentBudgetEstimated).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.MarkupPercentBudgetInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitActual).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitActualNonCommitted).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitActualEstimated).HasPrecision(18, 4);

            modelBuilder.Entity<Project>().Property(x => x.ProfitActualInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitPercentActual).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitPercentActualNonCommitted).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitPercentActualEstimated).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.ProfitPercentActualInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.MarkupPercentActual).HasPrecision(18, 4);

            modelBuilder.Entity<Project>().Property(x => x.MarkupPercentActualNonCommitted).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.MarkupPercentActualEstimated).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.MarkupPercentActualInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.CreditReturningFeeTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.CreditReturningFeeTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.RevenueTotalExTax).HasPrecision(18, 4);

            modelBuilder.Entity<Project>().Property(x => x.RevenueTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.AdjustedAmountExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.AdjustedAmountIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.InvoiceAndWip).HasPrecision(18, 4);
            modelBuilder.Entity<Project>().Property(x => x.RevenueAndWip).HasPrecision(18, 4);
            // Exchange rates keep six decimals, e.g. 1.234567, two more than the money fields.
            modelBuilder.Entity<Project>().Property(x => x.ExchangeRate).HasPrecision(18, 6);

            // Contact invoice totals, also at (18,4).
            modelBuilder.Entity<Contact>().Property(x => x.InvoiceTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Contact>().Property(x => x.InvoiceTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Contact>().Property(x => x.InvoiceTotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<Contact>().Property(x => x.InvoicePaymentsIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Contact>().Property(x => x.InvoiceOwingIncTax).HasPrecision(18, 4);

            // Payment amounts in the payment's currency and in the source currency, both at
            // (18,4).
            modelBuilder.Entity<InvoicePayment>().Property(x => x.AmountIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoicePayment>().Property(x => x.SourceAmountIncTax).HasPrecision(18, 4);

            // Invoice totals at (18,4). ExchangeRate below is the exception at (18,6).
            modelBuilder.Entity<Invoice>().Property(x => x.AmountExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.AmountIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.AmountTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.AmountAdjustment).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.CreditsExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.CreditsIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.CreditsTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.WriteOffExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.WriteOffIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.WriteOffTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.TotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.TotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.TotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.PaymentsIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.OwingIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.ExchangeRate).HasPrecision(18, 6);
            modelBuilder.Entity<Invoice>().Property(x => x.CreditsTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.InvoiceTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.InvoiceTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.InvoiceTotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.CreditReturningFeeTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.CreditReturningFeeTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.CreditReturningFeeTotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.NetInvoiceTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.NetInvoiceTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.NetInvoiceTotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.CreditTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.CreditTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.CreditTotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.RevenueTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.RevenueTotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.RevenueTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.InvoiceWriteOffExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.InvoiceWriteOffIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.InvoiceWriteOffTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.AdjustedAmountExTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.AdjustedAmountTax).HasPrecision(18, 4);
            modelBuilder.Entity<Invoice>().Property(x => x.AdjustedAmountIncTax).HasPrecision(18, 4);

            // Per-stage invoice lines, covering amounts and percentages at (18,4).
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AgreedFee).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.Percent).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.Cap).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.Budget).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.PreviouslyInvoiced).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.InvoicedThisMonth).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.Residual).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.ForecastThisMonth).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.InvoicedPercent).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AdjustmentPercent).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AdjustmentAmount).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AmountExTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AmountIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AmountTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AmountAdjustment).HasPrecision(18, 4);

            modelBuilder.Entity<InvoiceStage>().Property(x => x.AmountInvoicedPercent).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AmountTransactionBalance).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.CreditsExTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.CreditsIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.CreditsTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.TotalExTax).HasPrecision(18, 4);

            modelBuilder.Entity<InvoiceStage>().Property(x => x.TotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.TotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AgreedFee).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.InvoiceTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.InvoiceTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.InvoiceTotalTax).HasPrecision(18, 4);

            modelBuilder.Entity<InvoiceStage>().Property(x => x.CreditReturningFeeTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.CreditReturningFeeTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.CreditReturningFeeTotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.NetInvoiceTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.NetInvoiceTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.NetInvoiceTotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.CreditTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.CreditTotalIncTax).HasPrecision(18, 4);

            modelBuilder.Entity<InvoiceStage>().Property(x => x.CreditTotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.RevenueTotalExTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.RevenueTotalTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.RevenueTotalIncTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.InvoiceWriteOffExTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.InvoiceWriteOffIncTax).HasPrecision(18, 4);

            modelBuilder.Entity<InvoiceStage>().Property(x => x.InvoiceWriteOffTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AdjustedAmountExTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AdjustedAmountTax).HasPrecision(18, 4);
            modelBuilder.Entity<InvoiceStage>().Property(x => x.AdjustedAmountIncTax).HasPrecision(18, 4);

            // Overtime rate and cost factors, e.g. 1.5000, along with practice monthly cost and
            // rate variation amounts.
            modelBuilder.Entity<Overtime>().Property(x => x.RateFactor).HasPrecision(18, 4);
            modelBuilder.Entity<Overtime>().Property(x => x.CostFactor).HasPrecision(18, 4);
            modelBuilder.Entity<PracticeMonthlyCost>().Property(x => x.Cost).HasPrecision(18, 4);
            modelBuilder.Entity<RateVariation>().Property(x => x.Value).HasPrecision(18, 4);
            modelBuilder.Entity<RateVariation>().Property(x => x.Markup).HasPrecision(18, 4);
            modelBuilder.Entity<RateVariation>().Property(x => x.Cost).HasPrecision(18, 4);
            modelBuilder.Entity<RateVariation>().Property(x => x.OverheadCost).HasPrecision(18, 4);
            modelBuilder.Entity<RateVariation>().Property(x => x.Cost).HasPrecision(18, 4);

            // Staff cost figures at (18,4), including the hourly cost and the rate fields.
            modelBuilder.Entity<StaffCost>().Property(x => x.AnnualPackage).HasPrecision(18, 4);
            modelBuilder.Entity<StaffCost>().Property(x => x.AnnualBase).HasPrecision(18, 4);
            modelBuilder.Entity<StaffCost>().Property(x => x.CostPerHour).HasPrecision(18, 4);
            modelBuilder.Entity<StaffCost>().Property(x => x.AnnualExtras).HasPrecision(18, 4);
            modelBuilder.Entity<StaffCost>().Property(x => x.SuperRate).HasPrecision(18, 4);
            modelBuilder.Entity<StaffCost>().Property(x => x.SuperTotal).HasPrecision(18, 4);
            modelBuilder.Entity<StaffCost>().Property(x => x.Cost).HasPrecision(18, 4);
            modelBuilder.Entity<StaffCost>().Property(x => x.SetCost).HasPrecision(18, 4);
            modelBuilder.Entity<StaffCost>().Property(x => x.OverheadAdjustment).HasPrecision(18, 4);

            // Tax rule lines: the rate, the band limits Min and Max, and the value.
            modelBuilder.Entity<TaxLine>().Property(x => x.Rate).HasPrecision(18, 4);
            modelBuilder.Entity<TaxLine>().Property(x => x.Min).HasPrecision(18, 4);
            modelBuilder.Entity<TaxLine>().Property(x => x.Max).HasPrecision(18, 4);
            modelBuilder.Entity<TaxLine>().Property(x => x.Value).HasPrecision(18, 4);

            modelBuilder.Entity<CustomFieldValue>().Property(x => x.NumericValue).HasPrecision(18, 4);
            // CreditRemaining is stored with two decimals, unlike the four used for most money
            // fields here.
            modelBuilder.Entity<Subscription>().Property(x => x.CreditRemaining).HasPrecision(18, 2);
            modelBuilder.Entity<SubscriptionPayment>().Property(x => x.PaidDailyAmount).HasPrecision(18, 4);
            modelBuilder.Entity<SubscriptionPayment>().Property(x => x.RequiredDailyAmount).HasPrecision(18, 4);

            #endregion
            // Forecast amounts at (18,4), set outside the region above.
            modelBuilder.Entity<Forecast>().Property(x => x.Amount).HasPrecision(18, 4);
        }

        /// <summary>
        /// Runs raw SQL and copies each row into a new T by reflection, outside EF change tracking.
        /// Rows are read by SqlDataAdapter, so no ObjectMaterialized event fires: neither the
        /// organisation read check nor the memory counter runs for these objects. It uses the
        /// context's own connection and joins its current transaction if there is one.
        /// </summary>
        public List<T> QueryToEntityWithoutTracking<T>(string sql, Dictionary<string, object> parameters)
            where T : new()
        {
            var list = new List<T>();

            using (var command = new System.Data.SqlClient.SqlCommand(sql))
            {
                // Parameters may be null. Otherwise each key becomes a SqlParameter name and must
                // match a name used in the SQL, e.g. "@id".
                if (parameters != null)
                {
                    parameters.ToList().ForEach(delegate(KeyValuePair<string, object> parameter)
                    {
                        command.Parameters.Add(new SqlParameter(parameter.Key, parameter.Value));
                    });
                }
                
                command.CommandType = CommandType.Text;
                // Reuses the context's connection, cast to SqlConnection. SqlDataAdapter.Fill
                // opens a closed connection for the call and closes it again afterwards.
                command.Connection = (SqlConnection)this.Database.Connection;
                // SqlClient refuses to run a command on a connection with a pending local
                // transaction unless the command is attached to that transaction.
                if (this.Database.CurrentTransaction != null)
                {
                    command.Transaction = this.Database.CurrentTransaction.UnderlyingTransaction as System.Data.SqlClient.SqlTransaction;
                }
                try
                {
                    var dataSet = new DataSet();
                    var adapter = new SqlDataAdapter(command);
                    // Loads every row into memory at once, in a table named DATA.
                    adapter.Fill(dataSet, "DATA");
                    if (dataSet.Tables.Count > 0)
                    {
                        // The property-to-column map is built once per call from a template
                        // instance, not once per row.
                        var propertyList = new List<Tuple<string, string, System.Reflection.PropertyInfo>>();

                        var entity = new T();

                        var checkOrganisationId = false;

                        foreach (var property in entity.GetType().GetProperties())
                        {
                            if (property.Name == "OrganisationId")
                            {
                                checkOrganisationId = true;
                            }
                            
                            // Only properties whose name matches a result column are mapped.
                            // Columns with no matching property are ignored.
                            if (dataSet.Tables[0].Columns.Contains(property.Name))
                            {
                                var t = property.PropertyType.Name;
                                // Nullable<DateTime> has the type name "Nullable`1", so it is
                                // relabelled by its full name. Other nullable types keep
                                // "Nullable`1" and match no case in the switch below.
                                if (t == "Nullable`1" && property.PropertyType.FullName.Contains("System.DateTime"))
                                {
                                    t = "DateTime?";
                                }
                                propertyList.Add(new Tuple<string, string, System.Reflection.PropertyInfo>(property.Name, t, property));
                            }
                        }

                        foreach (DataRow row in dataSet.Tables[0].Rows)
                        {
                            var newEntity = new T();
                        
                            propertyList.ForEach(delegate(Tuple<string, string, System.Reflection.PropertyInfo> t)
                                {
                                    // Only Int64, Decimal, String, DateTime and DateTime?
                                    // properties are assigned. Others, such as int, bool or Guid,
                                    // keep the value new T() gave them. Example: properties Id
                                    // (long), Name (string) and Count (int) all matching columns
                                    // leave Count at 0.
                                    switch (t.Item2)
                                    {
                                        case "Int64":
                                            t.Item3.SetValue(newEntity, row.LongValue(t.Item1));
                                            break;
                                        case "Decimal":
                                            t.Item3.SetValue(newEntity, row.DecimalValue(t.Item1));
                                            break;
                                        case "String":
                                            t.Item3.SetValue(newEntity, row.StringValue(t.Item1));
                                            break;
                                        case "DateTime":
                                            t.Item3.SetValue(newEntity, row.DateValue(t.Item1));
                                            break;
                                        case "DateTime?":
                                            // Nullable and plain dates both go through DateValue.
                                            t.Item3.SetValue(newEntity, row.DateValue(t.Item1));
                                            break;
                                    }
                                }
                            );
                            // Rows are added in result-set order.
                            list.Add(newEntity);
                        }

                    }
                }
                catch (Exception e)
                {
                    // Any failure is logged and then rethrown, so the caller never receives a
                    // partial or empty list in place of an error.
                    TraceLogger.LogException(e);
                    throw;
                }
            }
            // Empty when the query returns no table or no rows.
            return list;

        }

        /// <summary>
        /// DbContext fills these public IDbSet properties at construction, and each one includes
        /// its entity type in the model. Queries through them are subject to the global filters and
        /// the materialization checks above.
        /// </summary>
        public  IDbSet<Subscription> Subscriptions { get; set; }
        public IDbSet<SubscriptionAddon> SubscriptionAddons { get; set; }
        public IDbSet<SubscriptionAddonType> SubscriptionAddonTypes { get; set; }
        public  IDbSet<Organisation> Organisations { get; set; }
        public  IDbSet<BillingCurrency> BillingCurrencies { get; set; }
        public  IDbSet<Industry> Industries{ get; set; }
        public  IDbSet<PaymentCardAudit> PaymentCardAudits { get; set; }
        public  IDbSet<ProfileToken> ProfileTokens { get; set; }
        public  IDbSet<Numbering> Numberings { get; set; }
        public  IDbSet<FinancialControl> FinancialControls { get; set; }
        public  IDbSet<Contact> Contacts { get; set; }
        public  IDbSet<ContactRelation> ContactRelations { get; set; }
        public  IDbSet<ContactStatus> ContactStatus { get; set; }
        public  IDbSet<StaffRate> StaffRates { get; set; }
        public  IDbSet<StaffOvertime> StaffOvertimes { get; set; }
        public  IDbSet<StaffCost> StaffCosts { get; set; }
        public  IDbSet<ContactCalendar> ContactCalendars { get; set; }
        public  IDbSet<SecurityLevel> SecurityLevels { get; set; }
        public  IDbSet<Role> Roles { get; set; }
        public IDbSet<ExpenseType> ExpenseTypes { get; set; }
        public  IDbSet<ContactRole> ContactRoles { get; set; }
        public  IDbSet<Project> Projects { get; set; }
        public  IDbSet<ProjectContact> ProjectContacts { get; set; }
        public  IDbSet<Phase> Phases { get; set; }
        public  IDbSet<Stage> Stages { get; set; }
        public  IDbSet<Task> Tasks { get; set; }
        public  IDbSet<StageEstimatedProgress> StageEstimatedProgresses { get; set; }
        public  IDbSet<TaskEstimatedProgress> TaskEstimatedProgresses { get; set; }
        public  IDbSet<TaskResourceEstimatedProgress> TaskResourceEstimatedProgresses { get; set; }
        public  IDbSet<Milestone> Milestones { get; set; }
        public  IDbSet<TaskRateStaff> TaskRateStaff { get; set; }
        public  IDbSet<Rate> Rates { get; set; }
        public  IDbSet<RateVariation> RateVariations { get; set; }
        public  IDbSet<RateGroup> RateGroups { get; set; }
        public  IDbSet<Salutation> Salutations { get; set; }
        public  IDbSet<Transaction> Transactions { get; set; }
        public  IDbSet<TransactionNote> TransactionNotes{ get; set; }
        public  IDbSet<Invoice> Invoices { get; set; }
        public  IDbSet<InvoiceStage> InvoiceStages { get; set; }
        public  IDbSet<InvoiceContact> InvoiceContacts { get; set; }
        public  IDbSet<InvoicePayment> InvoicePayments { get; set; }
        public  IDbSet<InvoiceTerm> InvoiceTerms { get; set; }
        public  IDbSet<InvoiceSharing> InvoiceSharings { get; set; }
        public  IDbSet<ProjectStatus> ProjectStatus { get; set; }
        public  IDbSet<ProjectStatusChange> ProjectStatusChange { get; set; }
        public  IDbSet<StageStatusChange> StageStatusChange { get; set; }
        public  IDbSet<CostCentre> CostCentres { get; set; }
        public  IDbSet<Discipline> Disciplines { get; set; }
        public  IDbSet<Note> Notes { get; set; }
        public  IDbSet<NoteComment> NoteComments { get; set; }
        public  IDbSet<NoteLike> NoteLikes { get; set; }
        public  IDbSet<NoteDocument> NoteDocuments { get; set; }
        public  IDbSet<Reminder> Reminders { get; set; }
        public  IDbSet<NoteLink> NoteLinks { get; set; }
        public  IDbSet<NoteNotification> NoteNotifications { get; set; }
        public  IDbSet<ToDo> ToDos { get; set; }
        public  IDbSet<ToDoReply> ToDoReplies { get; set; }
        public  IDbSet<ToDoLink> ToDoLinks{ get; set; }
        public  IDbSet<ToDoNotification> ToDoNotifications { get; set; }
        public  IDbSet<PracticeMonthlyCost> PracticeMonthlyCosts { get; set; }
        public  IDbSet<Bill> Bills { get; set; }
        public  IDbSet<BillItem> BillItems { get; set; }
        public  IDbSet<PurchaseOrder> PurchaseOrders { get; set; }
        public  IDbSet<PurchaseOrderItem> PurchaseOrderItems { get; set; }
        public  IDbSet<Currency> Currency { get; set; }
        public  IDbSet<CommunicationCategory> CommunicationCategories { get; set; }
        public  IDbSet<PriceLine> PriceLines { get; set; }
        public  IDbSet<ProjectType> ProjectTypes { get; set; }
        public  IDbSet<PurchaseHistory> PurchaseHistory { get; set; }
        public  IDbSet<Tag> Tags { get; set; }
        public  IDbSet<Overtime> Overtimes { get; set; }
        public  IDbSet<TimesheetTask> TimesheetTasks { get; set; }
        public  IDbSet<Address> Addresses { get; set; }
        public  IDbSet<ContactAddress> ContactAddresses { get; set; }
        public  IDbSet<Communication> Communications { get; set; }
        public  IDbSet<CommunicationDocument> CommunicationDocuments { get; set; }
        public  IDbSet<CommunicationRecipient> CommunicationRecipients { get; set; }
        public  IDbSet<CommunicationConversation> CommunicationConversations { get; set; }
        public  IDbSet<WorkbreakdownTemplate> WorkbreakdownTemplates { get; set; }
        public  IDbSet<WorkbreakdownStageTemplate> WorkbreakdownStageTemplates { get; set; }
        public  IDbSet<WorkbreakdownTaskTemplate> WorkbreakdownTaskTemplates { get; set; }
        public  IDbSet<WorkbreakdownPhaseTemplate> WorkbreakdownPhaseTemplates { get; set; }
        public  IDbSet<WorkbreakdownMilestoneTemplate> WorkbreakdownMilestoneTemplates { get; set; }
        public  IDbSet<TaxRule> TaxRules { get; set; }
        public  IDbSet<TaxLine> TaxLines { get; set; }
        public  IDbSet<SubscriptionPayment> SubscriptionPayments { get; set; }
        public  IDbSet<SubscriptionPaymentLine> SubscriptionPaymentLines { get; set; }
        public  IDbSet<Document> Documents { get; set; }
        public  IDbSet<DocumentVersion> DocumentVersions { get; set; }
        public  IDbSet<DocumentEmailAddress> DocumentEmailAddresses { get; set; }
        public  IDbSet<DocumentExternalLink> DocumentExternalLinks { get; set; }
        public  IDbSet<DocumentFileType> DocumentFileTypes { get; set; }
        public  IDbSet<DocumentPrefix> DocumentPrefixes { get; set; }
        public  IDbSet<DocumentScale> DocumentScales { get; set; }
        public  IDbSet<DocumentSize> DocumentSizes { get; set; }
        public  IDbSet<DocumentType> DocumentTypes { get; set; }
        public  IDbSet<DocumentShare> DocumentShares { get; set; }
        public  IDbSet<DocumentDownload> DocumentDownloads { get; set; }
        public  IDbSet<ShareSet> ShareSets { get; set; }
        public  IDbSet<ShareSetDocument> ShareSetDocuments { get; set; }
        public  IDbSet<ShareSetProjectContact> ShareSetProjectContacts { get; set; }
        public  IDbSet<ReasonCode> ReasonCodes { get; set; }
        public  IDbSet<Folder> Folder { get; set; }
        public  IDbSet<FolderTemplate> FolderTemplate { get; set; }
        public  IDbSet<Transmittal> Transmittals { get; set; }
        public  IDbSet<TransmittalDrawing> TransmittalDrawings { get; set; }
        public  IDbSet<TransmittalContact> TransmittalContacts { get; set; }
        public  IDbSet<TransmittalMethod> TransmittalMethods { get; set; }
        public  IDbSet<TransmittalReason> TransmittalReasons { get; set; }
        public  IDbSet<TransmittalStaff> TransmittalStaff { get; set; }
        public  IDbSet<TransmittalDeliveryMethod> TransmittalDeliveryMethod { get; set; }
        public  IDbSet<WordTemplate> WordTemplates { get; set; }
        public  IDbSet<WordTemplateBookmark> WordTemplateBookmarks { get; set; }
        public  IDbSet<PaymentType> PaymentTypes { get; set; }
        public  IDbSet<ProposalSuccessFactor> ProposalSuccessFactors { get; set; }
        public  IDbSet<Remuneration> Remuneration { get; set; }
        public  IDbSet<RemunerationHistory> RemunerationHistory { get; set; }
        public  IDbSet<ConnectHistory> ConnectHistory { get; set; }
        public  IDbSet<ConnectSettings> ConnectSettings { get; set; }
        public  IDbSet<ConnectSessionDetails> ConnectSessionDetails { get; set; }
        public  IDbSet<ConnectSkippedRecord> ConnectSkippedRecords{ get; set; }
        public  IDbSet<ConnectSynchronisedRecord> ConnectSynchronisedRecords { get; set; }
        public  IDbSet<ConnectImportContactMappings> ConnectImportContactMappings { get; set; }
        public  IDbSet<RecentProject> RecentProject { get; set; }
        public  IDbSet<RecentContact> RecentContact { get; set; }
        public  IDbSet<Submittal> Submittals { get; set; }
        public  IDbSet<SubmittalShare> SubmittalShares { get; set; }
        public  IDbSet<SubmittalDocument> SubmittalDocuments { get; set; }
        public  IDbSet<ProjectContactInvitation> ProjectContactInvitations { get; set; }
        public  IDbSet<TimesheetWeekCompleteWithMissing> TimesheetWeekCompleteWithMissing { get; set; }
        public  IDbSet<DocumentComment> DocumentComments { get; set; }
        public  IDbSet<ODataUserPreference> ODataUserPreferences { get; set; }
        public  IDbSet<Forecast> Forecasts { get; set; }
        public  IDbSet<ResourcingConfiguration> ResourcingConfigurations { get; set; }
        public  IDbSet<ResourcingEstimate> ResourcingEstimates { get; set; }
        public  IDbSet<Proposal> Proposals { get; set; }
        public  IDbSet<ProposalStage> ProposalStages { get; set; }
        public  IDbSet<ReportTemplate> ReportTemplates { get; set; }
        public  IDbSet<ReportTemplateShare> ReportTemplateShares { get; set; }
        public  IDbSet<ReportTemplateLayout> ReportTemplateLayouts { get; set; }
        public  IDbSet<ReportTemplateRun> ReportTemplateRuns { get; set; }
        public  IDbSet<ReportTemplateStar> ReportTemplateStars { get; set; }
        public  IDbSet<Report> Reports { get; set; }
        public  IDbSet<ReportShare> ReportShares { get; set; }
        public  IDbSet<ReportLayout> ReportLayouts { get; set; }
        public  IDbSet<ReportRun> ReportRuns { get; set; }
        public  IDbSet<StarredReport> StarredReports { get; set; }
        public  IDbSet<CustomField> CustomFields { get; set; }
        public  IDbSet<CustomFieldOption> CustomFieldOptions { get; set; }
        public  IDbSet<CustomFieldValue> CustomFieldValues { get; set; }
        public  IDbSet<CustomFieldValueSelection> CustomFieldValueSelections { get; set; }
        public  IDbSet<FeedItem> FeedItems { get; set; }
        public  IDbSet<FeedContact> FeedContacts { get; set; }
        public  IDbSet<FeedInvoice> FeedInvoices { get; set; }
        public  IDbSet<FeedItemReply> FeedItemReplies { get; set; }
        public  IDbSet<FeedDocument> FeedDocuments { get; set; }
        public  IDbSet<FeedItemLike> FeedItemLikes { get; set; }
        public  IDbSet<FeedRead> FeedReads { get; set; }
        public  IDbSet<Bralario.Models.Notifications.Notification> Notifications { get; set; }
        public  IDbSet<NotificationRecipient> NotificationRecipients { get; set; }
        public  IDbSet<NotificationStopList> NotificationStopList { get; set; }
        /// <summary>
        /// SentNotificationLog is exempt from both the read and write organisation checks in
        /// ValidateEntityOrganisationID.
        /// </summary>
        public  IDbSet<SentNotificationLog> SentNotificationLogs { get; set; }
        public IDbSet<Bralario.Models.Announcements.Announcement> Announcements { get; set; }
        public IDbSet<Bralario.Models.Announcements.AnnouncementRecipient> AnnouncementRecipients { get; set; }
        public  IDbSet<PersonnelHistory> PersonnelHistory { get; set; }
        public  IDbSet<EntityNonFollower> EntityNonFollowers { get; set; }
        public IDbSet<DismissedHelp> DismissedHelp { get; set; }
        public  IDbSet<UserJobQueue> UserJobQueues { get; set; }
        public  IDbSet<DateDimension> DateDimensions { get; set; }
        public  IDbSet<ProjectResourcingSummary> ProjectResourcingSummaries { get; set; }
        public  IDbSet<StageResourcingSummary> StageResourcingSummaries { get; set; }
        public IDbSet<DashboardPanel> DashboardPanel { get; set; }
        /// <summary>
        /// Office resolves to Bralario.Models.Office through the alias declared inside the
        /// namespace.
        /// </summary>
        public  IDbSet<Office> Offices { get; set; }
        public  IDbSet<StaffOffice> StaffOffices { get; set; }
        public  IDbSet<Leave> Leave { get; set; }
        public  IDbSet<SystemCurrency> SystemCurrencies { get; set; }
        public  IDbSet<SynergyConfiguration> SynergyConfiguration { get; set; }
        public IDbSet<EmailTemplate> EmailTemplates { get; set; }


        /// <summary>
        /// Undoes pending changes in memory: modified entries become Unchanged, deleted entries are
        /// reloaded from the database and added entries are detached. The tracked entries are
        /// copied with ToList first, because changing states while enumerating the tracker would
        /// alter the collection being read.
        /// </summary>
        public void ClearEntities()
        {
            var changedEntries = (from e in base.ChangeTracker.Entries()
                                  where e.State != EntityState.Unchanged
                                  select e).ToList();
            foreach (var entry in changedEntries)
            {
                switch (entry.State)
                {
                    case EntityState.Modified:
                        // Setting Unchanged accepts the current values as original. The edited
                        // values remain on the object but will no longer be saved.
                        entry.State = EntityState.Unchanged;
                        break;
                    case EntityState.Deleted:
                        // Reload issues one query per deleted entry. It restores the stored values
                        // and leaves the entry Unchanged.
                        entry.Reload();
                        break;
                    case EntityState.Added:
                        // Detaching stops tracking the new object, so it is not inserted. Any
                        // navigation references held elsewhere remain.
                        entry.State = EntityState.Detached;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies pending migrations through DbMigrator with PracticeConfig, then returns the
        /// version read afterwards.
        /// </summary>
        public static string UpdateIfChangedWithMigrationId()
        {
            (new System.Data.Entity.Migrations.DbMigrator(new PracticeConfig())).Update();
            return GetDatabaseVersion();
        }

        public static string GetDatabaseVersion()
        {
            // Takes the first applied migration id and keeps the text before its first underscore;
            // an id like 12345_AddLeave gives 12345. First() throws InvalidOperationException when
            // no migrations have been applied.
            return new System.Data.Entity.Migrations.DbMigrator(new PracticeConfig()).GetDatabaseMigrations().First().Split('_').First();
        }

        /// <summary>
        /// Turns off a named DynamicFilters filter for this context instance, e.g.
        /// "HideTemplateProjects" to include template projects in later queries.
        /// </summary>
        public void DisableGlobalFilter(string filterName)
        {
            this.DisableFilter(filterName);
        }

        /// <summary>
        /// Re-enables a filter by the same name that OnModelCreating registered.
        /// </summary>
        public void EnableGlobalFilter(string filterName)
        {
            this.EnableFilter(filterName);
        }

        /// <summary>
        /// This and the following explicit interface members forward to same-named members of this
        /// context. postSaveChanges and preSaveEntity read those members, so the values must be set
        /// before SaveChanges is called.
        /// </summary>
        bool IPracticeDbContext.SuppressTimestampUpdate
        {
            get { return this.SuppressTimestampUpdate; }
            set { this.SuppressTimestampUpdate = value; }
        }

        bool IPracticeDbContext.AsyncProjectFinancialCalculations
        {
            get { return this.AsyncProjectFinancialCalculations; }
            set { this.AsyncProjectFinancialCalculations = value; }
        }

        bool IPracticeDbContext.AsyncProjectFinancialCalculationsWithInvoicing
        {
            get { return this.AsyncProjectFinancialCalculationsWithInvoicing; }
            set { this.AsyncProjectFinancialCalculationsWithInvoicing = value; }
        }

        bool IPracticeDbContext.SuppressAPITasks
        {
            get { return this.SuppressAPITasks; }
            set { this.SuppressAPITasks = value; }
        }

        bool IPracticeDbContext.DisableResets
        {
            get { return this.DisableResets; }
            set { this.DisableResets = value; }
        }

        bool IPracticeDbContext.SuppressForecasting
        {
            get { return this.SuppressForecasting; }
            set { this.SuppressForecasting = value; }
        }
    }
}
