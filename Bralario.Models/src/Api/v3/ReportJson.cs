/*
 * Turns a report list DTO into a view model. It normalises the tags, renders the dates as elapsed
 * text, and sets edit and delete rights from the current user.
 */
using System;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Models.Api.v3
{
	//this is the report view model
	public class ReportJson
	{
		public long Id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public bool Liked { get; set; }
		public long ReportLikeId { get; set; }
		public bool Template { get; set; }
		public string Tags { get; set; }
		public string Categories { get; set; }
		public bool Shared { get; set; }
		public string LastRan { get; set; }
		public string UpdatedDate { get; set; }
		public string CreatedBy { get; set; }
		public bool Scheduled { get; set; }
		public bool Popular { get; set; }
		public bool CanEdit { get; set; }
		public bool CanDelete { get; set; }

		/// <summary>
		/// For example, Tags "a , b,c" becomes "a,b,c" and then "a, b, c". Null tags give an empty
		/// string.
		/// </summary>
		public static ReportJson ConvertToJson(ReportListDTO model, string currentUserName, long baseSecurityLevel)
		{
			// Members are first copied from the DTO. The lines below then replace Tags, LastRan
			// and UpdatedDate and set both rights flags.
			var json = model.CopyToNew<ReportJson>();

			if (json.Tags != null)
			{
				json.Tags = string.Concat(json.Tags.Where(c => !char.IsWhiteSpace(c))).Replace(",", ", "); // strip whitespace and put only 1 white space after each comma
			} else {
				json.Tags = "";
			}
			if (model.LastRan.HasValue)
			{
                json.LastRan = model.LastRan.Value.Elapsed();
            } else {
				// A report that has never run shows the localised never-ran text instead of an
				// elapsed time.
				json.LastRan = Strings.NeverRan;
			}
			json.UpdatedDate = model.UpdatedDate.Elapsed();
			// Edit is granted to the creator, to security level 9, or whenever the report is not
			// shared read-only. Delete is granted only to the creator or to level 9.
			json.CanEdit = (model.CreatedBy == currentUserName || baseSecurityLevel == 9 || (model.SharedReadOnly == false)) ? true : false;
			json.CanDelete = (model.CreatedBy == currentUserName || baseSecurityLevel == 9) ? true : false;
			return json;
		}

	}
}
