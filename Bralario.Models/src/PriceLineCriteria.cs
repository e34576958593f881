/*
 * Filter criteria for price line lists that keep dropdown options in step with the chosen product
 * and billing currency. Setting either an id or its options list re-runs the matching update, so
 * the two can be assigned in any order and the Selected flags still match. IsDefault reports false
 * as soon as either id is non-zero.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using System.Linq;

namespace Bralario.Models
{
    public class PriceLineCriteria : FilterCriteria
    {  
        public PriceLineCriteria()
        {
            // Starts both id lists empty so callers can add to them without a null check.
            ProductIds = new List<long>();
            CurrencyIds = new List<long>();
        }

        private long? _productId = null;
        public IList<long> ProductIds { get; set; }
        public IList<long> CurrencyIds { get; set; }

        public long? ProductId
        {
            get { return _productId; }
            set
            {
                _productId = value;
                updateSelectedProductTypeOption();
            }
        }

        private IList<ListItemString> productTypeOptions = null;
        public IList<ListItemString> ProductTypeOptions
        {
            // A missing list yields a new empty list that is not stored, so items added to it are
            // lost.
            get { return productTypeOptions ?? new List<ListItemString>(); }
            set
            {
                productTypeOptions = value;
                updateSelectedProductTypeOption();
            }
        }

        /// <summary>
        /// Marks each option whose Value parses to the chosen id, and unparsable values count as 0.
        /// With no product chosen, those options are selected along with any option valued "0";
        /// with ProductId 5, only the option valued "5" is selected.
        /// </summary>
        private void updateSelectedProductTypeOption()
        {
            if (productTypeOptions != null)
            {
                foreach (var o in productTypeOptions)
                {
                    long l = 0;
                    long.TryParse(o.Value, out l);
                    o.Selected = _productId.GetValueOrDefault(0) == l;
                }
            }
        }

        private long? _billingCurrencyId = null;
        public long? BillingCurrencyId
        {
            get { return _billingCurrencyId; }
            set
            {
                _billingCurrencyId = value;
                updateSelectedBillingCurrencyOptions();
            }
        }

        private IList<ListItemString> billingCurrencyOptions = null;

        public IList<ListItemString> BillingCurrencyOptions
        {
            get { return billingCurrencyOptions ?? new List<ListItemString>(); }
            set
            {
                billingCurrencyOptions = value;
                updateSelectedBillingCurrencyOptions();
            }
        }

        private void updateSelectedBillingCurrencyOptions()
        {
            if (billingCurrencyOptions != null)
            {
                // ToList iterates over a copy of the list, but the Selected flags are still set on
                // the same option objects.
                foreach (var o in billingCurrencyOptions.ToList())
                {
                    long l = 0;
                    long.TryParse(o.Value, out l);
                    o.Selected = _billingCurrencyId.GetValueOrDefault(0) == l;
                }
            }
        }

        /// <summary>
        /// Null and 0 both count as unset; the base class decides only when both ids are unset.
        /// </summary>
        public override bool IsDefault()
        {
            if (_productId.GetValueOrDefault(0) != 0 ||
                _billingCurrencyId.GetValueOrDefault(0) != 0)
            {
                return false;
            }
            return base.IsDefault();
        }
    }
}
