/*
 * Declares work-breakdown steps for financial import. It creates a phase for a project with an
 * optional onCreated callback, creates stages from import rows and returns row and stage pairs,
 * and adjusts stage status from project status.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImportFinancialsWorkbreakdownService
    {
        Phase CreatePhase(long organisationId, Project project, Action<Phase> onCreated = null);
        List<Tuple<ImportFinancialsRow, Stage>> ImportStages(long organisationId, List<ProjectStatus> projectStatus, List<Project> projects, Dictionary<long, Contact> projectIdAndManagerMap, CostCentre defaultCostCenter, Discipline defaultDiscipline, List<ImportFinancialsRow> financialRows);
        void AdjustStageStatusByProjectStatus(long organisationId, List<ProjectStatus> allStatus, Project project, List<ImportFinancialsRow> financialRecords);
    }
}
