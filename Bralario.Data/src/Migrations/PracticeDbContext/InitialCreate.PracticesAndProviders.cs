namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitialCreate));
        
        string IMigrationMetadata.Id
        {
            get { return "201112051138120_InitialCreate"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.TargetGroups",
                c => new
                    {
                        TargetGroupId = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        Name = c.String(nullable: false, maxLength: 50),
                        Flow = c.String(maxLength: 10),
                        CreatedOn = c.DateTime(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                        IsDeleted = c.Boolean(nullable: false),
                        IsArchived = c.Boolean(nullable: false),
                        TSA = c.Boolean(nullable: false),
                        PracticeTargetCode = c.String(maxLength: 100),
                        AliasClass = c.String(maxLength: 10),
                        Heading = c.String(maxLength: 100),
                        Text = c.String(maxLength: 1000),
                        EffectiveDate = c.DateTime(nullable: false),
                        TextTargetedTo = c.String(maxLength: 100),
                        LastRevisionDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.TargetGroupId);
            
            CreateTable(
                "dbo.TargetSpecialtyPracticeTypes",
                c => new
                    {
                        TargetSpecialtyPracticeTypeId = c.Long(nullable: false, identity: true),
                        PracticeTypeRefId = c.Long(nullable: false),
                        TargetGroupId = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.TargetSpecialtyPracticeTypeId)
                .ForeignKey("dbo.PracticeTypeRefs", t => t.PracticeTypeRefId, cascadeDelete: true)
                .ForeignKey("dbo.TargetGroups", t => t.TargetGroupId, cascadeDelete: true)
                .Index(t => t.PracticeTypeRefId)
                .Index(t => t.TargetGroupId);
            
            CreateTable(
                "dbo.PracticeTypeRefs",
                c => new
                    {
                        PracticeTypeRefId = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        TenantId = c.Long(),
                        Name = c.String(nullable: false, maxLength: 100),
                        Description = c.String(maxLength: 100),
                        IsActive = c.Boolean(nullable: false),
                        IsArchived = c.Boolean(nullable: false, defaultValue: false),
                        CreatedOn = c.DateTime(nullable: false, precision: 0),
                        CreatedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false, precision: 0),
                        LastModifiedById = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.PracticeTypeRefId);
            
            CreateTable(
                "dbo.PubHlth_HPSAs",
                c => new
                    {
                        PubHlth_HPSAId = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        Type = c.String(maxLength: 100),
                        Status = c.String(maxLength: 100),
                        HPSAScore = c.Int(),
                        HPSAIdentificationNumber = c.Long(nullable: false),
                        IsResubmission = c.Boolean(nullable: false),
                        Population = c.Decimal(nullable: false, precision: 18, scale: 2),
                        HPSAName = c.String(maxLength: 100),
                        IsFacilitySite = c.Boolean(nullable: false),
                        ProviderPercentage = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Designation = c.String(maxLength: 100),
                        NumberOfFTEProvidersNeeded = c.Decimal(precision: 18, scale: 2),
                        NumberOfBedsNeeded = c.Int(),
                        WithdrawnDate = c.DateTime(nullable: false),
                        LastRevisionDate = c.DateTime(),
                        DesignationBeginDate = c.DateTime(nullable: false),
                        DesignationEndDate = c.DateTime(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        CreatedOn = c.DateTime(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.PubHlth_HPSAId)
                .ForeignKey("dbo.Practices", t => t.PracticeId, cascadeDelete: true)
                .Index(t => t.PracticeId);
            
            CreateTable(
                "dbo.Practices",
                c => new
                    {
                        PracticeId = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        EducationInstitutionId = c.Long(nullable: false),
                        PracticeName = c.String(nullable: false, maxLength: 150),
                        StreetAddress1 = c.String(maxLength: 50),
                        StreetAddress2 = c.String(maxLength: 50),
                        City = c.String(maxLength: 50),
                        StateId = c.Long(),
                        CountyId = c.Long(),
                        Zip = c.String(maxLength: 50),
                        HashZip = c.String(maxLength: 100),
                        IsMailingAddressSame = c.Boolean(nullable: false),
                        MailingAddressStreet1 = c.String(maxLength: 50),
                        MailingAddressStreet2 = c.String(maxLength: 50),
                        MailingAddressCityId = c.Long(),
                        MailingAddressStateId = c.Long(),
                        MailingAddressZipCode = c.String(maxLength: 50),
                        HashMailingAddressZipCode = c.String(maxLength: 100),
                        Country = c.String(maxLength: 50),
                        ContactPerson = c.String(maxLength: 100),
                        Telephone = c.String(maxLength: 50),
                        Fax = c.String(maxLength: 50),
                        Email = c.String(maxLength: 100),
                        URL = c.String(maxLength: 200),
                        IsArchived = c.Boolean(nullable: false),
                        CreatedOn = c.DateTime(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                        FLAgencyId = c.Long(nullable: false),
                        FLHRSA_SiteName = c.String(maxLength: 50),
                        TrainingProgramTypeId = c.Long(nullable: false),
                        LicenseNumber = c.String(maxLength: 50),
                        LastInspectionDate = c.DateTime(nullable: false),
                        Status = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PracticeId)
                .ForeignKey("dbo.States", t => t.MailingAddressStateId)
                .ForeignKey("dbo.Institutions", t => t.EducationInstitutionId)
                .Index(t => t.EducationInstitutionId)
                .Index(t => t.MailingAddressStateId);
            
            CreateTable(
                "dbo.States",
                c => new
                    {
                        StateId = c.Long(nullable: false, identity: true),
                        CountryId = c.Long(nullable: false),
                        Code = c.String(nullable: false, maxLength: 2),
                        Name = c.String(nullable: false),
                    })
                .PrimaryKey(t => t.StateId);
            
            CreateTable(
                "dbo.Countries",
                c => new
                    {
                        CountryId = c.Long(nullable: false, identity: true),
                        Code = c.String(nullable: false, maxLength: 3),
                        Name = c.String(nullable: false),
                        RegionId = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.CountryId);
            
            CreateTable(
                "dbo.Institutions",
                c => new
                    {
                        InstitutionId = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        CountryId = c.Long(),
                        TypeId = c.Long(),
                        Name = c.String(nullable: false),
                        IsAmerican = c.Boolean(nullable: false),
                        IsCommunityBased = c.Boolean(nullable: false),
                        IsCoreHealthProfessionSchool = c.Boolean(nullable: false),
                        AHECSInstitutionCode = c.Int(),
                        IsMedicalInstitution = c.Boolean(),
                        StreetAddress = c.String(nullable: false, maxLength: 150),
                        City = c.String(nullable: false, maxLength: 50),
                        Zip = c.String(nullable: false, maxLength: 50),
                        HashZip = c.String(),
                        Phone = c.String(maxLength: 30),
                        Fax = c.String(maxLength: 30),
                        Website = c.String(),
                        UGME = c.Boolean(nullable: false),
                        GME = c.Boolean(nullable: false),
                        PostdoctoralTraining = c.Boolean(nullable: false),
                        Undergrad = c.Boolean(nullable: false),
                        Graduate = c.Boolean(nullable: false),
                        MetropolitanStatisticalAreaId = c.Long(nullable: false),
                        HspcAccredited = c.Boolean(nullable: false),
                        Pa = c.Boolean(),
                        Statistical = c.Boolean(),
                        Pc = c.Boolean(),
                        Ps = c.Boolean(),
                        Obgyn = c.Boolean(),
                        NationalUrbanRuralCode = c.Int(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                        StateId = c.Long(nullable: false),
                        AHECSStateCode = c.Long(),
                        CountyId = c.Long(nullable: false),
                        CityId = c.Long(),
                        Status = c.Int(nullable: false),
                        Email = c.String(),
                        ProgramDirector = c.String(),
                    })
                .PrimaryKey(t => t.InstitutionId)
                .ForeignKey("dbo.Countries", t => t.CountryId)
                .Index(t => t.CountryId);
            
            CreateTable(
                "dbo.FL_GroupFacilityType",
                c => new
                    {
                        FL_GroupFacilityTypeId = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        BrokerName = c.String(maxLength: 20),
                        GroupNumber = c.String(maxLength: 20),
                        FacilityName = c.String(maxLength: 50),
                        Address = c.String(maxLength: 50),
                        CityId = c.Long(),
                        County = c.String(maxLength: 15),
                        Zip = c.String(maxLength: 20),
                        PhoneNumber = c.String(maxLength: 30),
                        AHCAHSQANumber = c.String(maxLength: 50),
                        AHCAContactPerson = c.String(maxLength: 75),
                        IsDeleted = c.Boolean(nullable: false),
                        CreatedOn = c.DateTime(nullable: false),
                        CreatedById = c.String(maxLength: 128),
                        LastModifiedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 128),
                    })
                .PrimaryKey(t => t.FL_GroupFacilityTypeId)
                .ForeignKey("dbo.Practices", t => t.PracticeId, cascadeDelete: true)
                .Index(t => t.PracticeId);
            
            CreateTable(
                "dbo.FL_AHCA_ESD",
                c => new
                    {
                        FL_AHCA_ESDId = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        FacilityName = c.String(maxLength: 100),
                        Address = c.String(maxLength: 150),
                        AHCALicenseNumber = c.Long(),
                        ESDType = c.String(maxLength: 300),
                        Status = c.Int(nullable: false),
                        MedicareNumber = c.String(maxLength: 100),
                        IsDeleted = c.Boolean(nullable: false),
                        CreatedOn = c.DateTime(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.FL_AHCA_ESDId)
                .ForeignKey("dbo.Practices", t => t.PracticeId, cascadeDelete: true)
                .Index(t => t.PracticeId);
            
            CreateTable(
                "dbo.FL_Z2PracticeSites",
                c => new
                    {
                        FL_Z2PracticeSitesId = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        SiteName = c.String(nullable: false, maxLength: 150),
                        Address = c.String(maxLength: 150),
                        CityId = c.Long(nullable: false),
                        Telephone = c.String(maxLength: 30),
                        Contact = c.String(maxLength: 100),
                        IsActive = c.Boolean(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                        IsRefused = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.FL_Z2PracticeSitesId)
                .ForeignKey("dbo.Practices", t => t.PracticeId, cascadeDelete: true)
                .Index(t => t.PracticeId);
            
            CreateTable(
                "dbo.FL_MQA_DBPRMitigationProgram",
                c => new
                    {
                        FL_MQA_DBPRMitigationProgramId = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        PersonFirstName = c.String(maxLength: 30),
                        PersonMiddleName = c.String(maxLength: 30),
                        PersonLastName = c.String(maxLength: 30),
                        PersonProfessionId = c.Long(),
                        PersonLicenseNumber = c.String(maxLength: 50),
                        IsDeleted = c.Boolean(nullable: false),
                        CreatedOn = c.DateTime(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.FL_MQA_DBPRMitigationProgramId)
                .ForeignKey("dbo.Practices", t => t.PracticeId, cascadeDelete: true)
                .Index(t => t.PracticeId);
            
            CreateTable(
                "dbo.DegreeTypeRefs",
                c => new
                    {
                        DegreeTypeRefId = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        Code = c.String(nullable: false, maxLength: 10),
                        Name = c.String(nullable: false, maxLength: 50),
                        Abbreviation = c.String(maxLength: 30),
                        IsActive = c.Boolean(nullable: false),
                        IsArchived = c.Boolean(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.DegreeTypeRefId);
            
            CreateTable(
                "dbo.LicenseTypeRefs",
                c => new
                    {
                        LicenseTypeRefId = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        Code = c.String(nullable: false, maxLength: 10),
                        Name = c.String(nullable: false, maxLength: 50),
                        Abbreviation = c.String(maxLength: 30),
                        IsActive = c.Boolean(nullable: false),
                        IsArchived = c.Boolean(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.LicenseTypeRefId);
            
            CreateTable(
                "dbo.PracticeFundings",
                c => new
                    {
                        PracticeFundingId = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        PracticeId = c.Long(nullable: false),
                        FundingSourceId = c.Long(nullable: false),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        FiscalYear = c.Long(nullable: false),
                        Comments = c.String(maxLength: 200),
                        CreatedById = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.PracticeFundingId);
            
            CreateTable(
                "dbo.PracticeSpecialties",
                c => new
                    {
                        PracticeSpecialtyId = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        PracticeId = c.Long(nullable: false),
                        SpecialtyName = c.String(maxLength: 100),
                        SpecialtyCode = c.String(maxLength: 10),
                        IsPrimary = c.Boolean(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.PracticeSpecialtyId);
            
            CreateTable(
                "dbo.PracticeProviders",
                c => new
                    {
                        PracticeProviderId = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        PracticeId = c.Long(nullable: false),
                        ProviderId = c.Long(nullable: false),
                        ProfessionId = c.Long(),
                        SpecialtyId = c.Long(),
                        DegreeTypeRefId = c.Long(),
                        IsPrimaryCare = c.Boolean(nullable: false),
                        IsTeaching = c.Boolean(nullable: false),
                        IsPreceptor = c.Boolean(nullable: false),
                        IsFullTime = c.Boolean(nullable: false),
                        IsAcceptingMedicaid = c.Boolean(nullable: false),
                        IsAcceptingMedicare = c.Boolean(nullable: false),
                        StartDate = c.DateTime(),
                        EndDate = c.DateTime(),
                        LicenseTypeRefId = c.Long(),
                        HoursPerWeek = c.Int(),
                        IsDeleted = c.Boolean(nullable: false),
                        FTE = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CreatedById = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.PracticeProviderId);
            
            CreateTable(
                "dbo.PracticeServices",
                c => new
                    {
                        PracticeServiceId = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        Name = c.String(maxLength: 100),
                        IsInpatient = c.Boolean(nullable: false),
                        IsOutpatient = c.Boolean(nullable: false),
                        IsEmergency = c.Boolean(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        CreatedById = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        LastModifiedById = c.String(maxLength: 100),
                        LastModifiedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.PracticeServiceId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.FL_MQA_DBPRMitigationProgram", "PracticeId", "dbo.Practices");
            DropForeignKey("dbo.FL_Z2PracticeSites", "PracticeId", "dbo.Practices");
            DropForeignKey("dbo.FL_AHCA_ESD", "PracticeId", "dbo.Practices");
            DropForeignKey("dbo.FL_GroupFacilityType", "PracticeId", "dbo.Practices");
            DropForeignKey("dbo.PubHlth_HPSAs", "PracticeId", "dbo.Practices");
            DropForeignKey("dbo.Practices", "EducationInstitutionId", "dbo.Institutions");
            DropForeignKey("dbo.Institutions", "CountryId", "dbo.Countries");
            DropForeignKey("dbo.Practices", "MailingAddressStateId", "dbo.States");
            DropForeignKey("dbo.TargetSpecialtyPracticeTypes", "TargetGroupId", "dbo.TargetGroups");
            DropForeignKey("dbo.TargetSpecialtyPracticeTypes", "PracticeTypeRefId", "dbo.PracticeTypeRefs");
            DropIndex("dbo.FL_MQA_DBPRMitigationProgram", new[] { "PracticeId" });
            DropIndex("dbo.FL_Z2PracticeSites", new[] { "PracticeId" });
            DropIndex("dbo.FL_AHCA_ESD", new[] { "PracticeId" });
            DropIndex("dbo.FL_GroupFacilityType", new[] { "PracticeId" });
            DropIndex("dbo.Institutions", new[] { "CountryId" });
            DropIndex("dbo.Practices", new[] { "MailingAddressStateId" });
            DropIndex("dbo.Practices", new[] { "EducationInstitutionId" });
            DropIndex("dbo.PubHlth_HPSAs", new[] { "PracticeId" });
            DropIndex("dbo.TargetSpecialtyPracticeTypes", new[] { "TargetGroupId" });
            DropIndex("dbo.TargetSpecialtyPracticeTypes", new[] { "PracticeTypeRefId" });
            DropTable("dbo.PracticeServices");
            DropTable("dbo.PracticeProviders");
            DropTable("dbo.PracticeSpecialties");
            DropTable("dbo.PracticeFundings");
            DropTable("dbo.LicenseTypeRefs");
            DropTable("dbo.DegreeTypeRefs");
            DropTable("dbo.FL_MQA_DBPRMitigationProgram");
            DropTable("dbo.FL_Z2PracticeSites");
            DropTable("dbo.FL_AHCA_ESD");
            DropTable("dbo.FL_GroupFacilityType");
            DropTable("dbo.Institutions");
            DropTable("dbo.Countries");
            DropTable("dbo.States");
            DropTable("dbo.Practices");
            DropTable("dbo.PubHlth_HPSAs");
            DropTable("dbo.PracticeTypeRefs");
            DropTable("dbo.TargetSpecialtyPracticeTypes");
            DropTable("dbo.TargetGroups");
        }
    }
}
