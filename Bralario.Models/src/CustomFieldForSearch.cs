/*
 * Pairs a parent id with a string of custom field values and an update time.
 */
using System;

namespace Bralario.Models
{
	public class CustomFieldForSearch
	{
		public CustomFieldForSearch()
		{
		}

		public long ParentId { get; set; }
		public string Values { get; set; }
		public DateTime UpdatedDate { get; set; }

	}
}
