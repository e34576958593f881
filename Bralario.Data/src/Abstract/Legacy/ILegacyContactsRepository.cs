/*
 * Declares reading legacy contacts over one connection, either all of them or the personnel list.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyContactsRepository
	{
		List<Contact> FindAll(AccountConnection connection);
		List<Contact> FindAllPersonnel(AccountConnection connection);
	}
}
