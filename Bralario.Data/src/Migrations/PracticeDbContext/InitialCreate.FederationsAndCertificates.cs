/*
 * Defines an Entity Framework 6 code-first migration for several tables: countries, their
 * subdivision systems, currencies, federations, federation associations and clubs, certificate
 * number blocks, and published certificates. Up records one CreateTable operation per table, and
 * the migration runner turns these operations into SQL and runs them in the order they were added.
 * Down undoes the work in three phases: foreign keys first, then indexes, then tables, so no table
 * is dropped while a constraint still points at it. Most tables share audit columns (CreatedBy,
 * LastUpdatedBy, IsDeleted) and history columns (HistoryId, HistoryStartDate, HistoryEndDate,
 * HistoryAction, HistoryActionDate, HistoryActionExecuter).
 */
using System;
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class InitialCreate : DbMigration
    {
        /// <summary>
        /// Up gives each table only a primary key on its Id column, a bigint the database generates
        /// as an identity. Columns declared with nullable: false become NOT NULL; those without it,
        /// such as every HistoryEndDate, accept NULL. None of these calls declares a foreign key or
        /// index, so the order of the CreateTable calls does not matter here.
        /// </summary>
        public override void Up()
        {
            // CertificateNumberBlocks stores a range FromNumber..ToNumber with an optional Prefix
            // of up to 50 characters. Unlike most tables here, it has no Created, HistoryId,
            // HistoryEndDate or HistoryActionExecuter column, so entities mapped to it must not
            // expect them.
            CreateTable("dbo.CertificateNumberBlocks", (c) => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        FromNumber = c.Long(nullable: false),
                        ToNumber = c.Long(nullable: false),
                        Prefix = c.String(maxLength: 50),
                        CreatedBy = c.Long(nullable: false),
                        LastUpdatedBy = c.Long(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        FederationType = c.String(maxLength: 100),
                        HistoryStartDate = c.DateTime(nullable: false),
                        HistoryAction = c.String(maxLength: 100),
                        HistoryActionDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            // Countries requires Name and Code, each NOT NULL and up to 50 characters, while
            // Capital and Continent are optional. HistoryEndDate is the only nullable date, so a
            // row may leave it unset while the other dates must be given.
            CreateTable("dbo.Countries", (c) => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 50),
                        Code = c.String(nullable: false, maxLength: 50),
                        Capital = c.String(maxLength: 50),
                        Continent = c.String(maxLength: 50),
                        CreatedBy = c.Long(nullable: false),
                        Created = c.DateTime(nullable: false),
                        LastUpdatedBy = c.Long(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        HistoryId = c.Long(nullable: false),
                        HistoryStartDate = c.DateTime(nullable: false),
                        HistoryEndDate = c.DateTime(),
                        HistoryAction = c.String(maxLength: 100),
                        HistoryActionDate = c.DateTime(nullable: false),
                        HistoryActionExecuter = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Up adds only the primary key here, so FederationId is stored as a plain NOT NULL
            // bigint. Name and Code are optional in this table, unlike in Countries, and
            // FederationType is an optional string of up to 100 characters.
            CreateTable(
                "dbo.CountryClubs",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Name = c.String(maxLength: 50),
                        Code = c.String(maxLength: 50),
                        FederationId = c.Long(nullable: false),
                        CreatedBy = c.Long(nullable: false),
                        Created = c.DateTime(nullable: false),
                        LastUpdatedBy = c.Long(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        FederationType = c.String(maxLength: 100),
                        HistoryId = c.Long(nullable: false),
                        HistoryStartDate = c.DateTime(nullable: false),
                        HistoryEndDate = c.DateTime(),
                        HistoryAction = c.String(maxLength: 100),
                        HistoryActionDate = c.DateTime(nullable: false),
                        HistoryActionExecuter = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Name is required and Code is optional. CountryId is a required bigint declared last,
            // so it is also the last column in the created table.
            CreateTable(
                "dbo.CountyDsystems",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 50),
                        Code = c.String(maxLength: 50),
                        CreatedBy = c.Long(nullable: false),
                        Created = c.DateTime(nullable: false),
                        LastUpdatedBy = c.Long(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        HistoryId = c.Long(nullable: false),
                        HistoryStartDate = c.DateTime(nullable: false),
                        HistoryEndDate = c.DateTime(),
                        HistoryAction = c.String(maxLength: 100),
                        HistoryActionDate = c.DateTime(nullable: false),
                        HistoryActionExecuter = c.Long(nullable: false),
                        CountryId = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Currencies requires Name, Code and Symbol, each capped at 50 characters, so an
            // insert that omits any of them fails at the database.
            CreateTable(
                "dbo.Currencies",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 50),
                        Code = c.String(nullable: false, maxLength: 50),
                        Symbol = c.String(nullable: false, maxLength: 50),
                        CreatedBy = c.Long(nullable: false),
                        Created = c.DateTime(nullable: false),
                        LastUpdatedBy = c.Long(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        HistoryId = c.Long(nullable: false),
                        HistoryStartDate = c.DateTime(nullable: false),
                        HistoryEndDate = c.DateTime(),
                        HistoryAction = c.String(maxLength: 100),
                        HistoryActionDate = c.DateTime(nullable: false),
                        HistoryActionExecuter = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // IsSystem, NumberOfAssociations and NumberOfClubs are declared without nullable:
            // false, so they accept NULL. A federation row can therefore hold no count at all,
            // which is distinct from a count of zero. CountryId is required.
            CreateTable(
                "dbo.Federations",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 50),
                        Code = c.String(nullable: false, maxLength: 50),
                        IsSystem = c.Boolean(),
                        NumberOfAssociations = c.Int(),
                        NumberOfClubs = c.Int(),
                        CreatedBy = c.Long(nullable: false),
                        Created = c.DateTime(nullable: false),
                        LastUpdatedBy = c.Long(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        HistoryId = c.Long(nullable: false),
                        HistoryStartDate = c.DateTime(nullable: false),
                        HistoryEndDate = c.DateTime(),
                        HistoryAction = c.String(maxLength: 100),
                        HistoryActionDate = c.DateTime(nullable: false),
                        HistoryActionExecuter = c.Long(nullable: false),
                        CountryId = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // IsSystem is NOT NULL here, unlike in Federations, so every association row must
            // state it. Each row also needs CountryId, FederationId and CountryDsystemId.
            CreateTable(
                "dbo.FederationAssociations",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Name = c.String(maxLength: 50),
                        Code = c.String(maxLength: 50),
                        IsSystem = c.Boolean(nullable: false),
                        NumberOfClubs = c.Int(),
                        CreatedBy = c.Long(nullable: false),
                        Created = c.DateTime(nullable: false),
                        LastUpdatedBy = c.Long(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        HistoryId = c.Long(nullable: false),
                        HistoryStartDate = c.DateTime(nullable: false),
                        HistoryEndDate = c.DateTime(),
                        HistoryAction = c.String(maxLength: 100),
                        HistoryActionDate = c.DateTime(nullable: false),
                        HistoryActionExecuter = c.Long(nullable: false),
                        CountryId = c.Long(nullable: false),
                        FederationId = c.Long(nullable: false),
                        CountryDsystemId = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // Two number columns coexist: Number is a required GUID and NewNumber a required
            // bigint. Besides the history dates, CertificateIssueDate is the only required date;
            // ValidityDueDate and FirstDanIssueDate accept NULL. AssociationEntryNumber,
            // FirstAssociationEntryNumber, MyProperty and Signature have no maxLength, which EF6
            // maps to nvarchar(max) on SQL Server. This table has no CreatedBy, LastUpdatedBy or
            // IsDeleted column.
            CreateTable(
                "dbo.PublishedCertificates",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Number = c.Guid(nullable: false),
                        NewNumber = c.Long(nullable: false),
                        ExaminationUniqNumber = c.String(maxLength: 100),
                        DanGrade = c.String(maxLength: 5),
                        ValidityDueDate = c.DateTime(),
                        OwnerId = c.Long(nullable: false),
                        FirstName = c.String(maxLength: 50),
                        MiddleName = c.String(maxLength: 50),
                        LastName = c.String(maxLength: 50),
                        LatinFirstName = c.String(maxLength: 50),
                        LatinMiddleName = c.String(maxLength: 50),
                        LatinLastName = c.String(maxLength: 50),
                        FirstDanIssueDate = c.DateTime(),
                        CertificateIssueDate = c.DateTime(nullable: false),
                        CniNumber = c.String(maxLength: 15),
                        FederationNumber = c.String(maxLength: 100),
                        AdditionalInfo = c.String(maxLength: 1000),
                        ParentName = c.String(maxLength: 50),
                        OwnerImage = c.String(maxLength: 250),
                        PublishedStatusId = c.Long(nullable: false),
                        AssociationEntityId = c.Long(),
                        AssociationEntryNumber = c.String(),
                        FirstAssociationEntityId = c.Long(),
                        FirstAssociationEntryNumber = c.String(),
                        OwnerTypeId = c.Long(nullable: false),
                        ParentTypeId = c.Long(),
                        ParentImage = c.String(maxLength: 250),
                        MyProperty = c.String(),
                        IsValidForJudoPay = c.Boolean(nullable: false),
                        FederationId = c.Long(nullable: false),
                        Signature = c.String(),
                        HistoryId = c.Long(nullable: false),
                        HistoryStartDate = c.DateTime(nullable: false),
                        HistoryEndDate = c.DateTime(),
                        HistoryAction = c.String(maxLength: 100),
                        HistoryActionDate = c.DateTime(nullable: false),
                        HistoryActionExecuter = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            

        }
        
        /// <summary>
        /// Down runs when this migration is rolled back. Its phases must keep their order, because
        /// SQL Server refuses to drop a table that a foreign key still references. Constraints go
        /// first, then the indexes on the key columns, then the tables.
        /// </summary>
        public override void Down()
        {
            // Each DropForeignKey names the dependent table, its column and the principal table.
            // EF derives the default constraint name from these three values, so they must match
            // those used when the constraint was created.
            DropForeignKey("dbo.PublishedCertificates", "PublishedStatusId", "dbo.GlobalPublishedCertificateStatus");
            DropForeignKey("dbo.PublishedCertificates", "OwnerTypeId", "dbo.FederationPublishedCertificateOwnerTypes");
            DropForeignKey("dbo.PublishedCertificates", "ParentTypeId", "dbo.FederationPublishedCertificateParentTypes");
            DropForeignKey("dbo.PublishedCertificates", "FederationId", "dbo.Federations");
            DropForeignKey("dbo.PublishedCertificates", "OwnerId", "dbo.Users");
            // FederationAssociations points at Federations, Countries and CountyDsystems, so its
            // keys are removed before the keys that Federations and CountyDsystems hold into
            // Countries.
            DropForeignKey("dbo.FederationAssociations", "FederationId", "dbo.Federations");
            DropForeignKey("dbo.FederationAssociations", "CountryId", "dbo.Countries");
            DropForeignKey("dbo.FederationAssociations", "CountryDsystemId", "dbo.CountyDsystems");
            DropForeignKey("dbo.Federations", "CountryId", "dbo.Countries");
            DropForeignKey("dbo.CountyDsystems", "CountryId", "dbo.Countries");
            // The keys into Federations from CountryClubs and CertificateNumberBlocks are the last
            // constraints removed.
            DropForeignKey("dbo.CountryClubs", "FederationId", "dbo.Federations");
            DropForeignKey("dbo.CertificateNumberBlocks", "FederationId", "dbo.Federations");
            // Each index is identified by table and column list, and EF derives its default name
            // from the columns. Each array must therefore list the same columns, in the same
            // order, as when the index was created.
            DropIndex("dbo.PublishedCertificates", new[] { "OwnerTypeId" });
            DropIndex("dbo.PublishedCertificates", new[] { "ParentTypeId" });
            DropIndex("dbo.PublishedCertificates", new[] { "FederationId" });
            DropIndex("dbo.PublishedCertificates", new[] { "PublishedStatusId" });
            DropIndex("dbo.PublishedCertificates", new[] { "OwnerId" });
            DropIndex("dbo.FederationAssociations", new[] { "FederationId" });
            DropIndex("dbo.FederationAssociations", new[] { "CountryDsystemId" });
            DropIndex("dbo.FederationAssociations", new[] { "CountryId" });
            DropIndex("dbo.Federations", new[] { "CountryId" });
            DropIndex("dbo.CountyDsystems", new[] { "CountryId" });
            DropIndex("dbo.CountryClubs", new[] { "FederationId" });
            DropIndex("dbo.CertificateNumberBlocks", new[] { "FederationId" });
            // Tables are dropped dependents first. PublishedCertificates and
            // FederationAssociations go before Federations, and Countries goes only after
            // Federations, CountyDsystems and FederationAssociations, which referred to it.
            DropTable("dbo.PublishedCertificates");
            DropTable("dbo.FederationAssociations");
            DropTable("dbo.Federations");
            // No foreign key in Down involves Currencies, so its place in this sequence does not
            // matter.
            DropTable("dbo.Currencies");
            DropTable("dbo.CountyDsystems");
            DropTable("dbo.CountryClubs");
            DropTable("dbo.Countries");
            // CertificateNumberBlocks is dropped last. Its key into Federations was already
            // removed above, so by now no constraint ties it to another table.
            DropTable("dbo.CertificateNumberBlocks");
        }
    }
}
