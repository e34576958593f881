/*
 * Declares reads of legacy attributes, their options, and their string, date, number and list
 * links over one connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyAttributesRepository
	{
		/// <summary>
		/// Each member takes the same AccountConnection and returns one list of its kind.
		/// </summary>
		List<Attribute> FindAll(AccountConnection connection);
		List<AttributeList> FindAllOptions(AccountConnection connection);
		List<AttributeStringLink> FindAllStringLinks(AccountConnection connection);
		List<AttributeDateLink> FindAllDateLinks(AccountConnection connection);
		List<AttributeNumberLink> FindAllNumberLinks(AccountConnection connection);
		List<AttributeListLink> FindAllListLinks(AccountConnection connection);
	}
}
