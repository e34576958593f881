/*
 * Serves a fixed catalog of six products that is built in code as a new list on each call, and
 * offers lookups and list-item views over it.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class ProductsRepository : IProductsRepository
    {
        /// <summary>
        /// Declaration order is not id order, so GetAll and GetAllProductsExceptTrialItems sort by
        /// id themselves, while GetItems keeps this order.
        /// </summary>
        private List<Product> Set()
        {
            return new List<Product>()
            {
                new Product() { ProductName = "Professional", ProductId = 300 },
                new Product() { ProductName = "Business", ProductId = 400 },
                new Product() { ProductName = "Business trial", ProductId = 450, IsTrial = true},
                new Product() { ProductName = "Professional trial", ProductId = 350, IsTrial = true},
                new Product() { ProductName = "Enterprise", ProductId = 500},
                new Product() { ProductName = "Enterprise trial", ProductId = 550, IsTrial = true }
            };
        }

        public IList<ListItem> GetItems()
        {
            return Set().Select(x => new ListItem()
            {
                Value = x.ProductId,
                Text = x.ProductName
            }).ToList();
        }

        public IList<Product> GetAll()
        {
            return Set().OrderBy(x => x.ProductId).ToList();
        }

        /// <summary>
        /// Returns null when no product has the given id.
        /// </summary>
        public Product GetByProductId(long id)
        {
            var products = Set();
            return products.Where(x => x.ProductId == id).FirstOrDefault();
        }

        /// <summary>
        /// Picks the paid plans by id rather than by IsTrial. Passing false gives Professional
        /// (300) and Business (400), and passing true adds Enterprise (500), all sorted by id.
        /// </summary>
        public IList<ListItem> GetAllProductsExceptTrialItems(bool includeEnterprise)
        {
            var ids = new List<long> { 300, 400 };
            if(includeEnterprise)
            {
                ids.Add(500);
            }
            return Set().Where(i => ids.Contains(i.ProductId)).Select(x => 
                new ListItem()
                {
                    Value = x.ProductId,
                    Text = x.ProductName
                })
                .ToList()
                .OrderBy(x => x.Value)
                .ToList();
        }

        /// <summary>
        /// Compares upper-cased names, so "business TRIAL" matches Business trial. productName must
        /// not be null, and a name with no match gives null.
        /// </summary>
        public Product GetProductByName(string productName)
        {
            return Set().Where(x => x.ProductName.ToUpper() == productName.ToUpper()).FirstOrDefault();
        }
    }
}
