/*
 * Creates the S5.Contractor table, the contractor record that other migrations in this namespace
 * extend, rename or trim, and drops it on Down. Up defines the full column set in one CreateTable
 * call. Down removes the CompanyGroupId index before the table.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Contractor : DbMigration
    {
        /// <summary>
        /// Other migrations here change this table. ContractorCigData drops Cig,
        /// ContractorRefactoring renames CountryId to CountryPlaceId, and several add columns such
        /// as StatusOfAdoptionCig and CanCreateFormArtRif57.
        /// </summary>
        public override void Up()
        {
            // Id is a long identity primary key and CompanyGroupId is the only indexed column.
            // Only PaymentTermId, PaymentMethodId and the strings SdCode, Cig, Durc and
            // MuliwareSdCode accept null. Every other column is required, including
            // AcceptanceDate, CancellationDate and their user columns. DiscountPercentage has
            // precision 18 and scale 2, so a value such as 12.50 fits, with up to 16 digits before
            // the point.
            CreateTable(
                "S5.Contractor",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        CompanyGroupId = c.Long(nullable: false),
                        CreationDate = c.DateTime(nullable: false),
                        CreationUser = c.Long(nullable: false),
                        ModificationDate = c.DateTime(nullable: false),
                        ModificationUser = c.Long(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true),
                        Code = c.String(nullable: false, maxLength: 50),
                        Surname = c.String(nullable: false, maxLength: 200),
                        Identifier = c.String(nullable: false, maxLength: 50),
                        Address = c.String(nullable: false, maxLength: 500),
                        ContractorCategoryId = c.Long(nullable: false),
                        PaymentTermId = c.Long(),
                        PaymentMethodId = c.Long(),
                        EditionDate = c.DateTime(nullable: false),
                        EditionUser = c.Long(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        IsCustomer = c.Boolean(nullable: false),
                        IsSupplier = c.Boolean(nullable: false),
                        AuthenticationId = c.Long(nullable: false),
                        CountryId = c.Long(nullable: false),
                        DiscountPercentage = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SdCode = c.String(maxLength: 50),
                        UseCigAndDurc = c.Boolean(nullable: false),
                        UseNegotiatedPrice = c.Boolean(nullable: false),
                        DontUseScadenzario = c.Boolean(nullable: false),
                        AcceptanceDate = c.DateTime(nullable: false),
                        AcceptanceUser = c.Long(nullable: false),
                        CancellationDate = c.DateTime(nullable: false),
                        CancellationUser = c.Long(nullable: false),
                        Cig = c.String(maxLength: 100),
                        Durc = c.String(maxLength: 100),
                        MuliwareSdCode = c.String(maxLength: 50),
                        UseExternalData = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.CompanyGroupId);
            
        }
        
        public override void Down()
        {
            // The index goes first, then the table, the reverse of Up.
            DropIndex("S5.Contractor", new[] { "CompanyGroupId" });
            DropTable("S5.Contractor");
        }
    }
}
