namespace Bralario.Models
{
    /// <summary>
    /// One travel row for a week, grouped like the expense row: the units entered for each day and,
    /// beside them, the cost those units came to.
    /// </summary>
    public class TravelSummary
    {
        public string GroupId { get; set; }

        public long ProjectId { get; set; }

        public string Project { get; set; }

        public string ProjectNumber { get; set; }

        public long StageId { get; set; }

        public string Stage { get; set; }

        public long RateId { get; set; }

        public string Rate { get; set; }

        public long ExpenseTypeId { get; set; }

        public string ExpenseType { get; set; }

        public string Note { get; set; }

        public decimal Mon { get; set; }

        public decimal MonValue { get; set; }

        public decimal Tue { get; set; }

        public decimal TueValue { get; set; }

        public decimal Wed { get; set; }

        public decimal WedValue { get; set; }

        public decimal Thu { get; set; }

        public decimal ThuValue { get; set; }

        public decimal Fri { get; set; }

        public decimal FriValue { get; set; }

        public decimal Sat { get; set; }

        public decimal SatValue { get; set; }

        public decimal Sun { get; set; }

        public decimal SunValue { get; set; }

        public long StatusId { get; set; }
    }
}
