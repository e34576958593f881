/*
 * Removes the NEWID-based default from the three key columns that MassGoogleDriveToStorage0
 * created with it. The 200-character limit stays. Down restores the same default expression.
 */
using System;
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    /// <summary>
    /// Удаляем default-значение для колонок ключей
    /// </summary>
    public partial class MassGoogleDriveToStorage2 : DbMigration
    {
        public override void Up()
        {
            // Keys already stored by the default stay in place. Only rows inserted later no longer
            // get a generated value from the database.
            AlterColumn("dbo.Invoices", "InvoiceFormFileKey", c => c.String(maxLength: 200));
            AlterColumn("dbo.GlobalSettings", "ContractFormKey", c => c.String(maxLength: 200));
            AlterColumn("dbo.GlobalSettings", "RegistrationContractKey", c => c.String(maxLength: 200));
        }
        
        public override void Down()
        {
            // Putting the default back only affects later inserts. Existing NULL keys stay NULL.
            AlterColumn("dbo.GlobalSettings", "RegistrationContractKey", c => c.String(maxLength: 200, defaultValueSql: "CONVERT(nvarchar(200), NEWID())"));
            AlterColumn("dbo.GlobalSettings", "ContractFormKey", c => c.String(maxLength: 200, defaultValueSql: "CONVERT(nvarchar(200), NEWID())"));
            AlterColumn("dbo.Invoices", "InvoiceFormFileKey", c => c.String(maxLength: 200, defaultValueSql: "CONVERT(nvarchar(200), NEWID())"));
        }
    }
}
