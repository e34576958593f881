/*
 * Walks every legacy account, first rewriting two specific old account-manager values in memory.
 * It then switches the legacy unit of work to each account's own database and passes that
 * database's offices to the onboarding service. Active accounts are added or updated. Inactive
 * ones are updated only if they already exist, with false and a date one day before the current
 * UTC time. Failures for a single account are swallowed so the rest still run, and an outer catch
 * swallows a failure to load the accounts.
 */
using System;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract.Legacy;

namespace Bralario.Business.Admin.Concrete
{
	public class DevelopmentLabService : IDevelopmentLabService
	{
		private ILegacyUnitOfWork _legacyUnitOfWork;
		private IOnBoardingService _onboardingService;

		public DevelopmentLabService(ILegacyUnitOfWork legacyUnitOfWork, IOnBoardingService onboardingService)
		{
			_legacyUnitOfWork = legacyUnitOfWork;
			_onboardingService = onboardingService;
		}

		public void LegacySyncTest(int start = 0)
		{
			try
			{
				var accounts = _legacyUnitOfWork.Accounts.FindAll();

				//replace invalid/old account manager names

				foreach (var account in accounts)
				{
					// The rewrite runs before the sync loop, so the onboarding calls receive the
					// replaced manager values.
					if (account.AccountManager1 == "former.manager@mail.example")
					{
						account.AccountManager1 = "current.manager@mail.example";
					}

					if (account.AccountManager1 == "former.manager@company.example")
					{
						account.AccountManager1 = "current.manager@company.example";
					}

				}

				foreach (var account in accounts)
				{
					try
					{
						var accountConn = _legacyUnitOfWork.Accounts.GetConnectionString(account.Id);

						// A null connection string throws, and the per-account catch swallows it,
						// which skips only this account.
						if (accountConn == null)
						{
							throw new Exception("Failed to connect to the legacy database");
						}

						_legacyUnitOfWork.SetConnection(accountConn);

						var offices = _legacyUnitOfWork.Offices();

						if (account.IsActive)
						{
							if (_onboardingService.AddLegacyAccountOrUpdate(account, offices))
							{
								System.Diagnostics.Trace.TraceInformation(account.Name);
							}
						}
						else
						{
							if (_onboardingService.UpdateLegacyAccountIfExist(account.Slug, false, DateTime.UtcNow.AddDays(-1), offices))
							{
								System.Diagnostics.Trace.TraceInformation(account.Name);
							}
						}
					}
					catch
					{
						//i.e if the db doesn't exist 
					}
				}
			}
			catch
			{
				//i.e if the db doesn't exist 

			}


		}






	}


	
}
