/*
 * Hands the injected mail sender to the table unit of work's email schedules, which do the sending
 * when Process is called.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Business.Admin.Concrete
{
	public class EmailProcessService : IEmailProcessService
	{
		private ITableUnitOfWork _table;
		private IEmailSender mailSender;

		public EmailProcessService(ITableUnitOfWork table, IEmailSender mailSender)
		{
			_table = table;
			this.mailSender = mailSender;
		}

		public void Process()
		{
			_table.EmailSchedules.Send(mailSender);

		}
	}
}
