/*
 * Reports an onboarding status with its organisation count and environment.
 */
namespace Bralario.Models
{
    public class OnBoardingStatus
    {
        public string Status { get; set; }
        public int OrganisationCount { get; set; }
        public string Environment { get; set; }

    }
}
