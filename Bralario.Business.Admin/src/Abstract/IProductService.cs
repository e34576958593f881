/*
 * Contract for products: default and default-sample product ids, and products as list items,
 * optionally with trial excluded and enterprise included or not. It also finds a product by id or
 * by name.
 */
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Admin.Abstract
{
    public interface IProductService
    {
        long GetDefaultProductId();
        long GetDefaultSampleProductId();
        IList<ListItem> GetAllProducts();
        IList<ListItem> GetAllProductsExceptTrial(bool includeEnterprise);
        Product GetProduct(long value);
        Product GetProductByName(string productName);
    }
}
