/*
 * Holds a list of recipient email strings, a creator and a message text.
 */
using System.Collections.Generic;

namespace Bralario.Business.Practice.Concrete.Common
{
	public class EmailDetails
	{
		public List<string> Emails;
		public string Creator;
		public string Message;
	}
}
