/*
 * Declares token issuing for a contact and token lookups returning an email or a contact.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IUserProfileRepository
	{
		string GetToken(Contact contact);
		/// <summary>
		/// clearToken is optional here but must be passed on the contact lookup.
		/// </summary>
		string GetEmailWithCheckToken(string token, bool clearToken = false);
		Contact GetContactWithCheckToken(string token, bool clearToken);

	}
}
