namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    /// <summary>
    /// This migration will be empty and used to merge the beta branch into the slow branch.
    /// </summary>
    public partial class MergeBetaToSlow_20191111 : DbMigration
    {
        /// <summary>
        /// Nothing to apply or revert; only the stored model snapshot changes.
        /// </summary>
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
