/*
 * Builds aged-debtor and aged-WIP summaries for an organisation by sorting summary rows into age
 * ranges and totalling a count and a value for each range. The list-returning methods load the
 * organisation's configuration from ConfigurationService and fetch summary rows through the unit
 * of work. They ask the configuration to classify each row, then merge rows with the same range
 * label into one entry, found by a linear position search. Results are ordered by each group's
 * Days value. GetAgedDebtor instead classifies one due date against the configured thresholds with
 * SortIntoRangeAndColor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
	public class ProjectStatisticsService : IProjectStatisticsService
	{
		private IDatabaseUnitOfWork _unitOfWork;
		private ConfigurationService _configurationService;

		public ProjectStatisticsService(
			IDatabaseUnitOfWork unitOfWork,
			ConfigurationService configurationService
		)
		{
			_unitOfWork = unitOfWork;
			_configurationService = configurationService;
		}

		public List<AgedDebtor> GetAgedDebtors(long organisationId, long projectId)
		{
			var debtors = new List<AgedDebtor>();
			var projectIds = new List<long>();
			// When projectId is zero, the id list is passed to the query empty.
			if (projectId != 0)
			{
				projectIds.Add(projectId);
			}
			var config = _configurationService.GetByOrganisationId(organisationId);
			var invoices = new List<AgedDebtorSummary>();
			// AgedDebtorDueDate only chooses which summary query runs; rows from either query are
			// classified and merged the same way.
			if (config.AgedDebtorDueDate)
			{
				invoices = _unitOfWork.Invoices.GetAgedDebtorSummaryGroupedByDueDate(organisationId, projectIds).ToList();
			}
			else
			{
				invoices = _unitOfWork.Invoices.GetAgedDebtorSummaryGroupedByInvoiceDate(organisationId, projectIds).ToList();
			}

			foreach (var invoice in invoices)
			{
				var myGroup = config.GetAgedDebtorGroup(invoice.Date, invoice.DueDate, invoice.Status, invoice.OwingIncTax);
				var range = myGroup.Range;
				var color = myGroup.Color;
				var days = myGroup.Days;

				// Entries are keyed on the range label string. The first row in a range creates an
				// entry with total 1, and later rows add to it; for example, three invoices in one
				// range owing 100, 50 and 25 give total 3 and invoiceValueTotal 175.
				var position = GetAgedDebtorPosition(debtors, range);
				var owing = invoice.OwingIncTax;
				if (position == -1)
				{
					debtors.Add(
						new AgedDebtor()
						{
							total = 1,
							range = range,
							color = color,
							invoiceValueTotal = owing,
							colorKey = days
						}
					);
				}
				else
				{
					debtors[position].total += 1;
					debtors[position].invoiceValueTotal += owing;
				}
			}

			// colorKey holds the group's Days, so this orders the buckets by that value rather
			// than by the order rows arrived from the query.
			debtors = debtors.OrderBy(r => r.colorKey).ToList();
			return debtors;
		}

		public List<AgedDebtor> GetMyAgedDebtors(long organisationId, long managerId)
		{
			var debtors = new List<AgedDebtor>();
			var projectIds = new List<long>();

			var projects = _unitOfWork.ProjectContacts.ProjectsByManager(organisationId, managerId);
			// A null result leaves the id list empty, so the check below still applies.
			if (projects != null)
			{
				projectIds = projects.Select(p => p.Id).Distinct().ToList();
			}

			// With no managed projects, a single id of 0 is sent, so the query never receives an
			// empty list here.
			if (projectIds.Count == 0)
			{
				projectIds.Add(0);
			}

			var config = _configurationService.GetByOrganisationId(organisationId);
			var invoices = new List<AgedDebtorSummary>();
			if (config.AgedDebtorDueDate)
			{
				invoices = _unitOfWork.Invoices.GetAgedDebtorSummaryGroupedByDueDate(organisationId, projectIds).ToList();
			}
			else
			{
				invoices = _unitOfWork.Invoices.GetAgedDebtorSummaryGroupedByInvoiceDate(organisationId, projectIds).ToList();
			}

			foreach (var invoice in invoices)
			{
				var myGroup = config.GetAgedDebtorGroup(invoice.Date, invoice.DueDate, invoice.Status, invoice.OwingIncTax);
				var range = myGroup.Range;
				var color = myGroup.Color;
				var days = myGroup.Days;

				var position = GetAgedDebtorPosition(debtors, range);
				var owing = invoice.OwingIncTax;
				if (position == -1)
				{
					debtors.Add(
						new AgedDebtor()
						{
							total = 1,
							range = range,
							color = color,
							invoiceValueTotal = owing,
							colorKey = days
						}
					);
				}
				else
				{
					debtors[position].total += 1;
					debtors[position].invoiceValueTotal += owing;
				}
			}

			debtors = debtors.OrderBy(r => r.colorKey).ToList();
			return debtors;
		}

		public AgedDebtor GetAgedDebtor(long organisationId, long projectId, DateTime dueDate)
		{
			var transactions = _unitOfWork.Transactions.GetAllByProjectId(organisationId, projectId);
			var config = _configurationService.GetByOrganisationId(organisationId);

			// The configured thresholds are bracketed by 0 and int.MaxValue, giving five bands for
			// five colours. The last entry is never compared; reaching it selects the open-ended
			// band.
			var ranges = new List<int?>() { 0, config.AgedDebtorTo1, config.AgedDebtorTo2, config.AgedDebtorTo3, config.AgedDebtorTo4, int.MaxValue };
			var colors = new List<string>() { config.AgedDebtorColor1, config.AgedDebtorColor2, config.AgedDebtorColor3, config.AgedDebtorColor4, config.AgedDebtorColorGreaterThan };
			// Convert.ToInt32 rounds the fractional day count to the nearest whole number. A due
			// date in the future gives a negative count, which lands in the first band.
			var days = Convert.ToInt32((DateTime.Now - dueDate).TotalDays);
			var rangeAndColor = SortIntoRangeAndColor(ranges, colors, days);
			// The result has the form range:color:index; only the first two fields are used.
			var range = rangeAndColor.Split(':')[0];
			var color = rangeAndColor.Split(':')[1];

			var debtor = new AgedDebtor()
			{
				range = range,
				color = color
			};

			return debtor;
		}

		public List<AgedWip> GetForMyProjects(long organisationId, long staffId)
		{
			var wips = new List<AgedWip>();

			var myprojects = _unitOfWork.ProjectContacts.ProjectsByManager(organisationId, staffId);
			var projectIds = myprojects.Select(p => p.Id).Distinct().ToList();

			if (projectIds.Count == 0)
			{
				projectIds.Add(0);
			}

			var transactions = _unitOfWork.Transactions.GetAgedWipSummaries(organisationId, projectIds);
			var config = _configurationService.GetByOrganisationId(organisationId);

			foreach (var transaction in transactions)
			{
				var myGroup = config.GetAgedWipGroup(transaction.Date, transaction.StatusId, transaction.WipValueTotal);
				var range = myGroup.Range;
				var color = myGroup.Color;
				var days = myGroup.Days;

				var position = GetWipPosition(wips, range);
				// Only rows with status 20 or 55 add their WIP value; every row still adds one to
				// the count.
				var invoiceValueTotal = transaction.StatusId == 20 || transaction.StatusId == 55 ? transaction.WipValueTotal : 0;
				if (position == -1)
				{
					wips.Add(
						new AgedWip()
						{
							total = 1,
							range = range,
							color = color,
							invoiceValueTotal = invoiceValueTotal,
							colorKey = days
						}
					);
				}
				else
				{
					wips[position].total += 1;
					wips[position].invoiceValueTotal += invoiceValueTotal;
				}
			}

			wips = wips.OrderBy(r => r.colorKey).ToList();
			return wips;
		}

		public List<AgedWip> GetById(long organisationId, long projectId)
		{
			var wips = new List<AgedWip>();
			var projectIds = new List<long>();
			if (projectId != 0)
			{
				projectIds.Add(projectId);
			}

			var transactions = _unitOfWork.Transactions.GetAgedWipSummaries(organisationId, projectIds);
			var config = _configurationService.GetByOrganisationId(organisationId);

			foreach (var transaction in transactions)
			{
				var myGroup = config.GetAgedWipGroup(transaction.Date, transaction.StatusId, transaction.WipValueTotal);
				var range = myGroup.Range;
				var color = myGroup.Color;
				var days = myGroup.Days;

				var position = GetWipPosition(wips, range);
				var invoiceValueTotal = transaction.StatusId == 20 || transaction.StatusId == 55 ? transaction.WipValueTotal : 0;
				if (position == -1)
				{
					wips.Add(
						new AgedWip()
						{
							total = 1,
							range = range,
							color = color,
							invoiceValueTotal = invoiceValueTotal,
							colorKey = days
						}
					);
				}
				else
				{
					wips[position].total += 1;
					wips[position].invoiceValueTotal += invoiceValueTotal;
				}
			}

			wips = wips.OrderBy(r => r.colorKey).ToList();
			return wips;
		}

		#region Private methods

		/// <summary>
		/// Returns the index of the first entry whose range equals the given label, or -1 so the
		/// caller creates a new entry.
		/// </summary>
		private int GetWipPosition(List<AgedWip> wips, string range)
		{
			for (var i = 0; i < wips.Count; i++)
			{
				if (wips[i].range == range)
				{
					return i;
				}
			}

			return -1;
		}

		private int GetAgedDebtorPosition(List<AgedDebtor> data, string range)
		{
			for (var i = 0; i < data.Count; i++)
			{
				if (data[i].range == range)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Walks the bounds in pairs and returns "lower-upper:color:index" for the first upper
		/// bound above days. For example, with bounds 0,30,60,90,120,MaxValue and days 45, it
		/// returns "30-60" with the second colour and index 1, while days 200 reaches the last
		/// bound and returns "120+" with the fifth colour and index 4.
		/// </summary>
		private string SortIntoRangeAndColor(List<int?> ranges, List<string> colors, int days)
		{
			for (var i = 1; i < ranges.Count; i++)
			{
				if (i == ranges.Count - 1)
				{
					return ranges[i - 1] + "+:" + colors[i - 1] + ":" + (i - 1);
				}

				else if (days < ranges[i])
				{
					return ranges[i - 1] + "-" + ranges[i] + ":" + colors[i - 1] + ":" + (i - 1);
				} else if (ranges[i] == 0)
				{
					return ranges[i - 1] + "+:" + colors[i - 1] + ":" + (i - 1);
				}
			}

			// Reached only when ranges has fewer than two entries.
			return "no range";
		}

		#endregion
	}
}
