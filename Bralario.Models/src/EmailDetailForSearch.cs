/*
 * Holds the sender, recipients and date of an email, keyed by document version id.
 */
using System;

namespace Bralario.Models
{
	public class EmailDetailForSearch
	{
		public long DocumentVersionId { get; set; }
		public string EmailFromAddress { get; set; }
		public string EmailToAddresses { get; set; }
		public DateTime EmailDate { get; set; }
	}
}
