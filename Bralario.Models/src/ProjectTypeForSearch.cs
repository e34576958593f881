/*
 * Holds a project type's name and the time it was last updated.
 */
using System;

namespace Bralario.Models
{
	public class ProjectTypeForSearch
	{
		public string Name { get; set; }
		public DateTime UpdatedDate { get; set; }
	}
}
