/*
 * Filter criteria for project financials with four dropdown filters: cost centre, discipline,
 * project status and fee type. Each pairs a nullable int with an option list. Assigning either
 * side reruns a sync that marks Selected on the option whose numeric value equals the chosen id,
 * so ids and lists can be set in either order. IsDefault is true only when all four ids are null
 * or 0 and the base criteria agree.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    public class ProjectFinancialsCriteria : FilterCriteria
    {
        public long ProjectId { get; set; }

        public long OrganisationId { get; set; }

        #region CostCentreList and CostCentreId

        private List<Infrastructure.Models.ListItemString> costCentres = null;
        public List<Infrastructure.Models.ListItemString> CostCentres
        {
            get
            {
                return costCentres ?? new List<Infrastructure.Models.ListItemString>();
            }
            set
            {
                costCentres = value;
                updateCostCentreId();
            }
        }

        private int? _costCenterId = null;
        public int? CostCentreId
        {
            get { return _costCenterId; }
            set
            {
                _costCenterId = value;
                updateCostCentreId();
            }
        }

        /// <summary>
        /// Each option's Value is parsed as a long, and text that fails to parse counts as 0. With
        /// CostCentreId = 5 and options "0", "5" and "x", only "5" is selected; with the id null,
        /// "0" and "x" are both selected. Selected is reassigned on every option, so any earlier
        /// selection is cleared.
        /// </summary>
        private void updateCostCentreId()
        {
            // The getter never yields null, so this check always passes and an unset list is
            // replaced by an empty one.
            if (CostCentres != null)
            {
                CostCentres.ForEach(o =>
                {
                    long oId = 0;
                    long.TryParse(o.Value, out oId);
                    o.Selected = (_costCenterId ?? 0) == oId;
                });
            }
        }
        #endregion

        #region DisciplineList and DisciplineId

        private List<Infrastructure.Models.ListItemString> disciplines = null;
        public List<Infrastructure.Models.ListItemString> Disciplines
        {
            get
            {
                return disciplines ?? new List<Infrastructure.Models.ListItemString>();
            }
            set
            {
                disciplines = value;
                updateDisciplineId();
            }
        }

        private int? _disciplineId = null;
        public int? DisciplineId
        {
            get { return _disciplineId; }
            set
            {
                _disciplineId = value;
                updateDisciplineId();
            }
        }

        /// <summary>
        /// Follows the same parse-and-compare rule as cost centres, so a DisciplineId of 0 and a
        /// null one select the same options.
        /// </summary>
        private void updateDisciplineId()
        {
            if (Disciplines != null)
            {
                Disciplines.ForEach(o =>
                {
                    long oId = 0;
                    long.TryParse(o.Value, out oId);
                    o.Selected = (_disciplineId ?? 0) == oId;
                });
            }
        }
        #endregion

        #region Project Status List and Project Status Id
        private List<Infrastructure.Models.ListItemString> projectStatuses = null;
        public List<Infrastructure.Models.ListItemString> ProjectStatuses
        {
            get
            {
                return projectStatuses ?? new List<Infrastructure.Models.ListItemString>();
            }
            set
            {
                projectStatuses = value;
                updateProjectStatusId();
            }
        }

        /// <summary>
        /// Stored as int? while options are compared as long, so every int id widens without loss.
        /// </summary>
        private int? _projectStatusId = null;
        public int? ProjectStatusId
        {
            get { return _projectStatusId; }
            set
            {
                _projectStatusId = value;
                updateProjectStatusId();
            }
        }

        private void updateProjectStatusId()
        {
            if (ProjectStatuses != null)
            {
                ProjectStatuses.ForEach(o =>
                {
                    long oId = 0;
                    long.TryParse(o.Value, out oId);
                    o.Selected = (_projectStatusId ?? 0) == oId;
                });
            }
        }
        #endregion

        #region Fee Type         
        private List<ListItemString> feeTypes = null;
        public List<ListItemString> FeeTypes
        {
            get
            {
                return feeTypes ?? new List<ListItemString>();
            }
            set
            {
                feeTypes = value;
                updateFeeTypeId();
            }
        }

        private int? _feeTypeId = null;
        public int? FeeTypeId
        {
            get { return _feeTypeId; }
            set
            {
                _feeTypeId = value;
                updateFeeTypeId();
            }
        }

        private void updateFeeTypeId()
        {
            if (FeeTypes != null)
            {
                FeeTypes.ForEach(o =>
                {
                    long oId = 0;
                    long.TryParse(o.Value, out oId);
                    o.Selected = (_feeTypeId ?? 0) == oId;
                });
            }
        }
        #endregion

        /// <summary>
        /// Cost Centre
        /// Discipline
        /// Fee Type
        /// Project Status
        /// </summary>
        public override bool IsDefault()
        {
            // Zero is treated like null, so choosing an option valued 0 keeps the criteria
            // default.
            if ((_costCenterId ?? 0) != 0)
                return false;

            if ((_disciplineId ?? 0) != 0)
                return false;

            if ((_feeTypeId ?? 0) != 0)
                return false;

            if ((_projectStatusId ?? 0) != 0)
                return false;

            return base.IsDefault();
        }
    }
}
