/*
 * Holds one staff row read for import, with contact details, a main address and an employment
 * period.
 */
using System;

namespace Bralario.Models
{
	public class StaffForImport
	{
		public StaffForImport()
		{
			// StartDate defaults to the local current time, so a row given no start date starts at
			// the moment it is built.
			StartDate = DateTime.Now;
		}

		public bool IsNew { get; set; }

		// CONTACT FIELDS
		public string Salutation { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		/// <summary>
		/// Joins first and last name with a space, then trims, so a missing part leaves no stray
		/// space.
		/// </summary>
		public string Name { get { return string.Format("{0} {1}", FirstName, LastName).Trim(); } }
		public string CardID { get; set; }
		public string Position { get; set; }
		public string Mobile { get; set; }
		public string Phone { get; set; }
		public string Email { get; set; }

		// Main Address
		public string Address1 { get; set; }
		public string Address2 { get; set; }
		public string Town { get; set; }
		public string State { get; set; }
		public string Postcode { get; set; }
		public string Country { get; set; }

		public DateTime StartDate { get; set; }
		public DateTime? EndDate { get; set; }
	}
}
