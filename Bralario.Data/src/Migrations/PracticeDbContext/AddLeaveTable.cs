/*
 * Creates the Leave table, whose rows tie hours between a start and an end date to a contact,
 * resourcing estimate, stage and task. Each of those four links is required and backed by a
 * foreign key and an index. Down undoes Up in reverse.
 */
namespace Bralario.Data.Migrations.PracticeDbContext {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddLeaveTable : DbMigration
    {
        public override void Up()
        {
            // Id is an identity key, so the database assigns it. Hours is a long, Comments is
            // capped at 500 characters, and VersionNumber is the only other nullable column.
            CreateTable(
                "dbo.Leave",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ContactId = c.Long(nullable: false),
                        ResourcingEstimateId = c.Long(nullable: false),
                        StageId = c.Long(nullable: false),
                        TaskId = c.Long(nullable: false),
                        Hours = c.Long(nullable: false),
                        StartDate = c.DateTime(nullable: false),
                        EndDate = c.DateTime(nullable: false),
                        Comments = c.String(maxLength: 500),
                        VersionNumber = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .ForeignKey("dbo.ResourcingEstimates", t => t.ResourcingEstimateId)
                .ForeignKey("dbo.Stages", t => t.StageId)
                .ForeignKey("dbo.Tasks", t => t.TaskId)
                .Index(t => t.ContactId)
                .Index(t => t.StageId)
                .Index(t => t.TaskId)
                .Index(t => t.ResourcingEstimateId);
            
        }
        
        public override void Down()
        {
            // Constraints are dropped first, then the indexes, then the table itself.
            DropForeignKey("dbo.Leave", "TaskId", "dbo.Tasks");
            DropForeignKey("dbo.Leave", "StageId", "dbo.Stages");
            DropForeignKey("dbo.Leave", "ResourcingEstimateId", "dbo.ResourcingEstimates");
            DropForeignKey("dbo.Leave", "ContactId", "dbo.Contacts");
            DropIndex("dbo.Leave", new[] { "ResourcingEstimateId" });
            DropIndex("dbo.Leave", new[] { "TaskId" });
            DropIndex("dbo.Leave", new[] { "StageId" });
            DropIndex("dbo.Leave", new[] { "ContactId" });
            DropTable("dbo.Leave");
        }
    }
}
