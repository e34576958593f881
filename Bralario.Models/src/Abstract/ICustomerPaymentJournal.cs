/*
 * Exposes a read-only id, code and display name for a customer payment journal.
 */
namespace Bralario.Models.Abstract
{ 
	public interface ICustomerPaymentJournal
    {
		string Id { get; }
		string Code { get; }
		string DisplayName { get; }
    }
}
