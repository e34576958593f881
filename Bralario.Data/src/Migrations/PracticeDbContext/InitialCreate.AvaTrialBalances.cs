/*
 * Defines an Entity Framework 6 code-first migration that creates two tables in the ava schema: an
 * account table and a wide trial balance table. Each table uses an identity bigint primary key and
 * has indexes on its audit user columns. The migrator calls Up to queue the CreateTable operations
 * and turns them into SQL when the migration is applied. The IMigrationMetadata part supplies the
 * migration's id and its before and after model snapshots. EF uses these to decide whether the
 * migration has run and whether the model has changed since. The calls here add indexes but no
 * foreign-key constraints, so the tables are created with no enforced link between them.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCreate : DbMigration
    {
        /// <summary>
        /// Up only queues operations; nothing touches the database until the migrator runs them.
        /// The two tables share no constraint here, so their order of creation does not matter.
        /// Column builders left without a nullable argument produce nullable columns. String
        /// builders left without maxLength become unbounded text columns on SQL Server.
        /// </summary>
        public override void Up()
        {
            // Parent is stored as a name of up to 100 characters, not as an id, so no key links an
            // account to its parent. CreatedBy and LastModifiedBy are required, while CreatedAt
            // and LastModified may be null. A row therefore needs its user ids but can be inserted
            // without timestamps. Each Index call adds a non-unique index, named by convention
            // after its column.
            CreateTable(
                "ava.Account",
                c => new
                    {
                        ID = c.Long(nullable: false, identity: true),
                        Name = c.String(maxLength: 100),
                        Parent = c.String(maxLength: 100),
                        Active = c.Boolean(nullable: false),
                        CreatedAt = c.DateTime(),
                        CreatedBy = c.Long(nullable: false),
                        LastModified = c.DateTime(),
                        LastModifiedBy = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .Index(t => t.CreatedBy)
                .Index(t => t.LastModifiedBy);
            
            // Decimal(18, 4) columns hold at most 14 digits before the point, so the largest is
            // 99,999,999,999,999.9999. The scale-2 columns, such as NetMovement, Budget and the
            // balance totals, allow 16 digits before the point but only two after. A value like
            // 1.2345 keeps all its digits in ActualValue but not in ExpectationValue. Type has no
            // length limit, unlike the other strings. FinancialStatementGroupId, Cycle,
            // PriorPeriodId and ParentId are the only optional ids. Every amount, flag and period
            // column is required, so each insert must supply them. AccountingFirmDateCompleted and
            // ReviewedOn are non-nullable DateTime columns, which map to SQL Server datetime by
            // default. Because datetime starts in the year 1753, an insert must give these a date
            // in that range.
            CreateTable(
                "ava.TrialBalance",
                c => new
                    {
                        ID = c.Long(nullable: false, identity: true),
                        AccountId = c.Long(nullable: false),
                        CurrentPeriod = c.Long(nullable: false),
                        ClientId = c.Long(nullable: false),
                        Level = c.Int(nullable: false),
                        FinancialStatementGroupId = c.Long(),
                        Code = c.String(maxLength: 100),
                        Description = c.String(maxLength: 100),
                        PriorPeriodBalance = c.String(maxLength: 200),
                        Type = c.String(),
                        Adjusteddr = c.String(maxLength: 10),
                        CreatedBy = c.Long(nullable: false),
                        LastModifiedBy = c.Long(nullable: false),
                        NetMovement = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Cycle = c.Long(),
                        PriorPeriodId = c.Long(),
                        ParentId = c.Long(),
                        ReportFormatNumber = c.Long(nullable: false),
                        LinkedToFSGroups = c.Boolean(nullable: false),
                        CreatedAt = c.DateTime(),
                        PeriodId = c.Long(nullable: false),
                        ActualValue = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ExpectationValue = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SelectAutoCorrection = c.Boolean(nullable: false),
                        PercentDev = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Threshold = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Variance = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ExpectationDate = c.DateTime(),
                        LastModified = c.DateTime(),
                        VarTBReport = c.Boolean(nullable: false),
                        PLBSReport = c.Boolean(nullable: false),
                        GrpTrialBalance = c.Boolean(nullable: false),
                        PBRevAdjust = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PBPyReclassAdjust = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PBPyAdj = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PBCYReclassAdjust = c.Decimal(nullable: false, precision: 18, scale: 2),
                        PyQualificationId = c.Long(nullable: false),
                        PBCYAudAdj = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PBNetAudAdj = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CBReconcilAdjustment = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CBReclassification = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CBRiExcessAdjustment = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CBCommGenAdjustment = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CBPLAccuralAdjustment = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CyclicalBalanceTBCurrPeriod = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CyclicalBalanceVarCurrPeriod = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Misstatement = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EffectOfCurrentYM = c.Decimal(nullable: false, precision: 18, scale: 4),
                        pbAmt = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CurrentAmount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        PriorYearBalance = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PriorYearAdjusted = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Budget = c.Decimal(nullable: false, precision: 18, scale: 2),
                        BudgetVariance = c.Decimal(nullable: false, precision: 18, scale: 4),
                        BudgetVariancePercent = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PriorYearVariance = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PriorYearVariancePercent = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Materiality = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ReviewDate = c.DateTime(),
                        OpeningBalance = c.Decimal(nullable: false, precision: 18, scale: 2),
                        OpeningDebit = c.Decimal(nullable: false, precision: 18, scale: 4),
                        OpeningCredit = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PeriodDebit = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PeriodCredit = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ClosingDebit = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ClosingCredit = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ClosingBalance = c.Decimal(nullable: false, precision: 18, scale: 2),
                        AdjustedBalance = c.Decimal(nullable: false, precision: 18, scale: 2),
                        FinalBalance = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Amount01 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount02 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount03 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount04 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount05 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount06 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount07 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount08 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount09 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount10 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount11 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount12 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount13 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount14 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount15 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount16 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount17 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount18 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount19 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount20 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount21 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount22 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount23 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount24 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount25 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount26 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount27 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount28 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount29 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount30 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalAmount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Amount31 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount32 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount33 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount34 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount35 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        GrandTotal = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Amount36 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount37 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount38 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount39 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount40 = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Inactive = c.Boolean(nullable: false),
                        MadeByAccountingFirm = c.String(maxLength: 100),
                        AccountingFirmDateCompleted = c.DateTime(nullable: false),
                        ReviewedBy = c.String(maxLength: 100),
                        ReviewedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .Index(t => t.FinancialStatementGroupId)
                .Index(t => t.AccountId)
                .Index(t => t.CreatedBy)
                .Index(t => t.LastModifiedBy);
            
        }
    }

    public partial class InitialCreate : IMigrationMetadata
    {
        /// <summary>
        /// EF stores this id in the migrations history table to record that the migration has run,
        /// and sorts migrations by it. Changing the string after deployment makes EF see an
        /// unapplied migration with the same operations, so it would try to create the tables
        /// again.
        /// </summary>
        string IMigrationMetadata.Id
        {
            get { return "[date]_InitialCreate"; }
        }
        
        /// <summary>
        /// Returning null means no earlier model snapshot comes with this migration. This fits a
        /// migration that starts from an empty model.
        /// </summary>
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        /// <summary>
        /// The target is the serialized model as it stands after Up, read from this class's
        /// resource set under the key "Target". EF compares it with the current code-first model to
        /// detect pending model changes. If the resource and the operations in Up disagree, the
        /// next scaffolded migration will be built on the wrong starting point.
        /// </summary>
        string IMigrationMetadata.Target
        {
            get { return this.Resources.GetString("Target"); }
        }
    }
}
