/*
 * Creates the Departments and Positions tables when Entity Framework applies this migration. Each
 * table is built from an anonymous column lambda and keyed on an auto-incrementing long Id. Both
 * tables share the same audit columns: CreatedBy, CreateClock, LastModifiedBy and
 * LastModifiedClock.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Entity Framework calls Up when moving the database forward, and it runs the queued
        /// CreateTable operations in the order written.
        /// </summary>
        public override void Up()
        {
            // String columns without nullable: false allow nulls. Description has no maxLength, so
            // it maps to an unbounded column. Name and Code are capped at 100 and 10 characters.
            CreateTable(
                "dbo.Departments",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganizationId = c.Long(nullable: false),
                        AdminDomainId = c.Long(nullable: false),
                        Name = c.String(maxLength: 100),
                        Description = c.String(),
                        Code = c.String(maxLength: 10),
                        IsActive = c.Boolean(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreateClock = c.DateTime(nullable: false),
                        LastModifiedBy = c.String(maxLength: 100),
                        LastModifiedClock = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // DepartmentId is only a required long column here. Description is capped at 1000
            // characters, while the Departments description has no cap. SortOrder is a required
            // int.
            CreateTable(
                "dbo.Positions",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganizationId = c.Long(nullable: false),
                        DepartmentId = c.Long(nullable: false),
                        AdminDomainId = c.Long(nullable: false),
                        SortOrder = c.Int(nullable: false),
                        Name = c.String(maxLength: 100),
                        Description = c.String(maxLength: 1000),
                        Code = c.String(maxLength: 10),
                        IsActive = c.Boolean(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreateClock = c.DateTime(nullable: false),
                        LastModifiedBy = c.String(maxLength: 100),
                        LastModifiedClock = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
    }
}
