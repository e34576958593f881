/*
 * Reads all rows from an external provider for one organisation, page by page, retrying refused
 * pages with a growing delay and deciding when the last page has arrived. Calling UpdateTableCount
 * before QueryAllData stores the expected row total in TableCount, and IsFinished then stops once
 * QueriedTotalCount reaches it; without a count, stopping relies on an empty or short page.
 * QueryAllData resets QueriedTotalCount, counts page numbers up from 1 and hands each page to
 * QueryPageWithRetry. Subclasses supply GetException and the limit fields, and may override
 * ShouldRetry and IsFinished.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Bralario.Infrastructure.Concrete
{
    public abstract class BaseConnectRetry<ProviderException, TooManyRetryException> where ProviderException : Exception where TooManyRetryException : Exception
    {
        /// <summary>
        /// Base wait in milliseconds between retries of one page; the nth retry waits n times this
        /// value.
        /// </summary>
        public int InitialDelay;
        /// <summary>
        /// Total tries per page, counting the first; 0 or 1 means the first refusal already throws
        /// GetException().
        /// </summary>
        protected int MaxAttempts;
        /// <summary>
        /// Full page size; when TableCount is null, a non-empty page of any other size ends the
        /// read.
        /// </summary>
        protected int MaxReceivedPageCount;
        /// <summary>
        /// Expected total row count; null until UpdateTableCount succeeds, and unchanged when its
        /// count query throws.
        /// </summary>
        protected int? TableCount;
        protected int QueriedTotalCount;
        protected long OrganisationId;

        // must be overriden
        protected abstract TooManyRetryException GetException();
        private bool _wasQueryUsed = false;

        /// <summary>
        /// Exceptions from the count query or the logging are logged and swallowed, so a failed
        /// count never stops the caller and the read falls back to page-size stopping when
        /// TableCount is still null.
        /// </summary>
        public void UpdateTableCount(string traceInfo, Func<int> queryCountOperation)
        {
            try
            {
                TableCount = queryCountOperation();
                var caller = this.GetType();
                TraceLogger.LogTrace($@"ConnectRetry OrgId:{OrganisationId} -> Connect UpdateTableCount -> [TableCount:{TableCount}][TraceInfo:{traceInfo}][Class:{caller}]", filterTrace: false);

                // Counts above 5000 are only logged as an error; the read itself is not capped.
                if (TableCount > 5000)
                {
                    // Passes the runtime subclass name, which LogYodaQueryCountValidation maps to
                    // a label.
                    LogYodaQueryCountValidation(TableCount.GetValueOrDefault(), traceInfo, caller.ToString());
                }
            }
            catch (Exception e)
            {
                TraceLogger.LogError($@"ConnectRetry OrgId:{OrganisationId} Error -> Connect UpdateTableCount-> [TraceInfo:{traceInfo}][Class:{this.GetType()}][Exception:{e.Message}][ExceptionType:{e.GetType()}][StackTrace:{e.ToString()}]");
            }
        }

        /// <summary>
        /// Used as the catch filter below; returning false sends that provider exception straight
        /// to the caller with no delay or further tries.
        /// </summary>
        protected virtual bool ShouldRetry(ProviderException pe) => true;

        /// <summary>
        /// Reads page 1, 2, … through queryPage, which returns how many rows its page brought,
        /// until IsFinished says the last page was read. A page refused with a provider error that
        /// ShouldRetry accepts is asked again after InitialDelay, 2 × InitialDelay, … milliseconds;
        /// after MaxAttempts refusals GetException() is thrown. Other errors go to the caller.
        /// </summary>
        public void QueryAllData(string traceInfo, Func<int, int> queryPage)
        {
            _wasQueryUsed = true;
            QueriedTotalCount = 0;
            // The loop has no page limit: it ends only when IsFinished returns true or a page call
            // throws.
            for (int page = 1; ; page++)
            {
                int received = QueryPageWithRetry(traceInfo, page, queryPage);
                // Adding before IsFinished matters, because IsFinished compares the running total
                // with TableCount.
                QueriedTotalCount += received;
                if (IsFinished(received))
                {
                    break;
                }
            }
            TraceLogger.LogTrace($@"ConnectRetry OrgId:{OrganisationId} -> Connect QueryAllData -> [QueriedTotalCount:{QueriedTotalCount}][TableCount:{TableCount}][TraceInfo:{traceInfo}][Class:{this.GetType()}]", filterTrace: false);
        }

        /// <summary>
        /// Example with MaxAttempts 3 and InitialDelay 1000: refusal 1 sleeps 1000 ms, refusal 2
        /// sleeps 2000 ms, refusal 3 throws GetException(), so a page gets at most three calls and
        /// 3000 ms of waiting.
        /// </summary>
        private int QueryPageWithRetry(string traceInfo, int page, Func<int, int> queryPage)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    return queryPage(page);
                }
                catch (ProviderException pe) when (ShouldRetry(pe))
                {
                    if (attempt >= MaxAttempts)
                    {
                        throw GetException();
                    }
                    TraceLogger.LogTrace($@"ConnectRetry OrgId:{OrganisationId} -> Connect retry {attempt} of page {page} -> [TraceInfo:{traceInfo}][Exception:{pe.Message}]", filterTrace: false);
                    System.Threading.Thread.Sleep(InitialDelay * attempt);
                }
            }
        }

        /// <summary>
        /// Example with TableCount null and MaxReceivedPageCount 400: pages of 400, 400 and 137
        /// rows stop after the third, while 400, 400, 400 need a fourth, empty page; with
        /// TableCount 800, pages of 400 and 400 stop after the second.
        /// </summary>
        protected virtual bool IsFinished(int receivedQueryCountPerPage)
        {
            bool retVal = false;

            if (receivedQueryCountPerPage == 0) // Exit the for loop because there is nothing more to get
            {
                retVal = true;
            }
            else if (TableCount == null)
            {
                // Exit the for loop when the Number of Pages fetched equals the MaxReceivedPageCount. 
                // Note that the MaxReceivedPageCount will is different for different entities
                retVal = receivedQueryCountPerPage != MaxReceivedPageCount; // MaxReceivedPageCount found in each Provider Repository e.g. MYOB has 400 record limit
            }
            else
            {
                // A count that is too low ends the read early; one that is too high keeps reading
                // until an empty page arrives.
                retVal = QueriedTotalCount >= (int)TableCount;
            }

            return retVal;
        }
        /// <summary>
        /// The label comes from the runtime class name passed in; a class that matches neither of
        /// the first two names gets the third label.
        /// </summary>
        private void LogYodaQueryCountValidation(int totalCount, string traceInfo, string caller)
        {
            string targetConnect = "";
            if (caller.Contains("QBOConnectRetry")) targetConnect = "QBO";
            else if (caller.Contains("MyobConnectRetry")) targetConnect = "MYOB";
            else targetConnect = "XERO";
            TraceLogger.LogError($@"YODA VALIDATION - {targetConnect} Connect OrgId: {OrganisationId} - Querying {totalCount} records exceeded threshold of: {5000} -> [TraceInfo:{traceInfo}]");
        }
    }
}
