/*
 * Utilised and non-utilised hours for one date on a dashboard.
 */
using System;

namespace Bralario.Models
{
    public class DashboardUtilisation
    {
        public DateTime Date { get; set; }
        public decimal UtilisedHours { get; set; }
        public decimal NonUtilisedHours { get; set; }
    }
}
