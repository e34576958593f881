using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Linq.Expressions;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "Document",
                c => new
                {
                    Id = c.Long(false, true),
                    Guid = c.Long(false),
                    Nickname = c.String(maxLength: 100),
                    Comment = c.String(maxLength: 500),
                    IsDeleted = c.Boolean(false),
                    IsLocked = c.Boolean(false),
                    CreationUserCode = c.String(maxLength: 100),
                    CreationDateTime = c.DateTime(false),
                    ModificationUserCode = c.String(maxLength: 100),
                    ModificationDateTime = c.DateTime(false)
                })
                .PrimaryKey(t => t.Id);

        }

        public override void Down()
        {
        }
    }
}
