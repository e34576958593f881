/*
 * Runs startup steps in a fixed order on the unit of work: a document-share key, default price
 * lines, industry and billing-currency onboarding, and a single SaveChanges. Maintenance and an
 * onboarding subscription run only after that commit.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    public class StartupService : IStartupService
    {
        private IDatabaseUnitOfWork _db;
        private IOnBoardingService _onboarding;

        public StartupService(IDatabaseUnitOfWork db, IOnBoardingService onboarding)
        {
            _db = db;
            _onboarding = onboarding;
        }

        public void Execute()
        {
            _db.DocumentShares.GenerateUniqueSetKey();

            _db.PriceLines.AddDefaultPriceLines();

            _db.Industries.Onboard();

            _db.BillingCurrencies.Onboard();

            _db.SaveChanges();

            _db.RunMaintenance();

            //Onboarding tasks
            _onboarding.AddGartaNorSubscription();
        }

    }
}
