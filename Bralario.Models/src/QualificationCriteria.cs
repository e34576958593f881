/*
 * Adds a StaffId to the options inherited from FilterCriteria.
 */
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class QualificationCriteria : FilterCriteria
    {
        public QualificationCriteria()
        {
        }

        public long StaffId { get; set; }

    }
}
