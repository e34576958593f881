/*
 * Maps tracking categories by string key to a row holding an option id and an option string map,
 * with both dictionaries starting empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class TrackingCategorySettings
    {
        public TrackingCategorySettings()
        {
            TrackingCategoryMapping = new Dictionary<string, TrackingCategoryRow>();
        }

        [Display(Name = "Tracking category settings")]
        public Dictionary<string, TrackingCategoryRow> TrackingCategoryMapping { get; set; }
    }

    public class TrackingCategoryRow
    {
        public TrackingCategoryRow()
        {
            Options = new Dictionary<string, string>();
        }

        /// <summary>
        /// Each row carries one int option id beside its own string-to-string Options map.
        /// </summary>
        public int SynergyTrackingOptionId { get; set; }
        public Dictionary<string, string> Options { get; set; }
    }
}
