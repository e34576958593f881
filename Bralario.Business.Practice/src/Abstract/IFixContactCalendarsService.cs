/*
 * Declares a single void method that takes an organisation id, for contact calendars.
 */
namespace Bralario.Business.Practice.Abstract
{
    public interface IFixContactCalendarsService
    {
        void FixCalendarsWithZeroEndDates(long organisationId);
    }
}
