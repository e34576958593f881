/*
 * Defines the forward step of an Entity Framework 6 code-first migration that creates seven tables
 * in the dbo schema. Each table gets an identity bigint Id as its only primary key, plus the same
 * trailing UserId, CreatedAt, SuccessorId and UpdatedAt columns. No foreign keys or indexes are
 * declared, so link columns such as ApplicationId, LawId and PeriodId are not checked by the
 * database. Because no table refers to another, the creation order below carries no dependency.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// The migration runner calls this when it applies the migration. The CreateTable calls
        /// only queue operations, which run after Up returns, so a failure in any one table stops
        /// the migration at that point.
        /// </summary>
        public override void Up()
        {
            // c.Long with nullable false maps to a required bigint, and identity true lets the
            // database assign Id on insert. Strings given only maxLength stay nullable, so Key can
            // be null but holds at most 50 characters.
            CreateTable(
                "dbo.Statutoryworktype",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ApplicationId = c.Long(nullable: false),
                        Key = c.String(maxLength: 50),
                        Value = c.String(maxLength: 200),
                        IsDefault = c.Boolean(nullable: false),
                        IsOpen = c.Boolean(nullable: false),
                        DurationPercentageId = c.Long(nullable: false),
                        UserId = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        SuccessorId = c.String(maxLength: 100),
                        UpdatedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Period and Period2 are nullable text of up to 20 characters, while Period1 is a
            // required bigint. The Note column allows up to 500 characters.
            CreateTable(
                "dbo.Law",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Value = c.Long(nullable: false),
                        ApplicationId = c.Long(nullable: false),
                        Key = c.Long(nullable: false),
                        Period = c.String(maxLength: 20),
                        Period1 = c.Long(nullable: false),
                        Period2 = c.String(maxLength: 20),
                        Note = c.String(maxLength: 500),
                        UserId = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        SuccessorId = c.String(maxLength: 100),
                        UpdatedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // PeriodId is a plain required bigint; nothing here ties it to dbo.Period.Id, so a row
            // may hold an Id that does not exist there.
            CreateTable(
                "dbo.Factor",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PeriodId = c.Long(nullable: false),
                        Key = c.Long(nullable: false),
                        Value = c.Long(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        UserId = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        SuccessorId = c.String(maxLength: 100),
                        UpdatedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Every decimal column uses precision 18 and scale 2, which allows 16 digits before
            // the point and 2 after. For example, 1234.56 fits exactly, while 1234.567 has more
            // decimals than the column keeps.
            CreateTable(
                "dbo.Lawitem",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Notes = c.Long(nullable: false),
                        ApplicationId = c.Long(nullable: false),
                        LawId = c.Long(nullable: false),
                        Decimal = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Key = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Value = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IsOpen = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Text = c.String(maxLength: 500),
                        UserId = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        SuccessorId = c.String(maxLength: 100),
                        UpdatedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Concurrency is an ordinary decimal column with precision 18 and scale 2. It is not
            // declared as a row version, so the database does not update it on its own.
            CreateTable(
                "dbo.Dynamicvalue",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Key = c.Long(nullable: false),
                        ApplicationtypeId = c.Long(nullable: false),
                        ApplicationId = c.Long(nullable: false),
                        Concurrency = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Value = c.Long(nullable: false),
                        UserId = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        SuccessorId = c.String(maxLength: 100),
                        UpdatedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Years holds text of up to 10 characters rather than a number. Value and IsOpen are
            // both required bit columns.
            CreateTable(
                "dbo.Period",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ApplicationId = c.Long(nullable: false),
                        Key = c.String(maxLength: 100),
                        Years = c.String(maxLength: 10),
                        Value = c.Boolean(nullable: false),
                        IsOpen = c.Boolean(nullable: false),
                        UserId = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        SuccessorId = c.String(maxLength: 100),
                        UpdatedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Start is the only string column in these seven tables declared with nullable false.
            // An insert that leaves it null is rejected by the database, so callers must always
            // supply a value of at most 50 characters.
            CreateTable(
                "dbo.Estimateprice",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        EstimatepriceTypeId = c.Long(nullable: false),
                        Start = c.String(nullable: false, maxLength: 50),
                        IsDefault = c.Boolean(nullable: false),
                        Offer = c.String(maxLength: 50),
                        Invoice = c.String(maxLength: 30),
                        IsOpen = c.Boolean(nullable: false),
                        UserId = c.String(maxLength: 100),
                        CreatedAt = c.DateTime(nullable: false),
                        SuccessorId = c.String(maxLength: 100),
                        UpdatedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

        }
    }
}
