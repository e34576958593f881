/*
 * Defines a schema migration that adds the to-do tables and a staff table. Up creates five tables
 * with identity keys, foreign keys to existing tables and indexes, and Down removes them in
 * reverse dependency order. The class is partial; its other half gives Entity Framework's migrator
 * this migration's identity and target model. The migrator calls Up when moving forward past this
 * migration and Down when rolling back. Up and Down must stay mirror images: every foreign key,
 * index and table added in Up needs a matching drop in Down, or rollback leaves objects behind or
 * fails.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddToDosTables : DbMigration
    {
        /// <summary>
        /// Each fluent chain records one create-table operation, plus one add-foreign-key operation
        /// per ForeignKey call and one create-index operation per Index call, and Entity Framework
        /// turns them into SQL when the migration runs. The audit columns CreatedBy and
        /// LastUpdatedBy are capped at 100 characters in the to-do tables, while Staffs leaves them
        /// unbounded.
        /// </summary>
        public override void Up()
        {
            CreateTable(
                "dbo.ToDoLinks",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ToDoId = c.Long(nullable: false),
                        ProjectId = c.Long(),
                        StageId = c.Long(),
                        TaskId = c.Long(),
                        NoteId = c.Long(),
                        ContactId = c.Long(),
                        StaffId = c.Long(),
                        InvoiceId = c.Long(),
                        TransactionId = c.Long(),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastUpdatedBy = c.String(maxLength: 100),
                        LastUpdatedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .ForeignKey("dbo.Invoices", t => t.InvoiceId)
                .ForeignKey("dbo.Notes", t => t.NoteId)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .ForeignKey("dbo.Staffs", t => t.StaffId)
                .ForeignKey("dbo.Stages", t => t.StageId)
                .ForeignKey("dbo.Tasks", t => t.TaskId)
                .ForeignKey("dbo.ToDos", t => t.ToDoId)
                .ForeignKey("dbo.Transactions", t => t.TransactionId)
                .Index(t => new { t.OrganisationId, t.ToDoId, t.Id }, name: "IX_ToDoLink_1")
                .Index(t => t.ProjectId)
                .Index(t => t.StageId)
                .Index(t => t.TaskId)
                .Index(t => t.NoteId)
                .Index(t => t.ContactId)
                .Index(t => t.StaffId)
                .Index(t => t.InvoiceId)
                .Index(t => t.TransactionId);
            
            // Staffs holds employee details, with several coded values (StaffType, EmploymentType,
            // PayFrequency, TaxScale, Gender) stored as non-null long columns. Initials and
            // DisplayName are the only required strings, so inserts without them fail. ReportTo_Id
            // references Staffs itself, so one staff row can point to another, while Address_Id
            // and BusinessAddress_Id both reference Addresses.
            CreateTable(
                "dbo.Staffs",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Title = c.String(),
                        FirstName = c.String(),
                        OrganisationId = c.Long(nullable: false),
                        MiddleName = c.String(),
                        LastName = c.String(),
                        Active = c.Boolean(nullable: false),
                        IsAdministrator = c.Boolean(nullable: false),
                        ContactId = c.Long(),
                        StaffType = c.Long(nullable: false),
                        Abn = c.String(),
                        Code = c.String(),
                        EmploymentType = c.Long(nullable: false),
                        PayFrequency = c.Long(nullable: false),
                        TaxNumber = c.String(),
                        TaxScale = c.Long(nullable: false),
                        HasHelpDebt = c.Boolean(nullable: false),
                        AverageRatePerHour = c.Double(nullable: false),
                        Gender = c.Long(nullable: false),
                        Position = c.String(),
                        Initials = c.String(nullable: false, maxLength: 50),
                        Department = c.String(),
                        DisplayName = c.String(nullable: false),
                        Notes = c.String(),
                        Signature = c.String(),
                        PhotoId = c.Long(),
                        MobilePhone = c.String(),
                        BankName = c.String(),
                        Bsb = c.String(maxLength: 20),
                        BankAccountNumber = c.String(maxLength: 20),
                        Extension = c.String(maxLength: 20),
                        HomePhone = c.String(maxLength: 50),
                        BusinessPhone = c.String(maxLength: 50),
                        OtherPhone = c.String(maxLength: 50),
                        Fax = c.String(maxLength: 50),
                        Email = c.String(maxLength: 100),
                        Website = c.String(maxLength: 100),
                        Skype = c.String(maxLength: 100),
                        Deleted = c.Boolean(nullable: false),
                        LastUpdatedOn = c.DateTime(nullable: false),
                        StartDate = c.DateTime(),
                        EndDate = c.DateTime(),
                        CreatedBy = c.String(),
                        LastUpdatedBy = c.String(),
                        Address_Id = c.Long(),
                        BusinessAddress_Id = c.Long(),
                        ReportTo_Id = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Addresses", t => t.Address_Id)
                .ForeignKey("dbo.Addresses", t => t.BusinessAddress_Id)
                .ForeignKey("dbo.Staffs", t => t.ReportTo_Id)
                .Index(t => t.Address_Id)
                .Index(t => t.BusinessAddress_Id)
                .Index(t => t.ReportTo_Id);
            
            // ContactId and AssignedContactId are both required and both reference Contacts, so a
            // to-do cannot be saved unless both values match existing contact rows; nothing here
            // stops them being the same contact. TaskFrom is capped at 200 characters, while
            // TaskDescription is unbounded and DueDate is required.
            CreateTable(
                "dbo.ToDos",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        TaskFrom = c.String(maxLength: 200),
                        TaskDescription = c.String(),
                        ContactId = c.Long(nullable: false),
                        DueDate = c.DateTime(nullable: false),
                        AssignedContactId = c.Long(nullable: false),
                        Notify = c.Boolean(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastUpdatedBy = c.String(maxLength: 100),
                        LastUpdatedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.AssignedContactId)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .Index(t => new { t.OrganisationId, t.Id }, name: "IX_ToDo_1")
                .Index(t => t.ContactId)
                .Index(t => t.AssignedContactId);
            
            CreateTable(
                "dbo.ToDoNotifications",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ToDoId = c.Long(nullable: false),
                        ContactId = c.Long(nullable: false),
                        Popuped = c.Boolean(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastUpdatedBy = c.String(maxLength: 100),
                        LastUpdatedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .ForeignKey("dbo.ToDos", t => t.ToDoId)
                .Index(t => new { t.OrganisationId, t.ToDoId, t.Id }, name: "IX_ToDoNotification_1")
                .Index(t => t.ContactId);
            
            // Replies record a contact's result text against a to-do. TaskResult is capped at 500
            // characters, so the database rejects longer text on insert or update.
            CreateTable(
                "dbo.ToDoReplies",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ToDoId = c.Long(nullable: false),
                        ContactId = c.Long(nullable: false),
                        TaskResult = c.String(maxLength: 500),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastUpdatedBy = c.String(maxLength: 100),
                        LastUpdatedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .ForeignKey("dbo.ToDos", t => t.ToDoId)
                .Index(t => new { t.OrganisationId, t.ToDoId, t.Id }, name: "IX_ToDoReply_1")
                .Index(t => t.ContactId);
            
        }
        
        /// <summary>
        /// Runs when rolling back below this migration. It drops the five tables created by Up,
        /// which discards all rows stored in them.
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.ToDoReplies", "ToDoId", "dbo.ToDos");
            DropForeignKey("dbo.ToDoReplies", "ContactId", "dbo.Contacts");
            DropForeignKey("dbo.ToDoNotifications", "ToDoId", "dbo.ToDos");
            DropForeignKey("dbo.ToDoNotifications", "ContactId", "dbo.Contacts");
            DropForeignKey("dbo.ToDoLinks", "TransactionId", "dbo.Transactions");
            DropForeignKey("dbo.ToDoLinks", "ToDoId", "dbo.ToDos");
            DropForeignKey("dbo.ToDos", "ContactId", "dbo.Contacts");
            DropForeignKey("dbo.ToDos", "AssignedContactId", "dbo.Contacts");
            DropForeignKey("dbo.ToDoLinks", "TaskId", "dbo.Tasks");
            DropForeignKey("dbo.ToDoLinks", "StageId", "dbo.Stages");
            DropForeignKey("dbo.ToDoLinks", "StaffId", "dbo.Staffs");
            // The constraints on Staffs, including the self-reference through ReportTo_Id and both
            // address keys, are dropped with the others so that Down removes every constraint Up
            // added.
            DropForeignKey("dbo.Staffs", "ReportTo_Id", "dbo.Staffs");
            DropForeignKey("dbo.Staffs", "BusinessAddress_Id", "dbo.Addresses");
            DropForeignKey("dbo.Staffs", "Address_Id", "dbo.Addresses");
            DropForeignKey("dbo.ToDoLinks", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.ToDoLinks", "NoteId", "dbo.Notes");
            DropForeignKey("dbo.ToDoLinks", "InvoiceId", "dbo.Invoices");
            DropForeignKey("dbo.ToDoLinks", "ContactId", "dbo.Contacts");
            // A drop given a column array resolves to Entity Framework's default index name built
            // from those columns, which matches the unnamed Index(t => t.Column) calls in Up. The
            // composite indexes are dropped by the explicit names given in Up, so renaming one
            // there requires the same change here.
            DropIndex("dbo.ToDoReplies", new[] { "ContactId" });
            DropIndex("dbo.ToDoReplies", "IX_ToDoReply_1");
            DropIndex("dbo.ToDoNotifications", new[] { "ContactId" });
            DropIndex("dbo.ToDoNotifications", "IX_ToDoNotification_1");
            DropIndex("dbo.ToDos", new[] { "AssignedContactId" });
            DropIndex("dbo.ToDos", new[] { "ContactId" });
            DropIndex("dbo.ToDos", "IX_ToDo_1");
            DropIndex("dbo.Staffs", new[] { "ReportTo_Id" });
            DropIndex("dbo.Staffs", new[] { "BusinessAddress_Id" });
            DropIndex("dbo.Staffs", new[] { "Address_Id" });
            DropIndex("dbo.ToDoLinks", new[] { "TransactionId" });
            DropIndex("dbo.ToDoLinks", new[] { "InvoiceId" });
            DropIndex("dbo.ToDoLinks", new[] { "StaffId" });
            DropIndex("dbo.ToDoLinks", new[] { "ContactId" });
            DropIndex("dbo.ToDoLinks", new[] { "NoteId" });
            DropIndex("dbo.ToDoLinks", new[] { "TaskId" });
            DropIndex("dbo.ToDoLinks", new[] { "StageId" });
            DropIndex("dbo.ToDoLinks", new[] { "ProjectId" });
            DropIndex("dbo.ToDoLinks", "IX_ToDoLink_1");
            DropTable("dbo.ToDoReplies");
            DropTable("dbo.ToDoNotifications");
            DropTable("dbo.ToDos");
            DropTable("dbo.Staffs");
            DropTable("dbo.ToDoLinks");
        }
    }
}
