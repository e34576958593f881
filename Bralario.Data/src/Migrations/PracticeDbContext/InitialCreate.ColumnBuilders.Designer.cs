using System.Data.Entity.Migrations.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Builders;
using System.Data.Entity.Migrations.Model;
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        private sealed partial class mz
        {
            internal ez<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> irn(ColumnBuilder c)
            {
                return new ez<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Long(nullable: false, identity: true),
                    c.Long(nullable: false),
                    c.Long(nullable: false),
                    c.Long(nullable: false),
                    c.String(maxLength: 500),
                    c.Long(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false));
            }

            internal fa<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> iro(ColumnBuilder c)
            {
                return new fa<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Long(nullable: false, identity: true),
                    c.Long(nullable: false),
                    c.Long(nullable: false),
                    c.String(maxLength: 500),
                    c.String(maxLength: 500),
                    c.Int(nullable: false),
                    c.String(maxLength: 500),
                    c.String(maxLength: 500),
                    c.String(maxLength: 50),
                    c.Boolean(nullable: false),
                    c.Boolean(nullable: false),
                    c.Long(nullable: false),
                    c.Boolean(nullable: false),
                    c.String(maxLength: 100),
                    c.String(maxLength: 100),
                    c.String(maxLength: 100),
                    c.Long(),
                    c.Boolean(nullable: false),
                    c.DateTime(),
                    c.DateTime(),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false),
                    c.Long());
            }

            internal fb<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> irp(ColumnBuilder c)
            {
                return new fb<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Long(nullable: false, identity: true),
                    c.Long(nullable: false),
                    c.Long(nullable: false),
                    c.Long(nullable: false),
                    c.Long(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false));
            }

            internal fc<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> irq(ColumnBuilder c)
            {
                return new fc<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Long(nullable: false, identity: true),
                    c.Long(nullable: false),
                    c.Long(nullable: false),
                    c.Long(nullable: false),
                    c.Long(nullable: false),
                    c.String(),
                    c.String(maxLength: 200),
                    c.DateTime(nullable: false),
                    c.Boolean(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false));
            }

            internal fd<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> irr(ColumnBuilder c)
            {
                return new fd<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Long(nullable: false, identity: true),
                    c.Long(nullable: false),
                    c.String(maxLength: 100),
                    c.Boolean(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false));
            }

            internal fe<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> irs(ColumnBuilder c)
            {
                return new fe<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Long(nullable: false, identity: true),
                    c.Long(nullable: false),
                    c.String(maxLength: 20),
                    c.String(maxLength: 200),
                    c.Boolean(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false),
                    c.String(maxLength: 100),
                    c.DateTime(nullable: false));
            }
        }
    }
}
