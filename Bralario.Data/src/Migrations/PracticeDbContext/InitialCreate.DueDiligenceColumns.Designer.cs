namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Data.Entity.Migrations.Model;
    using System.Resources;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        private sealed class EntityColumns
        {
            public ColumnModel Id { get; set; }
            public ColumnModel CreatedBy { get; set; }
            public ColumnModel DateCreated { get; set; }
            public ColumnModel ModificationCount { get; set; }
            public ColumnModel Name { get; set; }
            public ColumnModel Description { get; set; }
            public ColumnModel CompanyCIK { get; set; }
            public ColumnModel Active { get; set; }
            public ColumnModel ModifiedBy { get; set; }
            public ColumnModel DateModified { get; set; }
            public ColumnModel InternalReference { get; set; }
            public ColumnModel EntityUploadId { get; set; }
            public ColumnModel EntityUploadReference { get; set; }
            public ColumnModel LastAuditUpdate { get; set; }
        }

        private sealed class AuditLogColumns
        {
            public ColumnModel Id { get; set; }
            public ColumnModel CreatedBy { get; set; }
            public ColumnModel DateCreated { get; set; }
            public ColumnModel AuditTime { get; set; }
            public ColumnModel ModificationCount { get; set; }
            public ColumnModel LoginName { get; set; }
            public ColumnModel UploadTime { get; set; }
            public ColumnModel Data { get; set; }
            public ColumnModel EntityId { get; set; }
        }

        private sealed class AuditUploadColumns
        {
            public ColumnModel Id { get; set; }
            public ColumnModel CreatedBy { get; set; }
            public ColumnModel AuditUploadID { get; set; }
            public ColumnModel ModificationCount { get; set; }
            public ColumnModel EntityUploadId { get; set; }
            public ColumnModel ModifiedBy { get; set; }
            public ColumnModel Active { get; set; }
            public ColumnModel InternalReference { get; set; }
            public ColumnModel StartDate { get; set; }
            public ColumnModel UploadReference { get; set; }
            public ColumnModel LastAuditUpdate { get; set; }
            public ColumnModel ResultCode { get; set; }
        }

        private sealed class DueDiligenceColumns
        {
            public ColumnModel Id { get; set; }
            public ColumnModel CreatedBy { get; set; }
            public ColumnModel ModificationCount { get; set; }
            public ColumnModel DueDiligenceTypeId { get; set; }
            public ColumnModel Active { get; set; }
            public ColumnModel Year { get; set; }
            public ColumnModel Started { get; set; }
            public ColumnModel StartedBy { get; set; }
            public ColumnModel Completed { get; set; }
            public ColumnModel CompletedBy { get; set; }
            public ColumnModel CompletedDateTime { get; set; }
            public ColumnModel InternalReference { get; set; }
            public ColumnModel LastAuditUpdate { get; set; }
        }

        private sealed class DueDiligenceTypeColumns
        {
            public ColumnModel Id { get; set; }
            public ColumnModel CreatedBy { get; set; }
            public ColumnModel ModificationCount { get; set; }
            public ColumnModel Name { get; set; }
            public ColumnModel DocumentRequired { get; set; }
            public ColumnModel NegativeLibrary { get; set; }
            public ColumnModel DDType12 { get; set; }
            public ColumnModel DateModified { get; set; }
            public ColumnModel LUMsg { get; set; }
            public ColumnModel LastUsed { get; set; }
        }

        private sealed class DueDiligenceDetailColumns
        {
            public ColumnModel Id { get; set; }
            public ColumnModel CreatedBy { get; set; }
            public ColumnModel ModificationCount { get; set; }
            public ColumnModel DateModified { get; set; }
            public ColumnModel ProbesPercent { get; set; }
            public ColumnModel ProbesAmount { get; set; }
            public ColumnModel Text1 { get; set; }
            public ColumnModel Text2 { get; set; }
            public ColumnModel Text3 { get; set; }
            public ColumnModel Text4 { get; set; }
            public ColumnModel Amount1 { get; set; }
            public ColumnModel DateTime1 { get; set; }
            public ColumnModel Text5 { get; set; }
            public ColumnModel DateTime2 { get; set; }
            public ColumnModel Text6 { get; set; }
            public ColumnModel DateTime3 { get; set; }
        }

        private static EntityColumns CreateEntityColumns(ColumnBuilder c)
        {
            return new EntityColumns
            {
                Id = c.Long(nullable: false, identity: true),
                CreatedBy = c.Long(nullable: false),
                DateCreated = c.Long(nullable: false),
                ModificationCount = c.Long(),
                Name = c.String(nullable: false, maxLength: 50),
                Description = c.String(maxLength: 500),
                CompanyCIK = c.String(maxLength: 500),
                Active = c.Boolean(nullable: false),
                ModifiedBy = c.Long(nullable: false),
                DateModified = c.Long(),
                InternalReference = c.String(maxLength: 100),
                EntityUploadId = c.DateTime(nullable: false),
                EntityUploadReference = c.String(maxLength: 100),
                LastAuditUpdate = c.DateTime(nullable: false),
            };
        }

        private static AuditLogColumns CreateAuditLogColumns(ColumnBuilder c)
        {
            return new AuditLogColumns
            {
                Id = c.Long(nullable: false, identity: true),
                CreatedBy = c.Long(nullable: false),
                DateCreated = c.Long(nullable: false),
                AuditTime = c.Long(nullable: false),
                ModificationCount = c.Long(nullable: false),
                LoginName = c.String(maxLength: 100),
                UploadTime = c.DateTime(nullable: false),
                Data = c.String(maxLength: 100),
                EntityId = c.DateTime(nullable: false),
            };
        }

        private static AuditUploadColumns CreateAuditUploadColumns(ColumnBuilder c)
        {
            return new AuditUploadColumns
            {
                Id = c.Long(nullable: false, identity: true),
                CreatedBy = c.Long(nullable: false),
                AuditUploadID = c.Guid(nullable: false),
                ModificationCount = c.Long(nullable: false),
                EntityUploadId = c.Long(nullable: false),
                ModifiedBy = c.Long(nullable: false),
                Active = c.Boolean(nullable: false),
                InternalReference = c.String(maxLength: 100),
                StartDate = c.DateTime(nullable: false),
                UploadReference = c.String(maxLength: 100),
                LastAuditUpdate = c.DateTime(nullable: false),
                ResultCode = c.Long(),
            };
        }

        private static DueDiligenceColumns CreateDueDiligenceColumns(ColumnBuilder c)
        {
            return new DueDiligenceColumns
            {
                Id = c.Long(nullable: false, identity: true),
                CreatedBy = c.Long(nullable: false),
                ModificationCount = c.Long(nullable: false),
                DueDiligenceTypeId = c.Long(nullable: false),
                Active = c.Boolean(nullable: false),
                Year = c.Int(nullable: false),
                Started = c.DateTime(),
                StartedBy = c.DateTime(),
                Completed = c.DateTime(),
                CompletedBy = c.String(maxLength: 100),
                CompletedDateTime = c.DateTime(nullable: false),
                InternalReference = c.String(maxLength: 100),
                LastAuditUpdate = c.DateTime(nullable: false),
            };
        }

        private static DueDiligenceTypeColumns CreateDueDiligenceTypeColumns(ColumnBuilder c)
        {
            return new DueDiligenceTypeColumns
            {
                Id = c.Long(nullable: false, identity: true),
                CreatedBy = c.Long(nullable: false),
                ModificationCount = c.Long(nullable: false),
                Name = c.String(nullable: false, maxLength: 100),
                DocumentRequired = c.Boolean(nullable: false),
                NegativeLibrary = c.Boolean(nullable: false),
                DDType12 = c.String(maxLength: 100),
                DateModified = c.DateTime(nullable: false),
                LUMsg = c.String(maxLength: 100),
                LastUsed = c.DateTime(nullable: false),
            };
        }

        private static DueDiligenceDetailColumns CreateDueDiligenceDetailColumns(ColumnBuilder c)
        {
            return new DueDiligenceDetailColumns
            {
                Id = c.Long(nullable: false, identity: true),
                CreatedBy = c.Long(nullable: false),
                ModificationCount = c.Long(nullable: false),
                DateModified = c.DateTime(nullable: false),
                ProbesPercent = c.Decimal(nullable: false, precision: 18, scale: 4),
                ProbesAmount = c.Long(nullable: false),
                Text1 = c.String(maxLength: 200),
                Text2 = c.String(maxLength: 50),
                Text3 = c.String(maxLength: 100),
                Text4 = c.String(maxLength: 100),
                Amount1 = c.Decimal(nullable: false, precision: 18, scale: 4),
                DateTime1 = c.DateTime(),
                Text5 = c.String(maxLength: 100),
                DateTime2 = c.DateTime(nullable: false),
                Text6 = c.String(maxLength: 100),
                DateTime3 = c.DateTime(nullable: false),
            };
        }
    }
}
