/*
 * Declares storing and reading key translations by legacy id, table name and organisation.
 */
using System.Collections.Generic;
using Bralario.Models.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface IKeyTranslationsRepository
	{
		void Create(KeyTranslation keyTransation);
		KeyTranslation Get(string legacyId, string tableName, long organisationId);
		IList<KeyTranslation> GetAllForTable(string tableName, long organisationId);
	}
}
