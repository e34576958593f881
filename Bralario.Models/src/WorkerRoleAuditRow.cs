/*
 * WorkerRoleAuditRow is an Azure table storage entity through TableEntity, and WorkerRoleAudit
 * maps such rows into plain objects. A small criteria type carries an optional type id and search
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;

namespace Bralario.Models
{
	public class WorkerRoleAuditRow : TableEntity
	{
		public string Type { get; set; }

		public string Key { get; set; }

		public string Name { get; set; }

		public DateTime Date { get; set; }

		public double Duration { get; set; }

		public string Message { get; set; }

		public string FormattedDate { get; set; }
		public bool IsError { get; set; }
	}

	public class WorkerRoleAudit
	{
		public string Type { get; set; }

		public string Key { get; set; }

		public string Name { get; set; }

		public DateTime Date { get; set; }

		public double Duration { get; set; }

		public string Message { get; set; }

		public string FormattedDate { get; set; }
		public bool IsError { get; set; }

		public static IList<WorkerRoleAudit> Map(IList<WorkerRoleAuditRow> data)
		{

			// Projects each row through ToDto and materialises a list; an empty input gives an
			// empty list.
			var rows = data.Select(x => ToDto(x));

			return rows.ToList();
		}

		public static WorkerRoleAudit ToDto(WorkerRoleAuditRow x)
		{
			// FormattedDate is rebuilt from Date as a yyyyMMddHHmmss string, so the row's own
			// FormattedDate is not copied.
			return new WorkerRoleAudit
			{
				Key = x.Key, Name = x.Name, Date = x.Date, Duration = x.Duration, IsError = x.IsError,
				Type = x.Type, FormattedDate = x.Date.ToString("yyyyMMddHHmmss"), Message = x.Message
			};
		}
	}

	public class WorkerRoleCriteria
	{
		public long? TypeId { get; set; }
		public string Search { get; set; }
	}
}
