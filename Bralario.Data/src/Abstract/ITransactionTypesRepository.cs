/*
 * Declares read-only lookups of transaction types as TypeItem values: all, implemented ones, or
 * one by id.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;

namespace Bralario.Data.Abstract
{
	public interface ITransactionTypesRepository
	{
		IList<TypeItem> GetAll();
		IList<TypeItem> GetImplementedTypes();
		TypeItem GetById(long id);
	}
}
