/*
 * Migration that adds nonclustered indexes on ContactRoles, ProjectContacts and Projects through
 * raw SQL, and removes them by name on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class PerformanceIndexes : DbMigration
    {
        public override void Up()
        {
            // Columns listed in INCLUDE are stored at the index leaf level. A query that filters
            // on ContactId and reads only these columns is answered from the index without a
            // lookup into the base table.
            Sql(@"CREATE NONCLUSTERED INDEX [IX_ContactRoles_M1]
                ON [dbo].[ContactRoles] ([ContactId])
                INCLUDE ([Id],[OrganisationId],[RoleId],[CreatedBy],[CreatedDate],[UpdatedBy],[UpdatedDate])");

            Sql(@"CREATE NONCLUSTERED INDEX [IX_ProjectContacts_M1]
                ON [dbo].[ProjectContacts] ([ProjectId])");

            Sql(@"CREATE NONCLUSTERED INDEX [IX_ProjectContacts_M2]
                ON [dbo].[ProjectContacts] ([OrganisationId])
                INCLUDE ([Id],[ProjectId],[ContactId],[PersonnelContactId],[ContactRoleId],[StageId],[IsManager],[IsStageManager],[IsPrimary],[IsInvoice],[IsCareOf],[HasPortalAccess],[LastPortalAccessDate],[PortalAccessLastChangedDate],[PortalAccessLastChangedBy],[PortalAccessLevel],[IsActive],[DefaultJVPercentage],[CreatedBy],[CreatedDate],[UpdatedBy],[UpdatedDate])");

            // Keys on ProjectId and then IsPrimary and carries ContactId, covering a search for a
            // project's primary contact.
            Sql(@"CREATE NONCLUSTERED INDEX [IX_ProjectContacts_M3] ON [dbo].[ProjectContacts] ([ProjectId], [IsPrimary]) INCLUDE ([ContactId])");

            Sql(@"CREATE NONCLUSTERED INDEX [IX_Projects_M1]
                ON [dbo].[Projects] ([OrganisationId],[IsActive],[StatusTypeId])");
        }
        
        public override void Down()
        {
            // Each name must match an index created in Up, or the drop raises an error.
            DropIndex("dbo.ContactRoles", "IX_ContactRoles_M1");
            DropIndex("dbo.ProjectContacts", "IX_ProjectContacts_M1");
            DropIndex("dbo.ProjectContacts", "IX_ProjectContacts_M2");
            DropIndex("dbo.ProjectContacts", "IX_ProjectContacts_M3");
            DropIndex("dbo.Projects", "IX_Projects_M1");
        }
    }
}
