/*
 * Carries the filters for a staff search. The selected security level, office and staff type each
 * have a matching option list. Setting either the id or the list re-marks the options, so the two
 * can be assigned in any order and the Selected flags still match the id. IsDefault checks some of
 * these filters itself before deferring to the base test.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
	public class StaffCriteria : FilterCriteria
	{
		private long? _securityLevelId = null;
		private List<ListItemString> securityLevelOptions = null;

		private long? _officeId = null;
		private List<ListItemString> _offices = null;

		private long? _staffTypeId = null;
		private List<ListItemString> staffTypeOptions = null;

		public StaffCriteria()
		{
			securityLevelOptions = new List<ListItemString>();
			staffTypeOptions = new List<ListItemString>();

			ExcludeNoEmails = false;
			MinimalData = false;
			IncludeDirectReports = false;
			IncludeStaffCosts = false;
		}

		public long? Id { get; set; }
		public string StaffId { get; set; }
		public string Name { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string UserName { get; set; }
		public long OrganisationId { get; set; }
		public bool ExcludeNoEmails { get; set; }
		public bool CanBeAManager { get; set; }

		public new long? SecurityLevelId
		{
			get { return _securityLevelId; }
			set
			{
				_securityLevelId = value;
				updateSelectedSecurityLevelOption();
			}
		}

		public new List<ListItemString> SecurityLevelOptions
		{
			get
			{
				// A null list yields a new empty list that is not stored, so items added to it are
				// lost. Assign a list through the setter instead.
				return securityLevelOptions ?? new List<ListItemString>();
			}
			set
			{
				securityLevelOptions = value;
				updateSelectedSecurityLevelOption();
			}
		}

		/// <summary>
		/// Parses each option's Value as a long. A Value that fails to parse counts as 0, so it is
		/// selected while no id is set, because a null id also compares as 0.
		/// </summary>
		private void updateSelectedSecurityLevelOption()
		{
			if (securityLevelOptions != null)
			{
				securityLevelOptions.ForEach(o =>
				{
					long optionId = 0;
					long.TryParse(o.Value, out optionId);
					o.Selected = _securityLevelId.GetValueOrDefault(0) == optionId;
				});
			}
		}

		public long? OfficeId
		{
			get { return _officeId; }
			set
			{
				_officeId = value;
				updateSelectedOffice();
			}
		}

		public List<ListItemString> Offices
		{
			get
			{
				// As above, the fallback list is not kept. _offices also starts null, unlike the
				// other two lists, which the constructor creates.
				return _offices ?? new List<ListItemString>();
			}
			set
			{
				_offices = value;
				updateSelectedOffice();
			}
		}

		/// <summary>
		/// Uses the same matching as the security level options, against _officeId.
		/// </summary>
		private void updateSelectedOffice()
		{
			if (_offices != null)
			{
				_offices.ForEach(o =>
				{
					long optionId = 0;
					long.TryParse(o.Value, out optionId);
					o.Selected = _officeId.GetValueOrDefault(0) == optionId;
				});
			}
		}

		public long? StaffTypeId
		{
			get { return _staffTypeId; }
			set
			{
				_staffTypeId = value;
				updateSelectedStaffTypeOptions();
			}
		}

		public List<ListItemString> StaffTypeOptions
		{
			get
			{
				return staffTypeOptions ?? new List<ListItemString>();
			}
			set
			{
				staffTypeOptions = value;
				updateSelectedStaffTypeOptions();
			}
		}

		private void updateSelectedStaffTypeOptions()
		{
			if (staffTypeOptions != null)
			{
				staffTypeOptions.ForEach(o =>
				{
					long optionId = 0;
					long.TryParse(o.Value, out optionId);
					o.Selected = _staffTypeId.GetValueOrDefault(0) == optionId;
				});
			}
		}

        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public bool MinimalData { get; set; }

        /// <summary>
        /// Checks only security level, staff type and the two dates here, and a zero id counts as
        /// unset. Everything else is left to the base test.
        /// </summary>
        public override bool IsDefault()
        {
            if (_securityLevelId.GetValueOrDefault(0) != 0
                || _staffTypeId.GetValueOrDefault(0) != 0)
            {
                return false;
            }

            if (CreatedDate != null) return false;
            if (UpdatedDate != null) return false;

            return base.IsDefault();
        }

        public bool IncludeDirectReports { get; set; }
		public bool IncludeCustomFields { get; set; }
		public bool ExcludeIsPrimaryTeamStaff { get; set; }
		public bool IncludeStaffCosts { get; set; }

		public string Email { get; set; }
	}
}
