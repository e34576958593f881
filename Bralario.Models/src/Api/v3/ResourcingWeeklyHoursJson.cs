/*
 * Carries one week of resourcing for a stage: week and year, hours, days, utilisation, allocation
 * type and an edit flag.
 */
namespace Bralario.Models.Api.v3
{
    public class ResourcingWeeklyHoursJson
    {
        public int WeekNo { get; set; }

        public int Year { get; set; }

        public decimal Hours { get; set; }

        public decimal Days { get; set; }

        public bool CanEdit { get; set; }

        public long StageId { get; set; }

        public int AllocationType { get; set; }

        public decimal Utilisation { get; set; }
    }
}
