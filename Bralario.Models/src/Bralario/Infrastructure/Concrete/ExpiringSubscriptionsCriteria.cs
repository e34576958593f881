/*
 * Filter criteria for a subscription listing that add two dropdowns on top of FilterCriteria: one
 * for trial versus paid subscriptions and one for the expiry window. Each dropdown is a
 * ListItemString list paired with a nullable integer setting. Assigning a setting re-marks which
 * option is Selected. The constructor builds both lists before any setter can run. IsDefault
 * reports whether either setting has moved away from its starting value, and otherwise defers to
 * the base criteria.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Infrastructure.Concrete
{
    public class ExpiringSubscriptionsCriteria : FilterCriteria
    {
        /// <summary>
        /// String codes used as the option Values; IsDefault converts them to integers to compare
        /// with the chosen settings.
        /// </summary>
        public static String SHOW_SUBSCRIPTIONS_ALL = "0";
        public static String SHOW_TRIAL_TRUE = "1";
        public static String SHOW_NON_TRIAL = "2";
        /// <summary>
        /// The first expiry option's Value "5" and its label both match this constant, which keeps
        /// the constructor's default in step with IsDefault.
        /// </summary>
        public static String DEFAULT_EXPIRY = "5";

        public Int64 OrganisationId { get; set; }

        private Int32? _showAllSubs = null;
        /// <summary>
        /// The setter keeps the dropdown in step with the number: the one option whose Value parses
        /// to the new setting becomes Selected, and every other option is cleared.
        /// </summary>
        public Int32? ShowAllSubs
        {
            get
            {
                return _showAllSubs;
            }
            set
            {
                _showAllSubs = value;
                ShowAllSubscriptionsOptions.ForEach(o =>
                {
                    Int32 i = 1;
                    // TryParse overwrites i, so a Value that doesn't parse counts as 0, not 1.
                    Int32.TryParse(o.Value, out i);
                    // A null setting is treated as 1, so setting null selects the option with
                    // Value "1".
                    o.Selected = _showAllSubs.GetValueOrDefault(1) == i;
                });
            }
        }

        /// <summary>
        /// This list must be non-null before ShowAllSubs is assigned, because the setter iterates
        /// it; the same applies to ExpiryOptions and ExpiryOption.
        /// </summary>
        public List<ListItemString> ShowAllSubscriptionsOptions { get; set; }
        
        private Int32? _expiryOption = null;
        public Int32? ExpiryOption {
            get
            {
                return _expiryOption;
            }
            set
            {
                _expiryOption = value;
                ExpiryOptions.ForEach(o =>
                {
                    Int32 i = 1;
                    Int32.TryParse(o.Value, out i);
                    o.Selected = _expiryOption.GetValueOrDefault(1) == i;
                });
            }
        }

        public List<ListItemString> ExpiryOptions { get; set; }

        public ExpiringSubscriptionsCriteria() : base() 
        {
            ShowAllSubscriptionsOptions = new List<ListItemString>
            {
                new ListItemString() { Value = SHOW_SUBSCRIPTIONS_ALL, Text = Strings.All, Selected = true },
                new ListItemString() { Value = SHOW_TRIAL_TRUE, Text = Strings.ShowTrialSubscriptions },
                new ListItemString() { Value = SHOW_NON_TRIAL, Text = Strings.ShowPaidSubscriptions }
            };
            // Assigned to the backing field rather than the property, so the Selected flags
            // written above stay exactly as given.
            _showAllSubs = Convert.ToInt32(SHOW_SUBSCRIPTIONS_ALL);

            ExpiryOptions = new List<ListItemString>
            {
                new ListItemString() { Value = "5", Text = Strings.ExpiringIn +  " " + DEFAULT_EXPIRY + " days", Selected = true },
                new ListItemString() { Value = "10", Text = Strings.ExpiringIn + " 10 days" },
                new ListItemString() { Value = "15", Text = Strings.ExpiringIn + " 15 days" },
                new ListItemString() { Value = "20", Text = Strings.ExpiringIn + " 20 days" }
            };
            _expiryOption = 5;
        }

        public override Boolean IsDefault()
        {
            // Example: ShowAllSubs 1 gives false, as does ExpiryOption 10. A null setting counts
            // as default here.
            if ((_showAllSubs != null && _showAllSubs.Value != Convert.ToInt32(SHOW_SUBSCRIPTIONS_ALL)) ||
                (_expiryOption != null && _expiryOption.Value != Convert.ToInt32(DEFAULT_EXPIRY)))
            {
                return false;
            }

            // Both dropdowns are at their defaults, so the remaining criteria decide.
            return base.IsDefault();
        }
    }
}
