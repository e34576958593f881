using System;
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    /// <summary>
    /// При создании новой колонки указыввается default-значение. При обновлении данных происходит обращения в хранилищу для получения нового значения
    /// Запускаем после MassGoogleDriveToStorage1, т.к. там в этот момент старая связь уже разорвана
    /// </summary>
    public partial class MassGoogleDriveToStorage0 : DbMigration
    {
        /// <summary>
        /// Adds the new storage key columns. The NEWID default gives every existing row a distinct
        /// non-null key as the column is added, and gives each later insert one too.
        /// </summary>
        public override void Up()
        {
            // This column has no default, so existing contracts get NULL here.
            AddColumn("dbo.Contracts", "DocFileKey", c => c.String(maxLength: 200));
            AddColumn("dbo.GlobalSettings", "RegistrationContractKey", c => c.String(maxLength: 200, defaultValueSql: "CONVERT(nvarchar(200), NEWID())"));
            AddColumn("dbo.GlobalSettings", "ContractFormKey", c => c.String(maxLength: 200, defaultValueSql: "CONVERT(nvarchar(200), NEWID())"));
            AddColumn("dbo.Invoices", "InvoiceFormFileKey", c => c.String(maxLength: 200, defaultValueSql: "CONVERT(nvarchar(200), NEWID())"));
        }
        
        /// <summary>
        /// Drops in reverse order of Up. Any keys stored in these columns are lost.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.Invoices", "InvoiceFormFileKey");
            DropColumn("dbo.GlobalSettings", "ContractFormKey");
            DropColumn("dbo.GlobalSettings", "RegistrationContractKey");
            DropColumn("dbo.Contracts", "DocFileKey");
        }
    }
}
