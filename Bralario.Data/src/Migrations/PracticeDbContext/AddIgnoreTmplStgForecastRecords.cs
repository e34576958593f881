/*
 * Adds a table annotation on dbo.Forecasts that names a dynamic filter for hiding template stage
 * forecasts, and removes it on rollback. Up and Down mirror each other by swapping the
 * annotation's old and new values. Both calls repeat the same column list, so only the annotation
 * changes between the two states. No column is added, dropped or altered.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Infrastructure.Annotations;
    using System.Data.Entity.Migrations;
    
    public partial class AddIgnoreTmplStgForecastRecords : DbMigration
    {
        /// <summary>
        /// The annotation goes from absent (oldValue null) to the DynamicFilterDefinition type
        /// name, so the model recorded for this table carries the filter.
        /// </summary>
        public override void Up()
        {
            // The columns and their facets are listed exactly as they stand, and must keep
            // matching the mapped Forecast entity.
            AlterTableAnnotations(
                "dbo.Forecasts",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        ClientId = c.Long(nullable: false),
                        StageId = c.Long(nullable: false),
                        Active = c.Boolean(nullable: false),
                        SlowToCloseTyp = c.String(maxLength: 100),
                        SlowToCloseDt = c.DateTime(nullable: false),
                        ValTyp = c.String(maxLength: 100),
                        ValDt = c.DateTime(nullable: false),
                        ProductionEstimate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CreateDt1 = c.DateTime(nullable: false),
                    },
                annotations: new Dictionary<string, AnnotationValues>
                {
                    { "DynamicFilter_Forecast_HideTemplateStageForecasts", new AnnotationValues(oldValue: null, newValue: "EntityFramework.DynamicFilters.DynamicFilterDefinition") },
                });
            
        }
        
        /// <summary>
        /// Reverses Up by setting the same annotation back to null.
        /// </summary>
        public override void Down()
        {
            // The old and new values here are the reverse of those in Up, so applying and then
            // reverting leaves the table with no filter annotation.
            AlterTableAnnotations(
                "dbo.Forecasts",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PracticeId = c.Long(nullable: false),
                        ClientId = c.Long(nullable: false),
                        StageId = c.Long(nullable: false),
                        Active = c.Boolean(nullable: false),
                        SlowToCloseTyp = c.String(maxLength: 100),
                        SlowToCloseDt = c.DateTime(nullable: false),
                        ValTyp = c.String(maxLength: 100),
                        ValDt = c.DateTime(nullable: false),
                        ProductionEstimate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CreateDt1 = c.DateTime(nullable: false),
                    },
                annotations: new Dictionary<string, AnnotationValues>
                {
                    { "DynamicFilter_Forecast_HideTemplateStageForecasts", new AnnotationValues(oldValue: "EntityFramework.DynamicFilters.DynamicFilterDefinition", newValue: null) },
                });
            
        }
    }
}
