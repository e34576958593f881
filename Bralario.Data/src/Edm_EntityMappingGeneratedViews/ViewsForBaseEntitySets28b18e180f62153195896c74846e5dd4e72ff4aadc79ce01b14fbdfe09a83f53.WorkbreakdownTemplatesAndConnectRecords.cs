/*
 * Supplies ready-made Entity Framework 6 mapping views as Entity SQL text, so the framework can
 * use these strings instead of deriving the views from the model. Each private static method wraps
 * one fixed query in a new DbMappingView and shares no state with the others. From GetView322 on,
 * methods come in pairs over one table: the even-numbered one builds CodeFirstDatabaseSchema store
 * rows from a PracticeDbContext entity set, and the next one reads the matching CodeFirstDatabase
 * store set back into an entity type. In every query the inner SELECT gives each column an alias,
 * and the outer SELECT VALUE passes those aliases by position into a type constructor.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Query view that reads the CodeFirstDatabase.WorkbreakdownStageTemplate store set and
        /// builds one stage template entity per row, passing 19 aliased columns to the constructor.
        /// There is no WHERE clause, so every store row becomes an entity whatever its
        /// OrganisationId or IsActive value.
        /// </summary>
        private static DbMappingView GetView319()
        {
            // The arguments to the type constructor must stay in the declared property order of
            // Bralario.Data.Concrete.WorkbreakdownStageTemplate. Each T1 alias must match a column
            // projected below. If a property is added, renamed or reordered in the model, this
            // string must be regenerated. Otherwise the view no longer fits the mapping and Entity
            // Framework rejects it when the context loads.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing WorkbreakdownStageTemplates\r\n        [Sy" +
                    "nergy5.Data.Concrete.WorkbreakdownStageTemplate](T1.WorkbreakdownStageTemplate" +
                    "_Id, T1.WorkbreakdownStageTemplate_OrganisationId, T1.WorkbreakdownStageTemplat" +
                    "e_WorkBreakdownTemplateId, T1.WorkbreakdownStageTemplate_WorkBreakdownPhaseTemp" +
                    "lateId, T1.WorkbreakdownStageTemplate_Name, T1.WorkbreakdownStageTemplate_Descr" +
                    "iption, T1.WorkbreakdownStageTemplate_ProjectStatusId, T1.WorkbreakdownStageTem" +
                    "plate_FeeTypeId, T1.WorkbreakdownStageTemplate_Fee, T1.WorkbreakdownStageTempla" +
                    "te_CapValue, T1.WorkbreakdownStageTemplate_Color, T1.WorkbreakdownStageTemplate" +
                    "_CostCentreId, T1.WorkbreakdownStageTemplate_DisciplineId, T1.WorkbreakdownStag" +
                    "eTemplate_Sort, T1.WorkbreakdownStageTemplate_IsActive, T1.WorkbreakdownStageTe" +
                    "mplate_CreatedBy, T1.WorkbreakdownStageTemplate_CreatedDate, T1.WorkbreakdownSt" +
                    "ageTemplate_UpdatedBy, T1.WorkbreakdownStageTemplate_UpdatedDate)\r\n    FROM (\r\n" +
                    "        SELECT \r\n            T.Id AS WorkbreakdownStageTemplate_Id, \r\n       " +
                    "     T.OrganisationId AS WorkbreakdownStageTemplate_OrganisationId, \r\n          " +
                    "  T.WorkBreakdownTemplateId AS WorkbreakdownStageTemplate_WorkBreakdownTemplateId" +
                    ", \r\n            T.WorkBreakdownPhaseTemplateId AS WorkbreakdownStageTemplate_" +
                    "WorkBreakdownPhaseTemplateId, \r\n            T.Name AS WorkbreakdownStageTempla" +
                    "te_Name, \r\n            T.Description AS WorkbreakdownStageTemplate_Description, " +
                    "\r\n            T.ProjectStatusId AS WorkbreakdownStageTemplate_ProjectStatusId, " +
                    "\r\n            T.FeeTypeId AS WorkbreakdownStageTemplate_FeeTypeId, \r\n           " +
                    " T.Fee AS WorkbreakdownStageTemplate_Fee, \r\n            T.CapValue AS Workbreakdown" +
                    "StageTemplate_CapValue, \r\n            T.Color AS WorkbreakdownStageTemplate_Colo" +
                    "r, \r\n            T.CostCentreId AS WorkbreakdownStageTemplate_CostCentreId, \r\n    " +
                    "        T.DisciplineId AS WorkbreakdownStageTemplate_DisciplineId, \r\n            T" +
                    ".Sort AS WorkbreakdownStageTemplate_Sort, \r\n            T.IsActive AS Workbreakdow" +
                    "nStageTemplate_IsActive, \r\n            T.CreatedBy AS WorkbreakdownStageTemplate_Cr" +
                    "eatedBy, \r\n            T.CreatedDate AS WorkbreakdownStageTemplate_CreatedDate, \r\n " +
                    "           T.UpdatedBy AS WorkbreakdownStageTemplate_UpdatedBy, \r\n          " +
                    "  T.UpdatedDate AS WorkbreakdownStageTemplate_UpdatedDate, \r\n            True AS" +
                    " _from0\r\n        FROM CodeFirstDatabase.WorkbreakdownStageTemplate AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Query view for phase templates with 13 constructor arguments. It takes the stage
        /// template list, drops the seven columns WorkBreakdownPhaseTemplateId, ProjectStatusId,
        /// FeeTypeId, Fee, CapValue, CostCentreId and DisciplineId, and adds IsDefault right after
        /// IsActive. The result is 19 - 7 + 1 = 13.
        /// </summary>
        private static DbMappingView GetView320()
        {
            // The inner SELECT gives each store column a unique Entity_Property alias, such as
            // T.Sort AS WorkbreakdownPhaseTemplate_Sort, and the outer query reads those aliases
            // from T1. The constructor takes its arguments by position. If Color and Sort were
            // swapped in the argument list, each value would land in the other property, or the
            // view would fail to load if their types differ.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing WorkbreakdownPhaseTemplates\r\n        [Syne" +
                    "rgy5.Data.Concrete.WorkbreakdownPhaseTemplate](T1.WorkbreakdownPhaseTemplate_Id" +
                    ", T1.WorkbreakdownPhaseTemplate_OrganisationId, T1.WorkbreakdownPhaseTemplate_W" +
                    "orkBreakdownTemplateId, T1.WorkbreakdownPhaseTemplate_Name, T1.WorkbreakdownPha" +
                    "seTemplate_Description, T1.WorkbreakdownPhaseTemplate_Color, T1.WorkbreakdownPh" +
                    "aseTemplate_Sort, T1.WorkbreakdownPhaseTemplate_IsActive, T1.WorkbreakdownPhaseT" +
                    "emplate_IsDefault, T1.WorkbreakdownPhaseTemplate_CreatedBy, T1.WorkbreakdownPha" +
                    "seTemplate_CreatedDate, T1.WorkbreakdownPhaseTemplate_UpdatedBy, T1.Workbreakdow" +
                    "nPhaseTemplate_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS Wo" +
                    "rkbreakdownPhaseTemplate_Id, \r\n            T.OrganisationId AS WorkbreakdownPhaseTem" +
                    "plate_OrganisationId, \r\n            T.WorkBreakdownTemplateId AS WorkbreakdownPhaseT" +
                    "emplate_WorkBreakdownTemplateId, \r\n            T.Name AS WorkbreakdownPhaseTemplate_Na" +
                    "me, \r\n            T.Description AS WorkbreakdownPhaseTemplate_Description, \r\n      " +
                    "      T.Color AS WorkbreakdownPhaseTemplate_Color, \r\n            T.Sort AS Workbreak" +
                    "downPhaseTemplate_Sort, \r\n            T.IsActive AS WorkbreakdownPhaseTemplate_IsAct" +
                    "ive, \r\n            T.IsDefault AS WorkbreakdownPhaseTemplate_IsDefault, \r\n            T.C" +
                    "reatedBy AS WorkbreakdownPhaseTemplate_CreatedBy, \r\n            T.CreatedDate AS Work" +
                    "breakdownPhaseTemplate_CreatedDate, \r\n            T.UpdatedBy AS WorkbreakdownPhaseTem" +
                    "plate_UpdatedBy, \r\n            T.UpdatedDate AS WorkbreakdownPhaseTemplate_Updated" +
                    "Date, \r\n            True AS _from0\r\n        FROM CodeFirstDatabase.WorkbreakdownPhaseTe" +
                    "mplate AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Query view for the top-level work breakdown template. It has 10 columns and lacks the
        /// WorkBreakdownTemplateId column that the phase and stage views carry, so here the
        /// template is the row those two point at rather than a child of another template.
        /// </summary>
        private static DbMappingView GetView321()
        {
            // Each row of CodeFirstDatabase.WorkbreakdownTemplate becomes one entity. The constant
            // True AS _from0 is projected by the inner query but is not among the constructor
            // arguments, so it never reaches the entity; with a single source table it has only
            // that one value.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing WorkbreakdownTemplates\r\n        [Synerg" +
                    "y5.Data.Concrete.WorkbreakdownTemplate](T1.WorkbreakdownTemplate_Id, T1.Workbre" +
                    "akdownTemplate_OrganisationId, T1.WorkbreakdownTemplate_Name, T1.WorkbreakdownT" +
                    "emplate_Description, T1.WorkbreakdownTemplate_IsActive, T1.WorkbreakdownTemplat" +
                    "e_IsDefault, T1.WorkbreakdownTemplate_CreatedBy, T1.WorkbreakdownTemplate_Create" +
                    "dDate, T1.WorkbreakdownTemplate_UpdatedBy, T1.WorkbreakdownTemplate_UpdatedDate)" +
                    "\r\n    FROM (\r\n        SELECT \r\n            T.Id AS WorkbreakdownTemplate_Id, \r\n   " +
                    "         T.OrganisationId AS WorkbreakdownTemplate_OrganisationId, \r\n            T.Nam" +
                    "e AS WorkbreakdownTemplate_Name, \r\n            T.Description AS WorkbreakdownTemplat" +
                    "e_Description, \r\n            T.IsActive AS WorkbreakdownTemplate_IsActive, \r\n      " +
                    "      T.IsDefault AS WorkbreakdownTemplate_IsDefault, \r\n            T.CreatedBy AS W" +
                    "orkbreakdownTemplate_CreatedBy, \r\n            T.CreatedDate AS WorkbreakdownTemplate" +
                    "_CreatedDate, \r\n            T.UpdatedBy AS WorkbreakdownTemplate_UpdatedBy, \r\n          " +
                    "  T.UpdatedDate AS WorkbreakdownTemplate_UpdatedDate, \r\n            True AS _from0\r\n   " +
                    "     FROM CodeFirstDatabase.WorkbreakdownTemplate AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Works in the opposite direction to the views above. It reads the
        /// PracticeDbContext.ConnectSessionDetails entity set and constructs
        /// CodeFirstDatabaseSchema.ConnectSessionDetails store rows, which is the form Entity
        /// Framework uses to turn entity changes into writes to the table.
        /// </summary>
        private static DbMappingView GetView322()
        {
            // The argument list runs Id, OrganisationId, ConnectSettingsId, RemoteProviderId,
            // UserName, SessionDetails and then the four audit columns, 10 in all. Note the plural
            // ConnectSettingsId here, while the skipped and synchronised record views use
            // ConnectSettingId. Each name has to match its own model property as it stands.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing ConnectSessionDetails\r\n        [CodeFirst" +
                    "DatabaseSchema.ConnectSessionDetails](T1.ConnectSessionDetails_Id, T1.ConnectSes" +
                    "sionDetails_OrganisationId, T1.ConnectSessionDetails_ConnectSettingsId, T1.Conne" +
                    "ctSessionDetails_RemoteProviderId, T1.ConnectSessionDetails_UserName, T1.Connect" +
                    "SessionDetails_SessionDetails, T1.ConnectSessionDetails_CreatedBy, T1.ConnectSes" +
                    "sionDetails_CreatedDate, T1.ConnectSessionDetails_UpdatedBy, T1.ConnectSessionDe" +
                    "tails_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS ConnectSessi" +
                    "onDetails_Id, \r\n            T.OrganisationId AS ConnectSessionDetails_OrganisationId" +
                    ", \r\n            T.ConnectSettingsId AS ConnectSessionDetails_ConnectSettingsId, \r\n  " +
                    "          T.RemoteProviderId AS ConnectSessionDetails_RemoteProviderId, \r\n      " +
                    "      T.UserName AS ConnectSessionDetails_UserName, \r\n            T.SessionDetails " +
                    "AS ConnectSessionDetails_SessionDetails, \r\n            T.CreatedBy AS ConnectSessionDet" +
                    "ails_CreatedBy, \r\n            T.CreatedDate AS ConnectSessionDetails_CreatedDate, \r" +
                    "\n            T.UpdatedBy AS ConnectSessionDetails_UpdatedBy, \r\n            T.Updated" +
                    "Date AS ConnectSessionDetails_UpdatedDate, \r\n            True AS _from0\r\n        FRO" +
                    "M PracticeDbContext.ConnectSessionDetails AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Query view paired with GetView322. It reads the CodeFirstDatabase.ConnectSessionDetails
        /// table into Bralario.Data.Concrete.ConnectSessionDetails. Both views must list the same
        /// ten columns in the same order.
        /// </summary>
        private static DbMappingView GetView323()
        {
            // Reads CodeFirstDatabase.ConnectSessionDetails, the store set that GetView322
            // describes. A SessionDetails value written through that view therefore comes back
            // into the entity property of the same name, at the same sixth argument position.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing ConnectSessionDetails\r\n        [Bralario." +
                    "Data.Concrete.ConnectSessionDetails](T1.ConnectSessionDetails_Id, T1.ConnectSess" +
                    "ionDetails_OrganisationId, T1.ConnectSessionDetails_ConnectSettingsId, T1.Connec" +
                    "tSessionDetails_RemoteProviderId, T1.ConnectSessionDetails_UserName, T1.ConnectS" +
                    "essionDetails_SessionDetails, T1.ConnectSessionDetails_CreatedBy, T1.ConnectSess" +
                    "ionDetails_CreatedDate, T1.ConnectSessionDetails_UpdatedBy, T1.ConnectSessionDet" +
                    "ails_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS ConnectSession" +
                    "Details_Id, \r\n            T.OrganisationId AS ConnectSessionDetails_OrganisationId, " +
                    "\r\n            T.ConnectSettingsId AS ConnectSessionDetails_ConnectSettingsId, \r\n     " +
                    "       T.RemoteProviderId AS ConnectSessionDetails_RemoteProviderId, \r\n           " +
                    " T.UserName AS ConnectSessionDetails_UserName, \r\n            T.SessionDetails AS Co" +
                    "nnectSessionDetails_SessionDetails, \r\n            T.CreatedBy AS ConnectSessionDetail" +
                    "s_CreatedBy, \r\n            T.CreatedDate AS ConnectSessionDetails_CreatedDate, \r\n    " +
                    "        T.UpdatedBy AS ConnectSessionDetails_UpdatedBy, \r\n            T.UpdatedDate " +
                    "AS ConnectSessionDetails_UpdatedDate, \r\n            True AS _from0\r\n        FROM Code" +
                    "FirstDatabase.ConnectSessionDetails AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Update-direction view for skipped records. It reads the plural
        /// PracticeDbContext.ConnectSkippedRecords entity set and builds rows of the singular
        /// CodeFirstDatabaseSchema.ConnectSkippedRecord store type. The entity set and store set
        /// names differ, so each string keeps its own spelling.
        /// </summary>
        private static DbMappingView GetView324()
        {
            // This view has 11 columns, with RecordDate between RecordExternalId and CreatedBy
            // here and in GetView325. That column is the one difference from the synchronised
            // record pair in GetView326 and GetView327, so these near-identical strings are not
            // interchangeable: 11 arguments here against 10 there.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing ConnectSkippedRecord\r\n        [CodeFirs" +
                    "tDatabaseSchema.ConnectSkippedRecord](T1.ConnectSkippedRecord_Id, T1.ConnectSki" +
                    "ppedRecord_OrganisationId, T1.ConnectSkippedRecord_ConnectSettingId, T1.ConnectS" +
                    "kippedRecord_RecordDataType, T1.ConnectSkippedRecord_RecordId, T1.ConnectSkipped" +
                    "Record_RecordExternalId, T1.ConnectSkippedRecord_RecordDate, T1.ConnectSkippedRe" +
                    "cord_CreatedBy, T1.ConnectSkippedRecord_CreatedDate, T1.ConnectSkippedRecord_Upd" +
                    "atedBy, T1.ConnectSkippedRecord_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n        " +
                    "    T.Id AS ConnectSkippedRecord_Id, \r\n            T.OrganisationId AS ConnectSkipp" +
                    "edRecord_OrganisationId, \r\n            T.ConnectSettingId AS ConnectSkippedRecord_C" +
                    "onnectSettingId, \r\n            T.RecordDataType AS ConnectSkippedRecord_RecordDataT" +
                    "ype, \r\n            T.RecordId AS ConnectSkippedRecord_RecordId, \r\n            T.Re" +
                    "cordExternalId AS ConnectSkippedRecord_RecordExternalId, \r\n            T.RecordDate" +
                    " AS ConnectSkippedRecord_RecordDate, \r\n            T.CreatedBy AS ConnectSkippedRecord" +
                    "_CreatedBy, \r\n            T.CreatedDate AS ConnectSkippedRecord_CreatedDate, \r\n           " +
                    " T.UpdatedBy AS ConnectSkippedRecord_UpdatedBy, \r\n            T.UpdatedDate AS Conne" +
                    "ctSkippedRecord_UpdatedDate, \r\n            True AS _from0\r\n        FROM PracticeDbCo" +
                    "ntext.ConnectSkippedRecords AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Query view for skipped records. It reads CodeFirstDatabase.ConnectSkippedRecord back
        /// into the entity type with the same 11 columns, in the same order, that GetView324
        /// produces.
        /// </summary>
        private static DbMappingView GetView325()
        {
            // The text "-- Constructing ConnectSkippedRecords" after SELECT VALUE is an Entity SQL
            // line comment that runs to the next \r\n, so it has no effect on the query. Removing
            // that \r\n would turn the type constructor into part of the comment and break the
            // query.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing ConnectSkippedRecords\r\n        [Synerg" +
                    "y5.Data.Concrete.ConnectSkippedRecord](T1.ConnectSkippedRecord_Id, T1.ConnectSk" +
                    "ippedRecord_OrganisationId, T1.ConnectSkippedRecord_ConnectSettingId, T1.Connect" +
                    "SkippedRecord_RecordDataType, T1.ConnectSkippedRecord_RecordId, T1.ConnectSkippe" +
                    "dRecord_RecordExternalId, T1.ConnectSkippedRecord_RecordDate, T1.ConnectSkippedR" +
                    "ecord_CreatedBy, T1.ConnectSkippedRecord_CreatedDate, T1.ConnectSkippedRecord_Up" +
                    "datedBy, T1.ConnectSkippedRecord_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n       " +
                    "     T.Id AS ConnectSkippedRecord_Id, \r\n            T.OrganisationId AS ConnectSkip" +
                    "pedRecord_OrganisationId, \r\n            T.ConnectSettingId AS ConnectSkippedRecord_" +
                    "ConnectSettingId, \r\n            T.RecordDataType AS ConnectSkippedRecord_RecordData" +
                    "Type, \r\n            T.RecordId AS ConnectSkippedRecord_RecordId, \r\n            T.Rec" +
                    "ordExternalId AS ConnectSkippedRecord_RecordExternalId, \r\n            T.RecordDate " +
                    "AS ConnectSkippedRecord_RecordDate, \r\n            T.CreatedBy AS ConnectSkippedRecord_" +
                    "CreatedBy, \r\n            T.CreatedDate AS ConnectSkippedRecord_CreatedDate, \r\n          " +
                    "  T.UpdatedBy AS ConnectSkippedRecord_UpdatedBy, \r\n            T.UpdatedDate AS Conn" +
                    "ectSkippedRecord_UpdatedDate, \r\n            True AS _from0\r\n        FROM CodeFirstD" +
                    "atabase.ConnectSkippedRecord AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Update-direction view for synchronised records. It maps the
        /// PracticeDbContext.ConnectSynchronisedRecords entity set to
        /// CodeFirstDatabaseSchema.ConnectSynchronisedRecord store rows with 10 columns.
        /// </summary>
        private static DbMappingView GetView326()
        {
            // This view has the same shape as GetView324 without RecordDate. For example, the
            // sixth argument is RecordExternalId in both, but the seventh is CreatedBy here and
            // RecordDate there. Copying one argument list into the other view would shift every
            // later value by one place.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing ConnectSynchronisedRecord\r\n        [CodeF" +
                    "irstDatabaseSchema.ConnectSynchronisedRecord](T1.ConnectSynchronisedRecord_Id, " +
                    "T1.ConnectSynchronisedRecord_OrganisationId, T1.ConnectSynchronisedRecord_Connec" +
                    "tSettingId, T1.ConnectSynchronisedRecord_RecordDataType, T1.ConnectSynchronisedRe" +
                    "cord_RecordId, T1.ConnectSynchronisedRecord_RecordExternalId, T1.ConnectSynchron" +
                    "isedRecord_CreatedBy, T1.ConnectSynchronisedRecord_CreatedDate, T1.ConnectSynchr" +
                    "onisedRecord_UpdatedBy, T1.ConnectSynchronisedRecord_UpdatedDate)\r\n    FROM (\r\n    " +
                    "    SELECT \r\n            T.Id AS ConnectSynchronisedRecord_Id, \r\n            T" +
                    ".OrganisationId AS ConnectSynchronisedRecord_OrganisationId, \r\n            T.Connec" +
                    "tSettingId AS ConnectSynchronisedRecord_ConnectSettingId, \r\n            T.RecordDat" +
                    "aType AS ConnectSynchronisedRecord_RecordDataType, \r\n            T.RecordId AS Conn" +
                    "ectSynchronisedRecord_RecordId, \r\n            T.RecordExternalId AS ConnectSynchronis" +
                    "edRecord_RecordExternalId, \r\n            T.CreatedBy AS ConnectSynchronisedRecord_Cre" +
                    "atedBy, \r\n            T.CreatedDate AS ConnectSynchronisedRecord_CreatedDate, \r\n      " +
                    "      T.UpdatedBy AS ConnectSynchronisedRecord_UpdatedBy, \r\n            T.UpdatedDat" +
                    "e AS ConnectSynchronisedRecord_UpdatedDate, \r\n            True AS _from0\r\n        FR" +
                    "OM PracticeDbContext.ConnectSynchronisedRecords AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Query view for synchronised records. It reads
        /// CodeFirstDatabase.ConnectSynchronisedRecord into the entity type with the 10 columns
        /// GetView326 lists, in the same order.
        /// </summary>
        private static DbMappingView GetView327()
        {
            // The query is written as one literal rather than a chain of + joined pieces. Joining
            // literals with + yields one constant string, so both layouts hand DbMappingView the
            // same kind of text; only the characters matter, including each \r\n that ends the
            // embedded comment.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing ConnectSynchronisedRecords\r\n        [Bralario.Data.Concrete.ConnectSynchronisedRecord](T1.ConnectSynchronisedRecord_Id, T1.ConnectSynchronisedRecord_OrganisationId, T1.ConnectSynchronisedRecord_ConnectSettingId, T1.ConnectSynchronisedRecord_RecordDataType, T1.ConnectSynchronisedRecord_RecordId, T1.ConnectSynchronisedRecord_RecordExternalId, T1.ConnectSynchronisedRecord_CreatedBy, T1.ConnectSynchronisedRecord_CreatedDate, T1.ConnectSynchronisedRecord_UpdatedBy, T1.ConnectSynchronisedRecord_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS ConnectSynchronisedRecord_Id, \r\n            T.OrganisationId AS ConnectSynchronisedRecord_OrganisationId, \r\n            T.ConnectSettingId AS ConnectSynchronisedRecord_ConnectSettingId, \r\n            T.RecordDataType AS ConnectSynchronisedRecord_RecordDataType, \r\n            T.RecordId AS ConnectSynchronisedRecord_RecordId, \r\n            T.RecordExternalId AS ConnectSynchronisedRecord_RecordExternalId, \r\n            T.CreatedBy AS ConnectSynchronisedRecord_CreatedBy, \r\n            T.CreatedDate AS ConnectSynchronisedRecord_CreatedDate, \r\n            T.UpdatedBy AS ConnectSynchronisedRecord_UpdatedBy, \r\n            T.UpdatedDate AS ConnectSynchronisedRecord_UpdatedDate, \r\n            True AS _from0\r\n        FROM CodeFirstDatabase.ConnectSynchronisedRecord AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Update-direction view for the date dimension. It builds
        /// CodeFirstDatabaseSchema.DateDimension rows from the PracticeDbContext.DateDimensions
        /// entity set.
        /// </summary>
        private static DbMappingView GetView328()
        {
            // There are only three columns: Date, Week and DateInt. Unlike every other table in
            // this class there is no Id or audit column, and since an entity constructor takes
            // every property, the entity key must be one of these three.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing DateDimension\r\n        [CodeFirstData" +
                    "baseSchema.DateDimension](T1.DateDimension_Date, T1.DateDimension_Week, T1.DateD" +
                    "imension_DateInt)\r\n    FROM (\r\n        SELECT \r\n            T.Date AS DateDimensio" +
                    "n_Date, \r\n            T.Week AS DateDimension_Week, \r\n            T.DateInt AS DateD" +
                    "imension_DateInt, \r\n            True AS _from0\r\n        FROM PracticeDbContext.DateDim" +
                    "ensions AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Query view paired with GetView328. It reads the CodeFirstDatabase.DateDimension table
        /// into Bralario.Data.Concrete.DateDimension.
        /// </summary>
        private static DbMappingView GetView329()
        {
            // The arguments run Date, Week, DateInt, the same order GetView328 writes. A row read
            // back therefore fills the same three properties it was built from, with no extra
            // column to add or skip.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing DateDimensions\r\n        [Bralario.Data.C" +
                    "oncrete.DateDimension](T1.DateDimension_Date, T1.DateDimension_Week, T1.DateDime" +
                    "nsion_DateInt)\r\n    FROM (\r\n        SELECT \r\n            T.Date AS DateDimension_Date" +
                    ", \r\n            T.Week AS DateDimension_Week, \r\n            T.DateInt AS DateDimensio" +
                    "n_DateInt, \r\n            True AS _from0\r\n        FROM CodeFirstDatabase.DateDimension " +
                    "AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Update-direction view for dismissed help, from PracticeDbContext.DismissedHelp to
        /// CodeFirstDatabaseSchema.DismissedHelp. Here the entity set keeps the singular name,
        /// unlike ConnectSkippedRecords or DateDimensions, so set names in this class cannot be
        /// inferred from the type name.
        /// </summary>
        private static DbMappingView GetView330()
        {
            // This view has seven columns and, unlike the Connect and template tables, no
            // OrganisationId: rows carry UserName and HelpId instead. The view turns each entity
            // into exactly one row and puts no limit on a repeated UserName and HelpId pair.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing DismissedHelp\r\n        [CodeFirstDatabase" +
                    "Schema.DismissedHelp](T1.DismissedHelp_Id, T1.DismissedHelp_UserName, T1.Dismissed" +
                    "Help_HelpId, T1.DismissedHelp_CreatedBy, T1.DismissedHelp_CreatedDate, T1.Dismiss" +
                    "edHelp_UpdatedBy, T1.DismissedHelp_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n      " +
                    "      T.Id AS DismissedHelp_Id, \r\n            T.UserName AS DismissedHelp_UserName, " +
                    "\r\n            T.HelpId AS DismissedHelp_HelpId, \r\n            T.CreatedBy AS Dismisse" +
                    "dHelp_CreatedBy, \r\n            T.CreatedDate AS DismissedHelp_CreatedDate, \r\n            T.Up" +
                    "datedBy AS DismissedHelp_UpdatedBy, \r\n            T.UpdatedDate AS DismissedHelp_Updat" +
                    "edDate, \r\n            True AS _from0\r\n        FROM PracticeDbContext.DismissedHelp AS " +
                    "T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Query view for dismissed help. It reads the seven CodeFirstDatabase.DismissedHelp
        /// columns in the order GetView330 writes them.
        /// </summary>
        private static DbMappingView GetView331()
        {
            // Every row of the store set becomes one entity, for any user, because the view has no
            // filter on UserName. Narrowing the result to one user has to be done in the query run
            // over this set.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing DismissedHelp\r\n        [Bralario.Data.Concre" +
                    "te.DismissedHelp](T1.DismissedHelp_Id, T1.DismissedHelp_UserName, T1.DismissedHel" +
                    "p_HelpId, T1.DismissedHelp_CreatedBy, T1.DismissedHelp_CreatedDate, T1.DismissedH" +
                    "elp_UpdatedBy, T1.DismissedHelp_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T" +
                    ".Id AS DismissedHelp_Id, \r\n            T.UserName AS DismissedHelp_UserName, \r\n       " +
                    "     T.HelpId AS DismissedHelp_HelpId, \r\n            T.CreatedBy AS DismissedHelp_Cre" +
                    "atedBy, \r\n            T.CreatedDate AS DismissedHelp_CreatedDate, \r\n            T.Updat" +
                    "edBy AS DismissedHelp_UpdatedBy, \r\n            T.UpdatedDate AS DismissedHelp_UpdatedDa" +
                    "te, \r\n            True AS _from0\r\n        FROM CodeFirstDatabase.DismissedHelp AS T\r\n   " +
                    " ) AS T1");
        }
        
        /// <summary>
        /// Update-direction view for folder templates, from PracticeDbContext.FolderTemplate to
        /// CodeFirstDatabaseSchema.FolderTemplate, with 11 columns.
        /// </summary>
        private static DbMappingView GetView332()
        {
            // ParentFolderId is copied as a plain column like the others; the view does not join
            // to the parent row, so a parent and its children are separate rows linked only by
            // that value. The name FolderTermplateType is spelled the same way in both this view
            // and GetView333, and it has to match the model property as written.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing FolderTemplate\r\n        [CodeFirstData" +
                    "baseSchema.FolderTemplate](T1.FolderTemplate_Id, T1.FolderTemplate_OrganisationId" +
                    ", T1.FolderTemplate_ParentFolderId, T1.FolderTemplate_FolderTermplateType, T1.Fo" +
                    "lderTemplate_SecurityLevelId, T1.FolderTemplate_Name, T1.FolderTemplate_IsDefaul" +
                    "tEmailFolder, T1.FolderTemplate_CreatedBy, T1.FolderTemplate_CreatedDate, T1.Fold" +
                    "erTemplate_UpdatedBy, T1.FolderTemplate_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n " +
                    "           T.Id AS FolderTemplate_Id, \r\n            T.OrganisationId AS FolderTem" +
                    "plate_OrganisationId, \r\n            T.ParentFolderId AS FolderTemplate_ParentFolderI" +
                    "d, \r\n            T.FolderTermplateType AS FolderTemplate_FolderTermplateType, \r\n      " +
                    "      T.SecurityLevelId AS FolderTemplate_SecurityLevelId, \r\n            T.Name AS " +
                    "FolderTemplate_Name, \r\n            T.IsDefaultEmailFolder AS FolderTemplate_IsDefaul" +
                    "tEmailFolder, \r\n            T.CreatedBy AS FolderTemplate_CreatedBy, \r\n            T." +
                    "CreatedDate AS FolderTemplate_CreatedDate, \r\n            T.UpdatedBy AS FolderTemplat" +
                    "e_UpdatedBy, \r\n            T.UpdatedDate AS FolderTemplate_UpdatedDate, \r\n            " +
                    "True AS _from0\r\n        FROM PracticeDbContext.FolderTemplate AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Query view paired with GetView332. It reads the CodeFirstDatabase.FolderTemplate table
        /// into Bralario.Data.Concrete.FolderTemplate.
        /// </summary>
        private static DbMappingView GetView333()
        {
            // The 11 arguments are in the same order as GetView332 and end with the four audit
            // columns CreatedBy, CreatedDate, UpdatedBy and UpdatedDate. Every table in this class
            // except DateDimension shares those four columns.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing FolderTemplate\r\n        [Bralario.Data.C" +
                    "oncrete.FolderTemplate](T1.FolderTemplate_Id, T1.FolderTemplate_OrganisationId, " +
                    "T1.FolderTemplate_ParentFolderId, T1.FolderTemplate_FolderTermplateType, T1.Folde" +
                    "rTemplate_SecurityLevelId, T1.FolderTemplate_Name, T1.FolderTemplate_IsDefaultEma" +
                    "ilFolder, T1.FolderTemplate_CreatedBy, T1.FolderTemplate_CreatedDate, T1.FolderTe" +
                    "mplate_UpdatedBy, T1.FolderTemplate_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n      " +
                    "      T.Id AS FolderTemplate_Id, \r\n            T.OrganisationId AS FolderTemplate_" +
                    "OrganisationId, \r\n            T.ParentFolderId AS FolderTemplate_ParentFolderId, \r\n  " +
                    "          T.FolderTermplateType AS FolderTemplate_FolderTermplateType, \r\n           " +
                    " T.SecurityLevelId AS FolderTemplate_SecurityLevelId, \r\n            T.Name AS Folder" +
                    "Template_Name, \r\n            T.IsDefaultEmailFolder AS FolderTemplate_IsDefaultEmai" +
                    "lFolder, \r\n            T.CreatedBy AS FolderTemplate_CreatedBy, \r\n            T.Created" +
                    "Date AS FolderTemplate_CreatedDate, \r\n            T.UpdatedBy AS FolderTemplate_Upda" +
                    "tedBy, \r\n            T.UpdatedDate AS FolderTemplate_UpdatedDate, \r\n            True " +
                    "AS _from0\r\n        FROM CodeFirstDatabase.FolderTemplate AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Update-direction view for the notification stop list, from
        /// PracticeDbContext.NotificationStopList to CodeFirstDatabaseSchema.NotificationStopList.
        /// </summary>
        private static DbMappingView GetView334()
        {
            // There are seven columns: Id, NotificationType, Username and the four audit columns.
            // Like DismissedHelp, the table has no OrganisationId, so each row is tied only to a
            // user and a notification type.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing NotificationStopList\r\n        [CodeFi" +
                    "rstDatabaseSchema.NotificationStopList](T1.NotificationStopList_Id, T1.Notificat" +
                    "ionStopList_NotificationType, T1.NotificationStopList_Username, T1.NotificationS" +
                    "topList_CreatedBy, T1.NotificationStopList_CreatedDate, T1.NotificationStopList_U" +
                    "pdatedBy, T1.NotificationStopList_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n    " +
                    "        T.Id AS NotificationStopList_Id, \r\n            T.NotificationType AS Notif" +
                    "icationStopList_NotificationType, \r\n            T.Username AS NotificationStopList_U" +
                    "sername, \r\n            T.CreatedBy AS NotificationStopList_CreatedBy, \r\n            T" +
                    ".CreatedDate AS NotificationStopList_CreatedDate, \r\n            T.UpdatedBy AS Notifica" +
                    "tionStopList_UpdatedBy, \r\n            T.UpdatedDate AS NotificationStopList_UpdatedDat" +
                    "e, \r\n            True AS _from0\r\n        FROM PracticeDbContext.NotificationStopList AS" +
                    " T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Query view for the stop list. It reads CodeFirstDatabase.NotificationStopList back into
        /// the entity with the same seven columns, in the same order, as GetView334.
        /// </summary>
        private static DbMappingView GetView335()
        {
            // The NotificationType and Username values reach the entity exactly as read. The view
            // adds no filter, so every stop-list row for every user becomes an entity.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing NotificationStopList\r\n        [Synergy" +
                    "5.Data.Concrete.NotificationStopList](T1.NotificationStopList_Id, T1.Notificatio" +
                    "nStopList_NotificationType, T1.NotificationStopList_Username, T1.NotificationSto" +
                    "pList_CreatedBy, T1.NotificationStopList_CreatedDate, T1.NotificationStopList_Upd" +
                    "atedBy, T1.NotificationStopList_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n          " +
                    "  T.Id AS NotificationStopList_Id, \r\n            T.NotificationType AS Notification" +
                    "StopList_NotificationType, \r\n            T.Username AS NotificationStopList_Username" +
                    ", \r\n            T.CreatedBy AS NotificationStopList_CreatedBy, \r\n            T.Created" +
                    "Date AS NotificationStopList_CreatedDate, \r\n            T.UpdatedBy AS NotificationSto" +
                    "pList_UpdatedBy, \r\n            T.UpdatedDate AS NotificationStopList_UpdatedDate, \r\n   " +
                    "         True AS _from0\r\n        FROM CodeFirstDatabase.NotificationStopList AS T\r\n    " +
                    ") AS T1");
        }
        
        /// <summary>
        /// Update-direction view for monthly practice costs. It maps the plural
        /// PracticeDbContext.PracticeMonthlyCosts entity set to
        /// CodeFirstDatabaseSchema.PracticeMonthlyCost store rows.
        /// </summary>
        private static DbMappingView GetView336()
        {
            // Year, Month and Cost are the third, fourth and fifth of nine arguments, after Id and
            // OrganisationId. The view keeps Year and Month as separate columns, combines them
            // into no date and does no arithmetic on Cost, so each value is stored exactly as the
            // entity holds it.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView("\r\n    SELECT VALUE -- Constructing PracticeMonthlyCost\r\n        [CodeFirstDat" +
                    "abaseSchema.PracticeMonthlyCost](T1.PracticeMonthlyCost_Id, T1.PracticeMonthlyCo" +
                    "st_OrganisationId, T1.PracticeMonthlyCost_Year, T1.PracticeMonthlyCost_Month, T1" +
                    ".PracticeMonthlyCost_Cost, T1.PracticeMonthlyCost_CreatedBy, T1.PracticeMonthlyC" +
                    "ost_CreatedDate, T1.PracticeMonthlyCost_UpdatedBy, T1.PracticeMonthlyCost_Updated" +
                    "Date)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS PracticeMonthlyCost_Id, " +
                    "\r\n            T.OrganisationId AS PracticeMonthlyCost_OrganisationId, \r\n            T." +
                    "Year AS PracticeMonthlyCost_Year, \r\n            T.Month AS PracticeMonthlyCost_Month" +
                    ", \r\n            T.Cost AS PracticeMonthlyCost_Cost, \r\n            T.CreatedBy AS Practice" +
                    "MonthlyCost_CreatedBy, \r\n            T.CreatedDate AS PracticeMonthlyCost_CreatedDate, " +
                    "\r\n            T.UpdatedBy AS PracticeMonthlyCost_UpdatedBy, \r\n            T.UpdatedDate" +
                    " AS PracticeMonthlyCost_UpdatedDate, \r\n            True AS _from0\r\n        FROM Practi" +
                    "ceDbContext.PracticeMonthlyCosts AS T\r\n    ) AS T1");
        }
    }
}
