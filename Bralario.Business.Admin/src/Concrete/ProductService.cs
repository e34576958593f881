/*
 * Passes product queries straight to the products repository in the unit of work, except for the
 * two default product ids, which are fixed values that never reach the database.
 */
using System.Collections.Generic;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Admin.Concrete
{
    public class ProductService : IProductService
    {
        private readonly IDatabaseUnitOfWork _db;

        public ProductService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        /// <summary>
        /// A fixed literal, so changing the default product means changing code.
        /// </summary>
        public long GetDefaultProductId()
        {
            return 550;
        }

        public long GetDefaultSampleProductId()
        {
            return 500;
        }

        public IList<ListItem> GetAllProducts()
        {
            return _db.Products.GetItems();
        }

        public IList<ListItem> GetAllProductsExceptTrial(bool includeEnterprise)
        {
            return _db.Products.GetAllProductsExceptTrialItems(includeEnterprise);
        }

        public Product GetProduct(long productId)
        {
            return _db.Products.GetByProductId(productId);
        }

        public Product GetProductByName(string productName)
        {
            return _db.Products.GetProductByName(productName);
        }
    }
}
