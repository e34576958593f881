/*
 * Creates the dbo.Offices table with an identity key, a name, an organisation link, hour, rate and
 * account fields, and a required link to dbo.Addresses, and drops it again on downgrade. Up builds
 * the table, primary key, foreign key and index in one fluent chain, and Down removes them in the
 * reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddNewTableOffice : DbMigration
    {
        public override void Up()
        {
            // Name is the only required text column. OrganisationId is a nullable long with no key
            // here; UpdateOfficeTable adds that key later. AddressId is required, so each office
            // row must point at an existing address row.
            CreateTable(
                "dbo.Offices",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 150),
                        OrganisationId = c.Long(),
                        OwnerWorkingHours = c.String(maxLength: 20),
                        EmployeeWorkingHours = c.String(maxLength: 20),
                        OwnerPersonalHourlyRate = c.String(maxLength: 20),
                        Secretary = c.String(maxLength: 20),
                        LumpSum = c.String(maxLength: 20),
                        DataStandardVersion = c.String(maxLength: 20),
                        VerificationStandardVersion = c.String(maxLength: 20),
                        Price = c.String(maxLength: 20),
                        ContactPerson = c.String(maxLength: 50),
                        RegistrationAuthority = c.String(maxLength: 50),
                        PhotoChamber = c.String(maxLength: 50),
                        DatevauftragsId = c.String(maxLength: 50),
                        DatevnummerMandant = c.String(maxLength: 100),
                        DatevnummerBeraterV1 = c.String(maxLength: 100),
                        DatevnummerBeraterV2 = c.String(maxLength: 100),
                        DatevnummerBeraterV3 = c.String(maxLength: 100),
                        AddressId = c.Long(nullable: false),
                        Inactive = c.Boolean(nullable: false),
                        TheCountOfImmobilien = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Addresses", t => t.AddressId)
                .Index(t => t.AddressId);
            
        }
        
        /// <summary>
        /// The foreign key and the index are dropped before the table, reversing the order in which
        /// Up created them.
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.Offices", "AddressId", "dbo.Addresses");
            DropIndex("dbo.Offices", new[] { "AddressId" });
            DropTable("dbo.Offices");
        }
    }
}
