/*
 * Creates three S5 tables, Employee, EmployeeDocument and Company, on Up and drops them in reverse
 * creation order on Down. The tables declare no foreign keys, so links such as
 * EmployeeDocument.EmployeeId or Company.ParentCompanyId are plain long columns that the database
 * does not check. Unlike the contractor tables in this namespace, the creation and modification
 * users here are optional strings of up to 100 characters rather than required longs, and no table
 * has a RowVersion column.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            // Employee is indexed on Code rather than CompanyGroupId, and this is the only index
            // the migration creates. ContractEndDate is the only nullable date, so a contract can
            // be stored without an end date. The four salary and cost columns have precision 18
            // and scale 4, giving 14 digits before the point, so a rate such as 18.3750 keeps all
            // four decimals.
            CreateTable(
                "S5.Employee",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        AuthenticationId = c.Long(nullable: false),
                        CompanyGroupId = c.Long(nullable: false),
                        CompanyId = c.Long(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        Code = c.String(nullable: false, maxLength: 50),
                        Surname = c.String(nullable: false, maxLength: 200),
                        RegistrationNumber = c.Long(nullable: false),
                        MonthlySalary = c.Decimal(nullable: false, precision: 18, scale: 4),
                        HourlySalary = c.Decimal(nullable: false, precision: 18, scale: 4),
                        AbbsenceHourlyCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        OvertimeHourlyCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ContractStartDate = c.DateTime(nullable: false),
                        ContractEndDate = c.DateTime(),
                        IsExternal = c.Boolean(nullable: false),
                        CreationUser = c.String(maxLength: 100),
                        CreationDate = c.DateTime(nullable: false),
                        ModificationUser = c.String(maxLength: 100),
                        ModificationDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.Code);
            
            // FileGuid is a required Guid stored next to an optional FileName of up to 50
            // characters. DocumentNumber, Notes, DocumentTypeId and ExpirationDate are optional,
            // while DocumentDate, IsActive and IsPrivate are required. No index is declared, so
            // lookups by EmployeeId are not backed by one.
            CreateTable(
                "S5.EmployeeDocument",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        EmployeeId = c.Long(nullable: false),
                        DocumentNumber = c.String(maxLength: 50),
                        DocumentDate = c.DateTime(nullable: false),
                        FileName = c.String(maxLength: 50),
                        FileGuid = c.Guid(nullable: false),
                        Notes = c.String(maxLength: 500),
                        DocumentTypeId = c.Long(),
                        ExpirationDate = c.DateTime(),
                        CompanyGroupId = c.Long(nullable: false),
                        AuthenticationId = c.Long(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        IsPrivate = c.Boolean(nullable: false),
                        CreationUser = c.String(maxLength: 100),
                        CreationDate = c.DateTime(nullable: false),
                        ModificationUser = c.String(maxLength: 100),
                        ModificationDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Company has only its primary key and no secondary index. Most references, such as
            // parent company, category, payment, bank, country, province, price list, agent, zone,
            // sector, carrier and warehouse, are nullable longs, but AuthenticationId and
            // CurrencyId are required. Name is required with up to 225 characters and
            // DiscountPercentage keeps 2 decimal places. AcceptanceDate and CancellationDate are
            // nullable here, unlike on S5.Contractor.
            CreateTable(
                "S5.Company",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        CompanyGroupId = c.Long(nullable: false),
                        ParentCompanyId = c.Long(),
                        CategoryId = c.Long(),
                        PaymentTermId = c.Long(),
                        PaymentMethodId = c.Long(),
                        BankId = c.Long(),
                        EmailAddress = c.String(maxLength: 100),
                        CountryId = c.Long(),
                        ProvinceId = c.Long(),
                        Name = c.String(nullable: false, maxLength: 225),
                        VatNumber = c.String(maxLength: 50),
                        Address = c.String(maxLength: 500),
                        PostalCode = c.String(maxLength: 50),
                        AuthenticationId = c.Long(nullable: false),
                        CurrencyId = c.Long(nullable: false),
                        PriceListId = c.Long(),
                        AgentId = c.Long(),
                        ZoneId = c.Long(),
                        SectorId = c.Long(),
                        CarrierId = c.Long(),
                        WarehouseId = c.Long(),
                        IsActive = c.Boolean(nullable: false),
                        Phone = c.String(maxLength: 100),
                        Type = c.Long(nullable: false),
                        IsCustomer = c.Boolean(nullable: false),
                        WebSite = c.String(maxLength: 100),
                        IsSupplier = c.Boolean(nullable: false),
                        DiscountPercentage = c.Decimal(nullable: false, precision: 18, scale: 2),
                        UseNegotiatedPrice = c.Boolean(nullable: false),
                        UseExternalData = c.Boolean(nullable: false),
                        IsPrivate = c.Boolean(nullable: false),
                        AcceptanceDate = c.DateTime(),
                        CancellationDate = c.DateTime(),
                        CreationUser = c.String(maxLength: 100),
                        CreationDate = c.DateTime(nullable: false),
                        ModificationUser = c.String(maxLength: 100),
                        ModificationDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            // The Code index is removed before S5.Employee is dropped, and the tables go in the
            // reverse of creation order. With no foreign keys declared, this order mirrors Up
            // rather than being forced by constraints.
            DropIndex("S5.Employee", new[] { "Code" });
            DropTable("S5.Company");
            DropTable("S5.EmployeeDocument");
            DropTable("S5.Employee");
        }
    }
}
