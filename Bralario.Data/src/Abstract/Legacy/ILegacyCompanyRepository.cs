/*
 * Declares reading the legacy company over one connection.
 */
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyCompanyRepository
	{
		Company Get(AccountConnection connection);
	}
}
