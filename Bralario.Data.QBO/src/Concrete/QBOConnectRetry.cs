using System;
using Intuit.Ipp.Exception;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Data.QBO.Concrete
{
    /// <summary>
    /// Retry policy for queries to the accounting service: a call refused for too many requests
    /// is retried, and results are read in pages of 1000, the most one query returns.
    /// </summary>
    public class QBOConnectRetry : BaseConnectRetry<IdsException, IdsException>
    {
        public QBOConnectRetry(long organisationId)
        {
            OrganisationId = organisationId;
            // Base wait in milliseconds (20 s) between attempts.
            InitialDelay = 20000;
            MaxAttempts = 4;
            MaxReceivedPageCount = 1000;
        }

        protected override IdsException GetException()
        {
            return new ThrottleExceededException("QboProcessingException: QuickBooks Online refused too many requests. Please wait for 60 seconds before retrying");
        }

        /// <summary>
        /// Only a refusal for too many requests is retried.
        /// </summary>
        protected override bool ShouldRetry(IdsException providerException)
        {
            return providerException is ThrottleExceededException;
        }

        public string GetCountQuery(string table)
        {
            return string.Format("SELECT COUNT(*) FROM {0}", table);
        }

        public string GetSelectAllQuery(string table)
        {
            return string.Format("SELECT * FROM {0}", table);
        }

        /// <summary>
        /// Page numbers start at 1: page 1 starts at row 1 and page 3 at row 2001, 1000 rows a page.
        /// </summary>
        public string GetPagingQuery(int page)
        {
            return string.Format("STARTPOSITION {0} MAXRESULTS {1}", ((page - 1) * 1000) + 1, 1000);
        }
    }
}
