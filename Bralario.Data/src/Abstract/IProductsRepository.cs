/*
 * Read-only product lookups: all products, ListItem lists (optionally without trial items, with or
 * without enterprise), and single products by ID or name.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IProductsRepository
	{
		IList<Product> GetAll();
        IList<ListItem> GetItems();
        Product GetByProductId(long id);
        IList<ListItem> GetAllProductsExceptTrialItems(bool includeEnterprise);
		Product GetProductByName(string productName);
	}
}
