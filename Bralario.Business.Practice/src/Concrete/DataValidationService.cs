/*
 * Runs a set of data-integrity checks through the unit of work's repositories and logs a prefixed
 * error line for each check that finds offending rows. Nothing is corrected or returned.
 * RunDataValidation is the entry point: it saves the context's allow-all-organisations value,
 * forces it on, runs the checks in a fixed order, and restores the saved value in its finally
 * block. The sample-count check runs only in the "sandbox" environment. Two checks catch their own
 * exceptions so later checks still run; an exception from any other check ends the run early.
 */
using System;
using System.Configuration;
using System.Linq;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;


namespace Bralario.Business.Practice.Concrete
{
    public class DataValidationService : Bralario.Business.Practice.Abstract.IDataValidationService
    {
        /// <summary>
        /// The unit of work supplies the repositories queried by each check. The context holds the
        /// organisation-scope setting that RunDataValidation switches on and later restores.
        /// </summary>
        protected IDatabaseUnitOfWork _unitOfWork;
        protected IPracticeDbContext _context;

        /// <summary>
        /// Prepended to every message from LogYodaError, followed by a space, so all validation
        /// entries share one prefix in the trace log.
        /// </summary>
        private string ERROR_KEY = "YODA VALIDATION";

        public DataValidationService(IDatabaseUnitOfWork unitOfWork, IPracticeDbContext context)
        {
            _unitOfWork = unitOfWork;
            _context = context;
        }

        /// <summary>
        /// Every check reports through this method, so all findings are logged at error level with
        /// the shared prefix.
        /// </summary>
        public void LogYodaError(string message)
        {
            TraceLogger.LogError(ERROR_KEY + " " + message);
        }

        public void ValidateAllProjectsHaveProjectManager()
        {
            var lst = _unitOfWork.Projects.GetNewProjetsWithoutProjectManager();
            // The guard makes sure lst[0] exists. Only the first row's Id is reported as an
            // example, next to the total count.
            if (lst.Count() > 0)
            {
                LogYodaError(string.Format("found projects without project manager. Total found: {0} For example:{1}", lst.Count, lst[0].Id));
            }
        }

        public void ValidateAllProjectsHaveCorrectExchangeRate()
        {
            var lst = _unitOfWork.Projects.GetNewProjetsWithZeroExchangeRate();
            // Same pattern as the project-manager check: the total count plus the first offending
            // project's Id.
            if (lst.Count() > 0)
            {
                LogYodaError(string.Format("found projects with 0 exchange rate. Total found: {0} For example:{1}", lst.Count, lst[0].Id));
            }
        }

        public void ValidateEnoughSamplesExists()
        {
            try
            {
                var lst = _unitOfWork.Organisations.GetSampleOrganisationsList();
                // Fewer than five sample organisations is reported. The count is appended with no
                // separator, so 3 samples logs "Not enough samples found3".
                if (lst.Count() < 5)
                {
                    LogYodaError("Not enough samples found" + lst.Count().ToString());
                }
            }
            catch (Exception e) {
                LogYodaError("problem validating samples");
                TraceLogger.LogException(e);
            }
        }

        /// <summary>
        /// Despite its name, this returns nothing; like the other checks it only logs. The example
        /// text is whatever the first element's ToString produces.
        /// </summary>
        public void GetOrganisationPaidIncorretly() {
            try
            {
                var lst = _unitOfWork.Organisations.GetOrganisationPaidIncorretly();
                if (lst.Count() > 0)
                {
                    LogYodaError("found organisations paid incorrectly, for example " + lst[0].ToString());
                }
            }
            catch (Exception e)
            {
                LogYodaError("problem checking organisations paid incorrectly");
                TraceLogger.LogException(e);
            }
        }

        public void ValidateAllWrittenOffTransactionsHaveWriteOffDetails()
        {
            // This repository call returns a count rather than a list, so the message reports a
            // total with no example id.
            var count = _unitOfWork.Transactions.GetNewWrittenOffTransactionsWithoutWriteOffDetails();
            if (count > 0)
            {
                LogYodaError(string.Format("found written off transactions with NULL InvoiceDate. Total found: {0}.", count));
            }
        }

        public void ValidateAllProjectAndStageDatesHaveNoTimeComponent()
        {
            var projectsWithDates = _unitOfWork.Projects.GetNewProjectsWithDatesWithTimeComponents();
            var stagesWithDates = _unitOfWork.Stages.GetNewStagesWithDatesWithTimeComponents();

            // Both counts are fetched before the test, and a single message reports both. For
            // example, 0 projects and 2 stages still logs, with "projects: 0, stages: 2".
            if (projectsWithDates > 0 || stagesWithDates > 0)
            {
                LogYodaError(string.Format("found projects and stages whose start/end dates have time components. Total found: projects: {0}, stages: {1}", projectsWithDates, stagesWithDates));
            }
        }

        public void RunDataValidation()
        {
            // The current value is saved so that the finally block can put it back, whatever it
            // was before this run.
            var initialValue = _context.GetAllowAllOrganisation();
            try
            {
                // The checks below run with the allow-all-organisations setting forced on.
                _context.ForceAllowAllOrganisations(true);

                ValidateAllProjectsHaveProjectManager();
                ValidateAllProjectsHaveCorrectExchangeRate();
                // This is a case-sensitive, exact comparison. If the setting is missing, the
                // lookup gives null, so the sample check is skipped.
                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "sandbox")
                {
                    ValidateEnoughSamplesExists();
                }
                GetOrganisationPaidIncorretly();
                ValidateAllWrittenOffTransactionsHaveWriteOffDetails();
                ValidateAllProjectAndStageDatesHaveNoTimeComponent();
                
            }
            catch (Exception e)
            {
                TraceLogger.LogError("YODA VALIDATION exception:" + e.Message);
                TraceLogger.LogException(e);
            }
            finally
            {
                // The restore sits in finally, so the context returns to its saved value even when
                // a check throws.
                _context.ForceAllowAllOrganisations(initialValue);
            }
        }

    }
}
