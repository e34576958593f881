/*
 * Declares Process for a credit invoice; the transaction list is passed by ref, so an
 * implementation may replace the caller's list.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
	public interface IProrataForCreditService
	{
		void Process(Invoice credit, ref List<Transaction> parentInvoiceTransactions);
	}
}
