/*
 * Schema migration that adds the dbo.UserJobQueues table on Up and removes it on Down. Its partial
 * counterpart implements IMigrationMetadata, which supplies the Id that EF uses to order and
 * record this migration and the target model stored as a resource.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedUserJobQueue : DbMigration
    {
        /// <summary>
        /// Creates the table with no rows. The only key is the identity Id, so nothing here stops
        /// two rows from sharing a PracticeId or an IdJob.
        /// </summary>
        public override void Up()
        {
            CreateTable(
                "dbo.UserJobQueues",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        IdJob = c.String(maxLength: 100),
                        BatchSize = c.Int(nullable: false),
                        IsRunning = c.Boolean(nullable: false),
                        BatchEmployees = c.Int(),
                        BatchProgress = c.Int(),
                        ApplySleep = c.String(maxLength: 500),
                        ApplyHardSync = c.String(),
                        TotalRecord = c.Long(nullable: false),
                        TypePeriodNotProcess = c.Int(nullable: false),
                        DateInsert = c.DateTime(),
                        Crud = c.String(),
                        IsLinearIncreaseMode = c.Boolean(),
                        IdJobParent = c.String(maxLength: 100),
                        Timestamp = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        /// <summary>
        /// Dropping the table discards every queued row, and running Up again brings back only an
        /// empty table.
        /// </summary>
        public override void Down()
        {
            DropTable("dbo.UserJobQueues");
        }
    }
}
