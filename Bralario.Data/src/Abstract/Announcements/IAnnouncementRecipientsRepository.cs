namespace Bralario.Data.Abstract.Announcements
{
	/// <summary>
	/// Repository for announcement recipients, reached through IDatabaseUnitOfWork; recipient rows
	/// are read and written through IAnnouncementsRepository, so it declares no members.
	/// </summary>
	public interface IAnnouncementRecipientsRepository
	{
	}
}
