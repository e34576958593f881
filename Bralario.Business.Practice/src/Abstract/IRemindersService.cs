/*
 * Declares reminder create, read, update and delete, a Find by staff with optional nullable note,
 * project, contact and invoice ids, and a parameterless NotificationRun.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
	public interface IRemindersService
	{
		Reminder GetById(long organisationId, long id);
		Reminder Create(long organisationId, Reminder reminder);
		Reminder Update(Reminder reminder);
		Reminder Delete(long organisationId, long id);

		IList<Reminder> Find(long organisationId, long staffId, long? noteId, long? projectId, long? contactId, long? invoiceId);

		void NotificationRun();
	}
}
