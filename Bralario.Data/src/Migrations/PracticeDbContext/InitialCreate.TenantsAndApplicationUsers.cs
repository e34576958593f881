/*
 * Defines the Entity Framework 6 schema steps of the InitialCreate migration. Up builds fourteen
 * tables with their primary keys, six foreign keys and one index on each foreign key column, and
 * Down removes exactly those objects in reverse. The migration runner calls Up when moving the
 * database forward past this migration and Down when rolling it back. The other part of this
 * partial class supplies the migration Id and stored target model through IMigrationMetadata. Up
 * and Down must stay mirrors of each other, so any column, key or index added to one needs a
 * matching step in the other.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCreate : DbMigration
    {
        /// <summary>
        /// Each CreateTable call takes a lambda whose anonymous object lists column builders, and
        /// each property name becomes the column name. Tables keyed by Id use identity: true, so
        /// the database assigns the key. Tables keyed by Value have no identity, so every insert
        /// must supply Value itself. A column built without nullable: false accepts NULL, and a
        /// string without maxLength is created unbounded (nvarchar(max) on SQL Server).
        /// </summary>
        public override void Up()
        {
            // Only the three nullable *_Id columns are tied to other tables. Each ForeignKey pairs
            // a column with the primary key of the named table (Tenant.Value, KnEmployee.Value,
            // Language.Value), and each gets its own Index. KnEmployeeOrId is a plain required
            // long with no constraint, so the database never checks it against KnEmployee.
            // LockoutEndDateUtc and PasswordVerificationExpiration are non-null, so a row cannot
            // be saved without values for them.
            CreateTable(
                "dbo.ApplicationUser",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PersonalNumber = c.Int(nullable: false),
                        Tenant_Id = c.Long(),
                        PasswordVerificationExpiration = c.Long(nullable: false),
                        FirstName = c.String(maxLength: 100),
                        KnEmployeeOrId = c.Long(nullable: false),
                        KnEmployee_Id = c.Long(),
                        PasswordNotExpires = c.Boolean(nullable: false),
                        Language_Id = c.Long(),
                        LockoutEndDateUtc = c.DateTime(nullable: false),
                        FatherName = c.String(maxLength: 100),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Tenant", t => t.Tenant_Id)
                .ForeignKey("dbo.KnEmployee", t => t.KnEmployee_Id)
                .ForeignKey("dbo.Language", t => t.Language_Id)
                .Index(t => t.Tenant_Id)
                .Index(t => t.KnEmployee_Id)
                .Index(t => t.Language_Id);
            
            // Value is the key and is not generated, so callers choose it. LanguageId is required
            // and must match an existing Language.Value, so Language rows have to be inserted
            // before any Country row that uses them.
            CreateTable(
                "dbo.Country",
                c => new
                    {
                        Value = c.Long(nullable: false),
                        IsFixed = c.Boolean(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        ThreeLetterCode = c.String(nullable: false, maxLength: 20),
                        TwoLetterCode = c.String(nullable: false, maxLength: 20),
                        RegionalDescription = c.String(nullable: false, maxLength: 100),
                        LanguageId = c.Long(nullable: false),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Value)
                .ForeignKey("dbo.Language", t => t.LanguageId)
                .Index(t => t.LanguageId);
            
            // Has exactly the same columns, key and Language foreign key as Country, but it is a
            // separate table, so a change to one table's shape is not carried over to the other.
            CreateTable(
                "dbo.KnCountryDescription",
                c => new
                    {
                        Value = c.Long(nullable: false),
                        IsFixed = c.Boolean(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        ThreeLetterCode = c.String(nullable: false, maxLength: 20),
                        TwoLetterCode = c.String(nullable: false, maxLength: 20),
                        RegionalDescription = c.String(nullable: false, maxLength: 100),
                        LanguageId = c.Long(nullable: false),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Value)
                .ForeignKey("dbo.Language", t => t.LanguageId)
                .Index(t => t.LanguageId);
            
            // Has no foreign key at all. Nothing in the schema links its rows to
            // ClErFinReimbursementCodeDescription, and it holds a required Code column that the
            // description table lacks.
            CreateTable(
                "dbo.ClErFinReimbursementCode",
                c => new
                    {
                        Value = c.Long(nullable: false),
                        IsFixed = c.Boolean(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        FullDescription = c.String(nullable: false, maxLength: 500),
                        Code = c.String(nullable: false, maxLength: 100),
                        ReimbusementTypeForIpss = c.Int(nullable: false),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Value);
            
            // Unlike the code table, it carries a required LanguageId with a foreign key and
            // index. It has no column that refers back to ClErFinReimbursementCode, so any pairing
            // of the two tables rests on matching Value in code.
            CreateTable(
                "dbo.ClErFinReimbursementCodeDescription",
                c => new
                    {
                        Value = c.Long(nullable: false),
                        IsFixed = c.Boolean(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        FullDescription = c.String(nullable: false, maxLength: 500),
                        LanguageId = c.Long(nullable: false),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Value)
                .ForeignKey("dbo.Language", t => t.LanguageId)
                .Index(t => t.LanguageId);
            
            // Four foreign keys point at this table: ApplicationUser, Country,
            // KnCountryDescription and ClErFinReimbursementCodeDescription. Because none of them
            // cascades, a Language row cannot be deleted while a referencing row exists, and Down
            // must drop those constraints before dropping this table.
            CreateTable(
                "dbo.Language",
                c => new
                    {
                        Value = c.Long(nullable: false),
                        IsFixed = c.Boolean(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        Code = c.String(nullable: false, maxLength: 100),
                        IsActive = c.Boolean(nullable: false),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Value);
            
            // Idn is a required string without maxLength, so it is created unbounded, while every
            // other text column here is capped at 20 or 100 characters. LegalStatusId is a
            // required long with no foreign key, so its values are not checked against any table.
            CreateTable(
                "dbo.MutualFundCompany",
                c => new
                    {
                        Value = c.Long(nullable: false),
                        IsFixed = c.Boolean(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        ShortName = c.String(maxLength: 20),
                        Idn = c.String(nullable: false),
                        Inn = c.String(maxLength: 20),
                        LegalStatusId = c.Long(nullable: false),
                        LegalForm = c.String(maxLength: 100),
                        LastName = c.String(maxLength: 100),
                        FirstName = c.String(maxLength: 100),
                        FatherName = c.String(maxLength: 100),
                        ManagerShortName = c.String(maxLength: 100),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Value);
            
            // Holds only the columns the Value-keyed lookup tables share: key, IsFixed flag, name
            // and creation time.
            CreateTable(
                "dbo.SupplementaryAgreementType",
                c => new
                    {
                        Value = c.Long(nullable: false),
                        IsFixed = c.Boolean(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Value);
            
            // ApplicationUser.KnEmployee_Id points at this table's Value. PersonalNumber here is a
            // string of up to 20 characters, while ApplicationUser.PersonalNumber is an int, so
            // the two columns cannot be compared without conversion. The six DisabledBy flags are
            // all required booleans and must be set on insert.
            CreateTable(
                "dbo.KnEmployee",
                c => new
                    {
                        Value = c.Long(nullable: false),
                        IsFixed = c.Boolean(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        PersonalNumber = c.String(nullable: false, maxLength: 20),
                        Email = c.String(nullable: false, maxLength: 100),
                        Confidential = c.Boolean(nullable: false),
                        DisabledByCounterpartyDiscount = c.Boolean(nullable: false),
                        DisabledByDecreasingFCommissionTransferSumDiscount = c.Boolean(nullable: false),
                        DisabledByLifeTimeDiscount = c.Boolean(nullable: false),
                        DisabledByMaxDiscount = c.Boolean(nullable: false),
                        DisabledBySalesPointDiscount = c.Boolean(nullable: false),
                        DisabledByTransferDiscount = c.Boolean(nullable: false),
                        EmployeeNumber = c.Int(nullable: false),
                        ExternalCode = c.String(nullable: false, maxLength: 20),
                        FirstName = c.String(nullable: false, maxLength: 100),
                        FirstName2 = c.String(maxLength: 100),
                        FirstName3 = c.String(maxLength: 100),
                        LastName = c.String(nullable: false, maxLength: 100),
                        FatherName = c.String(maxLength: 100),
                        LastName2 = c.String(maxLength: 100),
                        LastName3 = c.String(maxLength: 100),
                        Landline = c.String(maxLength: 20),
                        LoginName = c.String(nullable: false, maxLength: 100),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Value);
            
            // ConnectionString is required and limited to 100 characters, so a longer value does
            // not fit the column. IsActive is stored per row and is not tied to any other table by
            // the schema.
            CreateTable(
                "dbo.Tenant",
                c => new
                    {
                        Value = c.Long(nullable: false),
                        IsFixed = c.Boolean(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        TenancyName = c.String(nullable: false, maxLength: 100),
                        ConnectionString = c.String(nullable: false, maxLength: 100),
                        IsActive = c.Boolean(nullable: false),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Value);
            
            // Each month and quarter column is decimal(18,2), which holds up to 16 digits before
            // the point and 2 after, for example 1234567890123456.78. The quarter columns are
            // stored independently, and nothing in the schema keeps Quarter1 equal to January +
            // February + March, so code that writes a row must set them consistently. PracticeId
            // has no foreign key or index, and no unique index prevents two rows with the same
            // PracticeId and Year.
            CreateTable(
                "dbo.AnnualBudget",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        Year = c.Int(nullable: false),
                        January = c.Decimal(nullable: false, precision: 18, scale: 2),
                        February = c.Decimal(nullable: false, precision: 18, scale: 2),
                        March = c.Decimal(nullable: false, precision: 18, scale: 2),
                        April = c.Decimal(nullable: false, precision: 18, scale: 2),
                        May = c.Decimal(nullable: false, precision: 18, scale: 2),
                        June = c.Decimal(nullable: false, precision: 18, scale: 2),
                        July = c.Decimal(nullable: false, precision: 18, scale: 2),
                        August = c.Decimal(nullable: false, precision: 18, scale: 2),
                        September = c.Decimal(nullable: false, precision: 18, scale: 2),
                        October = c.Decimal(nullable: false, precision: 18, scale: 2),
                        November = c.Decimal(nullable: false, precision: 18, scale: 2),
                        December = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Quarter1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Quarter2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Quarter3 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Quarter4 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModifiedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // ParentId and DocumentId are nullable and unconstrained. A null ParentId leaves the
            // note without a parent, and a non-null value is not checked against any table. Text
            // is capped at 500 characters and Title at 100.
            CreateTable(
                "dbo.PracticeNote",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        DocumentId = c.Long(),
                        SortOrder = c.Int(nullable: false),
                        ParentId = c.Long(),
                        Text = c.String(maxLength: 500),
                        Title = c.String(maxLength: 100),
                        NoteDate = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModifiedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // The seven weekday schedule ids are required longs without foreign keys, so every
            // location row needs a value for each day. IsMain and IsDefault are separate required
            // flags, and no unique index limits how many rows of one practice set either of them
            // to true.
            CreateTable(
                "dbo.PracticeLocation",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        Description = c.String(maxLength: 100),
                        Code = c.String(nullable: false, maxLength: 20),
                        IsMain = c.Boolean(nullable: false),
                        PostalCode = c.String(maxLength: 20),
                        City = c.String(maxLength: 100),
                        Name = c.String(nullable: false, maxLength: 100),
                        MondayScheduleId = c.Long(nullable: false),
                        TuesdayScheduleId = c.Long(nullable: false),
                        WednesdayScheduleId = c.Long(nullable: false),
                        ThursdayScheduleId = c.Long(nullable: false),
                        FridayScheduleId = c.Long(nullable: false),
                        SaturdayScheduleId = c.Long(nullable: false),
                        SundayScheduleId = c.Long(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModifiedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Each of the fifteen Can* rights is a separate required boolean on the row. No unique
            // index covers PracticeId and UserId, so several rows for the same pair can exist.
            // Apart from the audit timestamps, ValidFrom is the only date that separates them.
            CreateTable(
                "dbo.UserPermission",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        UserId = c.Long(nullable: false),
                        CanViewPatients = c.Boolean(nullable: false),
                        CanEditPatients = c.Boolean(nullable: false),
                        CanDeletePatients = c.Boolean(nullable: false),
                        CanViewAppointments = c.Boolean(nullable: false),
                        CanEditAppointments = c.Boolean(nullable: false),
                        CanDeleteAppointments = c.Boolean(nullable: false),
                        CanViewInvoices = c.Boolean(nullable: false),
                        CanEditInvoices = c.Boolean(nullable: false),
                        CanDeleteInvoices = c.Boolean(nullable: false),
                        CanViewReports = c.Boolean(nullable: false),
                        CanExportReports = c.Boolean(nullable: false),
                        CanManageUsers = c.Boolean(nullable: false),
                        CanManageSettings = c.Boolean(nullable: false),
                        CanManageLocations = c.Boolean(nullable: false),
                        CanManageBudgets = c.Boolean(nullable: false),
                        ValidFrom = c.DateTime(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModifiedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        /// <summary>
        /// Undoes Up in three phases: foreign keys first, then their indexes, then the tables in
        /// the reverse of the creation order. Dropping a referenced table such as Language while a
        /// constraint still points at it would fail, which is why every constraint is removed
        /// before any DropTable runs.
        /// </summary>
        public override void Down()
        {
            // Each DropForeignKey names the dependent table, its column and the principal table.
            // EF rebuilds the constraint name from these three parts, so they must match the
            // ForeignKey calls in Up exactly, or the constraint will not be found.
            DropForeignKey("dbo.ApplicationUser", "Language_Id", "dbo.Language");
            DropForeignKey("dbo.ApplicationUser", "KnEmployee_Id", "dbo.KnEmployee");
            DropForeignKey("dbo.ApplicationUser", "Tenant_Id", "dbo.Tenant");
            DropForeignKey("dbo.KnCountryDescription", "LanguageId", "dbo.Language");
            DropForeignKey("dbo.ClErFinReimbursementCodeDescription", "LanguageId", "dbo.Language");
            DropForeignKey("dbo.Country", "LanguageId", "dbo.Language");
            // Index names are derived from the table and column list in the same way as in Up, so
            // each column array here must match the corresponding Index call. All six indexes
            // created by Up are removed here.
            DropIndex("dbo.ApplicationUser", new[] { "Language_Id" });
            DropIndex("dbo.ApplicationUser", new[] { "KnEmployee_Id" });
            DropIndex("dbo.ApplicationUser", new[] { "Tenant_Id" });
            DropIndex("dbo.ClErFinReimbursementCodeDescription", new[] { "LanguageId" });
            DropIndex("dbo.KnCountryDescription", new[] { "LanguageId" });
            DropIndex("dbo.Country", new[] { "LanguageId" });
            // With every constraint gone, dependencies no longer force an order. Tables drop in
            // exact reverse of their creation in Up, so each CreateTable has its DropTable in the
            // mirrored position.
            DropTable("dbo.UserPermission");
            DropTable("dbo.PracticeLocation");
            DropTable("dbo.PracticeNote");
            DropTable("dbo.AnnualBudget");
            DropTable("dbo.Tenant");
            DropTable("dbo.KnEmployee");
            DropTable("dbo.SupplementaryAgreementType");
            DropTable("dbo.MutualFundCompany");
            // Language is dropped only after the four foreign keys that referenced it were removed
            // above. Moving this line before those DropForeignKey calls would make the drop fail.
            DropTable("dbo.Language");
            DropTable("dbo.ClErFinReimbursementCodeDescription");
            DropTable("dbo.ClErFinReimbursementCode");
            DropTable("dbo.KnCountryDescription");
            DropTable("dbo.Country");
            // ApplicationUser was created first and is dropped last. After this call, none of the
            // tables, keys or indexes that Up created remain. The migration history entry is left
            // to the migration runner, not handled here.
            DropTable("dbo.ApplicationUser");
        }
    }
}
