/*
 * A plain data carrier for a stage with its status, phase, sort order, WIP amount and flags for
 * WIP and unapproved transactions.
 */
using System;

namespace Bralario.Models
{
	public class StageWithWipDetailsDTO
	{
		public Int64 Id { get; set; }
		public Int64 StatusId { get; set; }
		public string Status { get; set; }
		public string Name { get; set; }
		public string DisplayType { get; set; }
		public decimal WIP { get; set; }
		public bool HasWipTransactions { get; set; }
		public bool HasUnapprovedTransactions { get; set; }
		public Int64 Sort { get; set; }
		public Int64 PhaseId { get; set; }
		public string PhaseName { get; set; }
	}
}
