/*
 * Filter criteria for a project's contact list. Contact type, team role and status type each pair
 * a value with an option list whose Selected flags the setters recompute. The active-options list
 * is seeded in the constructor with All selected. IsDefault treats null or zero status, role and
 * contact type as unset and then defers to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    public class ProjectContactsCriteria : FilterCriteria
    {
        public bool IsManager;
        #region Contact Type

        private List<Infrastructure.Models.ListItemString> contactTypes = null;
        public List<Infrastructure.Models.ListItemString> ContactTypes
        {
            get
            {
                return contactTypes ?? new List<Infrastructure.Models.ListItemString>();
            }
            set
            {
                contactTypes = value;
                updateContactTypeId();
            }
        }

        private int? _contactTypeId = null;
        /// <summary>
        /// Contact Type filter criteria
        /// Required since using FilterCriteria.TypeId instead creates a collision for the 
        /// ContactTypes options and ActiveOptions.
        /// </summary>
        public int? ContactTypeId
        {
            get { return _contactTypeId; }
            set
            {
                _contactTypeId = value;
                updateContactTypeId();
            }
        }
        
        /// <summary>
        /// ContactTypes never returns null, so the loop always runs, over an empty list when none
        /// was assigned. Unparsable values compare as 0 and are selected when no contact type is
        /// set.
        /// </summary>
        private void updateContactTypeId()
        {
            if (ContactTypes != null)
            {
                ContactTypes.ForEach(o =>
                {
                    long oId = 0;
                    long.TryParse(o.Value, out oId);
                    o.Selected = (_contactTypeId ?? 0) == oId;
                });
            }
        }
        #endregion

        #region Team Role

        private List<Infrastructure.Models.ListItemString> roles = null;
        public List<Infrastructure.Models.ListItemString> Roles
        {
            get
            {
                return roles ?? new List<Infrastructure.Models.ListItemString>();
            }
            set
            {
                roles = value;
                updateRoleId();
            }
        }

        private long? _roleId = null;
        public long? RoleId
        {
            get { return _roleId; }
            set
            {
                _roleId = value;
                updateRoleId();
            }
        }

        /// <summary>
        /// This update does nothing while RoleId is null, so Roles assigned before a role keep the
        /// flags they came with. Setting RoleId to 4 afterwards selects only the option "4". With
        /// no list assigned, it iterates a fresh empty list.
        /// </summary>
        private void updateRoleId()
        {
            if (_roleId != null)
            {
                Roles.ForEach(o =>
                {
                    long oId = 0;
                    long.TryParse(o.Value, out oId);
                    o.Selected = (_roleId ?? 0) == oId;
                });
            }
        }
        #endregion

        #region Project Contacts Active Options
        public List<Infrastructure.Models.ListItemString> ProjectContactsActiveOptions { get; set; }

        /// <summary>
        /// Marks the option whose Value equals the number as text; for example, 20 marks Active. A
        /// null value becomes an empty string and matches nothing. ProjectContactsActiveOptions
        /// must not be null when this runs.
        /// </summary>
        public int? ProjectContactsActiveId
        {
            get { return _ProjectContactsActiveId; }
            set
            {
                _ProjectContactsActiveId = value;
                var found = ProjectContactsActiveOptions.Where(a => a.Value == value.ToString()).FirstOrDefault();
                if (found != null)
                    found.Selected = true;
            }
        }
        private int? _ProjectContactsActiveId = null;
        #endregion

        public long ProjectId { get; set; }

        public long OrganisationId { get; set; }

        public long ContactId { get; set; }

        public ProjectContactsCriteria()
        {
            // The values 0, 10 and 20 are what ProjectContactsActiveId is matched against; 0 is
            // All and starts selected.
            ProjectContactsActiveOptions = new List<ListItemString>
            {
                new ListItemString {Value = "0", Text = "All", Selected = true},
                new ListItemString {Value = "10", Text = "Proposal"},
                new ListItemString {Value = "20", Text = "Active"}
            };
        }

        public override bool IsDefault()
        {
            if ((_statusTypeId ?? 0) != 0)
                return false;

            if ((_roleId ?? 0) != 0)
                return false;

            if ((_contactTypeId ?? 0) != 0)
                return false;

            return base.IsDefault();
        }

        /// <summary>
        /// StatusTypeId drives TypeOptions here, whereas in CommunicationsCriteria TypeOptions
        /// follows the category id.
        /// </summary>
        private long? _statusTypeId;
        public long? StatusTypeId
        {
            get { return _statusTypeId; }
            set
            {
                _statusTypeId = value;
                updateSelectedTypeOption();
            }
        }

        private List<Infrastructure.Models.ListItemString> typeOptions = null;
        public List<Infrastructure.Models.ListItemString> TypeOptions
        {
            get
            {
                return typeOptions ?? new List<Infrastructure.Models.ListItemString>();
            }
            set
            {
                typeOptions = value;
                updateSelectedTypeOption();
            }
        }

        private void updateSelectedTypeOption()
        {
            if (typeOptions != null)
            {
                typeOptions.ForEach(o =>
                {
                    long oId = 0;
                    long.TryParse(o.Value, out oId);
                    o.Selected = (_statusTypeId ?? 0) == oId;
                });
            }
        }

        public DateTime? CreatedDateFrom { get; set; }
        public DateTime? CreatedDateTo { get; set; }

        public DateTime? UpdatedDateFrom { get; set; }
        public DateTime? UpdatedDateTo { get; set; }

        /// <summary>
        /// These are plain public fields with false defaults; like IsManager, they have no setter
        /// logic.
        /// </summary>
        public bool NeedTeamSecurityFiltering = false;

        public bool excludePersonnel = false;
    }
}
