/*
 * Adds one boolean flag to the inherited FilterCriteria settings.
 */
using System;

namespace Bralario.Infrastructure.Concrete
{
	public class DocumentFileSizeCriteria :FilterCriteria
	{
		public Boolean isShowDeletedFile { get; set; }
	}
}
