/*
 * Data-only migration that gives each note with links but no primary link exactly one primary: the
 * link with the lowest Id. Down is empty, so a rollback leaves these flags set.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateNoteLinksSetOneAsPrimary : DbMigration
    {
        public override void Up()
        {
            // EXCEPT keeps NoteIds that have IsPrimary = 0 rows and no IsPrimary = 1 row; e.g.
            // note 5 with links 12 and 17, both 0, gets link 12 set to 1, while notes that already
            // have a primary are skipped.
            Sql(@"
                DECLARE @NoteId BIGINT

                DECLARE PrimaryNoteLinkUpdateCursor CURSOR 
                FOR 
                SELECT DISTINCT NoteId FROM NoteLinks WHERE IsPrimary = 0 
                EXCEPT
                SELECT DISTINCT NoteId FROM NoteLinks WHERE IsPrimary = 1 ;
                  
                OPEN PrimaryNoteLinkUpdateCursor
                FETCH NEXT FROM PrimaryNoteLinkUpdateCursor INTO @NoteId
                  
                WHILE @@FETCH_STATUS = 0
                BEGIN
    	 
	                WITH NoteLinkToBePrimary AS
	                (
		                SELECT TOP 1 Id, NoteId, IsPrimary FROM NoteLinks
		                WHERE NoteId = @NoteId
		                ORDER BY Id
	                ) UPDATE NoteLinkToBePrimary SET IsPrimary = 1		

                    FETCH NEXT FROM PrimaryNoteLinkUpdateCursor INTO @NoteId
                END

                CLOSE PrimaryNoteLinkUpdateCursor;
                DEALLOCATE PrimaryNoteLinkUpdateCursor;
            ");
        }
        
        public override void Down()
        {
        }
    }
}
