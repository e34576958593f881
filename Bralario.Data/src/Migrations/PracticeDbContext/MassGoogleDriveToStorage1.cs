/*
 * Drops the four old string file-id columns from contracts, invoices and global settings, and with
 * them the values they held. Down adds the columns back as nullable strings without a length
 * limit, in reverse order, but they come back empty.
 */
using System;
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    /// <summary>
    /// Удаляем старые ключи для поиска контрактов и счетов
    /// </summary>
    public partial class MassGoogleDriveToStorage1 : DbMigration
    {
        public override void Up()
        {
            DropColumn("dbo.Contracts", "RemoteServiceContractFileId");
            DropColumn("dbo.GlobalSettings", "RegistrationContractFileId");
            DropColumn("dbo.GlobalSettings", "ContractFormFileId");
            DropColumn("dbo.Invoices", "RemoteServiceInvoiceFileId");
        }
        
        /// <summary>
        /// The re-added columns hold NULL for every existing row, because their dropped contents
        /// are not restored.
        /// </summary>
        public override void Down()
        {
            AddColumn("dbo.Invoices", "RemoteServiceInvoiceFileId", c => c.String());
            AddColumn("dbo.GlobalSettings", "ContractFormFileId", c => c.String());
            AddColumn("dbo.GlobalSettings", "RegistrationContractFileId", c => c.String());
            AddColumn("dbo.Contracts", "RemoteServiceContractFileId", c => c.String());
        }
    }
}
