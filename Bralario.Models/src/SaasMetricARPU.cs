/*
 * Holds monthly SaaS metric snapshots: revenue per user across six currencies, client counts by
 * plan with churn and trial conversion, and plan-level counts. SaasMetricARPU builds one revenue
 * total by adding AUD unconverted and multiplying each other currency by its exchange rate. It
 * then divides that total by the user count summed over all currencies. SaasMetricClient sums
 * active, expired and trial-expired counts across three plans and derives ratios from them.
 * OrganisationApru carries one subscription's figures, and a list of them hangs off each ARPU
 * snapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
	/// <summary>
	/// Per-subscription snapshot that derives nothing, so every figure here is set from outside.
	/// </summary>
	public class OrganisationApru
	{
		public long SubscriptionId { get; set; }


		public decimal ArpuUSD { get; set; }
		public decimal ArpuNZD { get; set; }
		public decimal ArpuEur { get; set; }
		public decimal ArpuCAD { get; set; }

		#region RevenuePerMonthXXX
		public double RevenuePerMonthAUD { get; set; }

		public double RevenuePerMonthUSD { get; set; }

		public double RevenuePerMonthNZD { get; set; }
		public double RevenuePerMonthEUR { get; set; }
		public double RevenuePerMonthCAD { get; set; }
		public double RevenuePerMonthGBP { get; set; }
		#endregion

		public double XRateUSD { get; set; }
		public double XRateNZD { get; set; }
		public double XRateEUR { get; set; }
		public double XRateCAD { get; set; }
		public double XRateGBP { get; set; }

		public long OrganisationId { get; set; }
		public string OrganisationName { get; set; }

		public string SubscriptionName { get; set; }
	}

	public class SaasMetricARPU
	{

		public SaasMetricARPU()
		{
			// Rates default to 1, so any rate left unset adds that currency's revenue at face
			// value into RevenuePerMonth.
			this.Period = "MONTH";
			this.XRateUSD = 1;
			this.XRateNZD = 1;
			this.XRateEUR = 1;
			this.XRateCAD = 1;
			this.XRateGBP = 1;
			this.OrganisationAprus = new List<OrganisationApru>();
		}

		public string Id { get; set; }
		public string Period { get; set; }
		public DateTime Date { get; set; }

		/// <summary>
		/// Formats as day without a leading zero, short month name and four-digit year, using the
		/// current culture's month names.
		/// </summary>
		[NotMapped]
		public string DateFormatted
		{
			get
			{
				return Date.ToString("d MMM yyyy");
			}
		}

		[NotMapped]
		public string Month	{
			get
			{
				return Date.ToString("MMM yyyy");
			}
		}

		public double XRateUSD { get; set; }
		public double XRateNZD { get; set; }
		public double XRateEUR { get; set; }
		public double XRateCAD { get; set; }
		public double XRateGBP { get; set; }

		#region Revenue Per User
		[NotMapped]
		public double RevenuePerUser
		{
			get
			{
				// Zero revenue or zero users returns 0 instead of dividing; otherwise, for
				// example, 1000 over 3 users gives 333.33.
				if (RevenuePerMonth == 0 || Users == 0) return 0;                
				else return Math.Round((this.RevenuePerMonth / this.Users), 2);
			}
		}

		[NotMapped]
		public double RevenuePerUserAUD
		{
			get
			{
				// Same guard per currency, using only that currency's own revenue and users, so no
				// exchange rate is applied.
				if (this.RevenuePerMonthAUD == 0 || this.UsersAUD == 0) return 0;
				else	return Math.Round((this.RevenuePerMonthAUD / this.UsersAUD), 2);
			}
		}

		[NotMapped]
		public double RevenuePerUserUSD
		{
			get
			{
				if (this.RevenuePerMonthUSD == 0 || UsersUSD == 0)
					return 0;
				else
					return Math.Round((this.RevenuePerMonthUSD / this.UsersUSD), 2);
			}
		}

		[NotMapped]
		public double RevenuePerUserNZD
		{
			get
			{
				if (this.RevenuePerMonthNZD == 0 || UsersNZD == 0)
					return 0;
				else
					return Math.Round((this.RevenuePerMonthNZD / this.UsersNZD), 2);
			}
		}

		[NotMapped]
		public double RevenuePerUserEUR
		{
			get
			{
				if (this.RevenuePerMonthEUR == 0 || UsersEUR == 0)
					return 0;
				else
					return Math.Round((this.RevenuePerMonthEUR / this.UsersEUR), 2);
			}
		}

		[NotMapped]
		public double RevenuePerUserCAD
		{
			get
			{
				if (this.RevenuePerMonthCAD == 0 || UsersCAD == 0)
					return 0;
				else
					return Math.Round((this.RevenuePerMonthCAD / this.UsersCAD), 2);
			}
		}

		[NotMapped]
		public double RevenuePerUserGBP
		{
			get
			{
				if (this.RevenuePerMonthGBP == 0 || UsersGBP == 0)
					return 0;
				else
					return Math.Round((this.RevenuePerMonthGBP / this.UsersGBP), 2);
			}
		}
		#endregion

		#region Revenue Per Month
		[NotMapped]
		public double RevenuePerMonth
		{
			get
			{
				// Each converted amount is rounded to two places before summing, e.g. USD 100 at
				// rate 1.4567 adds 145.67, while AUD is added unrounded.
				return this.RevenuePerMonthAUD
					+ Math.Round(this.RevenuePerMonthUSD * this.XRateUSD, 2)
					+ Math.Round(this.RevenuePerMonthNZD * this.XRateNZD, 2)
					+ Math.Round(this.RevenuePerMonthEUR * this.XRateEUR, 2)
					+ Math.Round(this.RevenuePerMonthCAD * this.XRateCAD, 2)
					+ Math.Round(this.RevenuePerMonthGBP * this.XRateGBP, 2);
			}
		}

		public double RevenuePerMonthAUD { get; set; }

		public double RevenuePerMonthUSD { get; set; }

		public double RevenuePerMonthNZD { get; set; }
		public double RevenuePerMonthEUR { get; set; }
		public double RevenuePerMonthCAD { get; set; }
		public double RevenuePerMonthGBP { get; set; }
		#endregion

		#region USERS
		[NotMapped]
		public int Users
		{
			get
			{
				// Counts paying users across all six currencies; trial users are summed separately
				// in TrialUsers.
				return UsersAUD + UsersUSD + UsersNZD + UsersCAD + UsersEUR + UsersGBP;
			}
		}

		/// <summary>
		/// Sums trial users across the same six currencies as Users.
		/// </summary>
		public int TrialUsers
		{
			get
			{
				return TrialUsersAUD + TrialUsersUSD + TrialUsersNZD + TrialUsersCAD + TrialUsersEUR + TrialUsersGBP;
			}
		}

		public int UsersAUD { get; set; }

		public int UsersUSD { get; set; }

		public int UsersNZD { get; set; }
		public int UsersEUR { get; set; }
		public int UsersCAD { get; set; }
		public int UsersGBP { get; set; }

		public int TrialUsersAUD { get; set; }
		public int TrialUsersUSD { get; set; }
		public int TrialUsersNZD { get; set; }
		public int TrialUsersEUR { get; set; }
		public int TrialUsersCAD { get; set; }
		public int TrialUsersGBP { get; set; }
		#endregion
		public int Profiles { get; set; }

		[NotMapped]
		public int SubscriberProfiles
		{
			get
			{
				// All profiles less non-subscribers, e.g. 120 - 20 = 100; nothing here prevents a
				// negative result.
				return Profiles - NonSubscriberProfiles;
			}
		}
		public int NonSubscriberProfiles { get; set; }


		/// <summary>
		/// Not stored with the snapshot; the constructor starts it empty, so callers can add to it
		/// without a null check.
		/// </summary>
		[NotMapped]
		public List<OrganisationApru> OrganisationAprus { get; set; }
	}

	public class SaasMetricClient
	{
		public SaasMetricClient()
		{
			this.Period = "MONTH";
		}

		public string Id { get; set; }
		public string Period { get; set; }
		public DateTime Date { get; set; }

		[NotMapped]
		public string DateFormatted
		{
			get
			{
				return Date.ToString("d MMM yyyy");
			}
		}

		[NotMapped]
		public string Month
		{
			get
			{
				return Date.ToString("MMM yyyy");
			}
		}

		[NotMapped]
		public int Clients
		{
			get
			{
				// Counts active professional, business and enterprise subscriptions only; trial
				// counts are left out.
				return this.ProfessionalActive + this.BusinessActive + this.EnterpriseActive;
			}
		}

		[NotMapped]
		public int Expired
		{
			get
			{
				return ProfessionalExpired + BusinessExpired + EnterpriseExpired;
			}
		}

		[NotMapped]
		public int TrialExpired
		{
			get
			{
				return ProfessionalTrialExpired + BusinessTrialExpired + EnterpriseTrialExpired;
			}
		}
		[NotMapped]
		public double Churn
		{
			get
			{
				// Expired over clients plus expired, rounded to two places: 10 active and 5
				// expired give 5/15 = 0.33. No clients or no expiries returns 0.
				if (Clients == 0 || Expired == 0) return default(Double);
				else return Math.Round((double)Expired / (Clients + Expired), 2);
			}
		}
		[NotMapped]
		public double TrialConversion
		{
			get
			{
				// With no expired trials, returns 100 when any client or expiry exists and 0
				// otherwise. With expired trials but no clients or expiries, returns 0. Otherwise
				// returns clients plus expired over that sum plus expired trials, rounded to two
				// places, e.g. 30 over 40 gives 0.75.
				if (this.TrialExpired == 0 && (this.Clients != 0 || this.Expired != 0)) return 100;
				else if (this.TrialExpired == 0 || this.Clients == 0 && this.Expired == 0) return default(Double);
				else return Math.Round((double)(this.Clients + this.Expired) / (this.Clients + this.Expired + this.TrialExpired), 2);
			}
		}

		/// <summary>
		/// These counts feed Clients, Expired and TrialExpired; the three plain Trial counts feed
		/// none of the derived values.
		/// </summary>
		public int ProfessionalTrial { get; set; }
		public int ProfessionalTrialExpired { get; set; }
		public int ProfessionalActive { get; set; }
		public int ProfessionalExpired { get; set; }
		public int BusinessTrial { get; set; }
		public int BusinessTrialExpired { get; set; }
		public int BusinessActive { get; set; }
		public int BusinessExpired { get; set; }
		public int EnterpriseTrial { get; set; }
		public int EnterpriseTrialExpired { get; set; }
		public int EnterpriseActive { get; set; }
		public int EnterpriseExpired { get; set; }



		/// <summary>
		/// A separate set of counts, General through Survey, that no derived value in this class
		/// uses.
		/// </summary>
		public int General { get; set; }
		public int Architect { get; set; }
		public int Engineer { get; set; }
		public int Construction { get; set; }
		public int Environmental { get; set; }
		public int Urban { get; set; }
		public int ProjectManagement { get; set; }
		public int Survey { get; set; }
	}

	public class SaasMetricProductLevel
	{
		public SaasMetricProductLevel()
		{
			this.Period = "MONTH";
		}

		public string Id { get; set; }
		public string Period { get; set; }
		public DateTime Date { get; set; }

		[NotMapped]
		public string DateFormatted
		{
			get
			{
				return Date.ToString("d MMM yyyy");
			}
		}

		[NotMapped]
		public string Month
		{
			get
			{
				return Date.ToString("MMM yyyy");
			}
		}

		public int TrialProfessional { get; set; }
		public int TrialBusiness { get; set; }
		public int TrialEnterprise { get; set; }

		public int Professional { get; set; }
		public int Business { get; set; }
		public int Enterprise { get; set; }
	}
}
