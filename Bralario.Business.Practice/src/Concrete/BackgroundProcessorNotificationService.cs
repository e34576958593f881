/*
 * Stores a table unit of work passed to its constructor in a private field. The class declares no
 * other members beyond that field and the constructor.
 */
using System.Transactions;
using Bralario.Data.Abstract;
using Bralario.Data.Entities;
using Bralario.Models;
using Bralario.Models.Share;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Resources;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Entities.Share;
using Bralario.Models.Share.Api;
using Bralario.Business.Common.Concrete;

namespace Bralario.Business.Practice.Concrete
{
    public class BackgroundProcessorNotificationService : IBackgroundProcessorNotificationService
    {
        private ITableUnitOfWork tableUnitOfWork;

        public BackgroundProcessorNotificationService(
            ITableUnitOfWork tableUnitOfWork)
        {
            this.tableUnitOfWork = tableUnitOfWork;
        }
    }
}
