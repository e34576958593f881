/*
 * Passes each call, whether a full demonstration reset, a reset for one slug, or a rewrite of one
 * organisation's staff records, straight to the demonstration repository with no checks of its
 * own.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;

namespace Bralario.Business.Admin.Concrete
{
	public class DemonstrationService : IDemonstrationService
	{
		private IDemonstrationRepository demonstrationRepository;

		public DemonstrationService(IDemonstrationRepository demonstrationRepository)
		{
			this.demonstrationRepository = demonstrationRepository;
		}

		public void Reset()
		{
			demonstrationRepository.Reset();
		}

		public void ResetSlug(string slug)
		{
			demonstrationRepository.ResetSlug(slug);
		}

		public void ObfuscateStaffRecords(long organisationId)
		{
			demonstrationRepository.ObfuscateStaffRecords(organisationId);
		}

	}
}
