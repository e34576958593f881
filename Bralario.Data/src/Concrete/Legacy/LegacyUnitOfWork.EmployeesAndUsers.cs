/*
 * Reads employees, users and project audit entries out of the legacy SQL store for one
 * organisation and maps them onto admin model objects. Each public method builds its own SQL from
 * the connection's Slug schema name and streams the rows through _connection.ForEachRow. Employees
 * and Users first fill a list from one main query, then pass it through TeeEach steps that each
 * run one more query per person to attach costs, rates, overtimes, calendars and offices. Every
 * record is stamped with _connection.Timezone, and ProjectAudits folds transferred values into the
 * audit description text.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Item = Bralario.Models.Admin.Legacy.Item;

namespace Bralario.Data.Concrete.Legacy
{
    public partial class LegacyUnitOfWork : TableStorageContext, ILegacyUnitOfWork
    {
        /// <summary>
        /// Returns every row of the employees table as an Employee, with its cost history, extra
        /// rates, overtime links, calendars and office links attached; it runs one main query plus
        /// five queries per employee.
        /// </summary>
        public List<Employee> Employees()
        {
            // The subselect takes the first SecurityAccess access level linked to the employee and
            // isnull turns a missing link into level 0. The SQL orders by dECounter, but the
            // finished list is re-sorted by Id at the end, so that SQL order does not reach
            // callers.
            return new List<Employee>()
                    .Tee(list =>  _connection.ForEachRow("select *, isnull((select top 1 dAccessLevel from [" + _connection.Slug + "].SecurityAccess Where SecurityAccess.dEmployeeCounter = Employees.dCounter), 0) as [dAccessLevel] from " + _connection.Slug + ".employees order by employees.dECounter", row =>
                    {
                        // Fields come straight from the employee row; the date, boolean and
                        // numeric readers on row handle the column conversion.
                        var employee = new Employee
                        {
                            Id = row.LongValue("dCounter"),
                            Salutation = row.StringValue("dSalutation"),
                            Firstname = row.StringValue("dGivenName"),
                            Lastname = row.StringValue("dFamilyName"),
                            CardID = row.StringValue("dCardID"),
                            Position = row.StringValue("dPosition"),
                            Email = row.StringValue("dEmail"),
                            Active = row.BooleanValue("dActive"),
                            Start = row.DateValue("dStartDate").GetValueOrDefault(DateTime.UtcNow).Date,
                            AccessLevel = row.IntValue("dAccessLevel"),
                            PrimaryRateId = row.LongValue("dCECCounter"),
                            ReportsToId = row.LongValue("dECounter"),
                            Inspections = row.BooleanValue("dInspections"),
                            Address1 = row.StringValue("dAddr1"),
                            Address2 = row.StringValue("dAddr2"),
                            Town = row.StringValue("dTown"),
                            State = row.StringValue("dState"),
                            PostCode = row.StringValue("dPostCode"),
                            Country = row.StringValue("dCountry"),
                            Tel = row.StringValue("dTel"),
                            Extension = row.StringValue("dExt"),
                            Mobile = row.StringValue("dMobile"),
                            Fax = row.StringValue("dFax"),
                            PrivateTel = row.StringValue("dResTel"),
                            PrivateMobile = row.StringValue("dResMobile"),
                            PrivateFax = row.StringValue("dResFax"),
                            PrivateEmail = row.StringValue("dResEmail"),
                            // Used for implementing users
                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                            OperatorId = row.StringValue("dOperatorId"),
                            OrganisationTimezone = _connection.Timezone
                        };

                        // The primary rate goes into Rates first, holding only its Id; the TeeEach
                        // query below adds the other rates and skips this one.
                        employee.Rates.Add(new Rate { Id = employee.PrimaryRateId });

                        // Only inactive employees get an End date. Active employees keep whatever
                        // End the Employee object starts with, even when dFinishDate holds a
                        // value.
                        if (!employee.Active)
                        {
                            employee.End = row.DateValue("dFinishDate");
                        }

                        // The current cost comes from pay columns on the employee row itself, so
                        // its Id is the employee's Id rather than an EmployeeSalary counter, and
                        // it has no ToDate.
                        employee.Costs.Add(new EmployeeCost
                        {
                            Id = employee.Id,
                            PayTypeId = row.LongValue("dTypeCounter"),
                            CalculateBy = row.LongValue("dRateLock"),
                            FromDate = row.DateValue("dEffectiveDate"),
                            Salary = row.DecimalValue("dSalary"),
                            SalaryPlus = row.DecimalValue("dSalaryPlus"),
                            Super = row.DecimalValue("dSuper"),
                            SuperValue = row.DecimalValue("dSuperValue"),
                            Package = row.DecimalValue("dPackage"),
                            PayNotes = row.StringValue("dPayNotes"),
                            Rate = row.DecimalValue("dRate"),
                            OHAdj = row.DecimalValue("dOHadj"),
                            Cost = row.DecimalValue("dCost"),
                            Hours = row.DecimalValue("dHours"),
                            AVFact = row.DecimalValue("dAvFact"),
                            UTFact = row.DecimalValue("dUtFact"),
                            // Used for implementing users
                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                            OrganisationTimezone = _connection.Timezone
                        });

                        // The employee is added only after its primary rate and current cost
                        // exist, so each later TeeEach step can rely on them.
                        list.Add(employee);
                    }))
                    .TeeEach(employee =>
                    {
                        // Index 0 is the current cost added while reading the employee row,
                        // because it was the first cost added. This holds only until the sort at
                        // the end of this step.
                        var currenctCost = employee.Costs[0];
                        // Past salary rows are the inactive EmployeeSalary rows for this employee,
                        // and each becomes a historical cost entry.
                        _connection.ForEachRow($"select * from {_connection.Slug}.EmployeeSalary WHERE dEmployeeCounter = {employee.Id} AND dActive = 0", row =>
                        {
                            // When the current cost starts on or before a past row's end, it is
                            // moved to the day after that end. For example, a current start on day
                            // 10 and a past row ending on day 15 give a new start of day 16. A
                            // null on either side counts as today's local date, so a past row with
                            // no end date moves the current start to tomorrow.
                            if (currenctCost.FromDate.GetValueOrDefault(DateTime.Now).Date <= row.DateValue("dToDate").GetValueOrDefault(DateTime.Now).Date)
                            {
                                // The date is adjusted again for each past row, so after the loop
                                // it falls after the latest matching end date.
                                currenctCost.FromDate = row.DateValue("dToDate").GetValueOrDefault(DateTime.Now).Date.AddDays(1);
                            }

                            // A past row with no end date gets the current local time as its
                            // ToDate, with the time kept. Its Updated and UpdatedBy repeat the
                            // dEDate and dEUser created stamps.
                            employee.Costs.Add(new EmployeeCost
                            {
                                Id = row.LongValue("dCounter"),
                                PayTypeId = row.LongValue("dTypeCounter"),
                                CalculateBy = row.LongValue("dRateLock"),
                                FromDate = row.DateValue("dFromDate"),
                                ToDate = row.DateValue("dToDate").GetValueOrDefault(DateTime.Now),
                                Salary = row.DecimalValue("dSalary"),
                                SalaryPlus = row.DecimalValue("dSalaryPlus"),
                                Super = row.DecimalValue("dSuper"),
                                SuperValue = row.DecimalValue("dSuperValue"),
                                Package = row.DecimalValue("dPackage"),
                                PayNotes = row.StringValue("dPayNotes"),
                                Rate = row.DecimalValue("dRate"),
                                OHAdj = row.DecimalValue("dOHadj"),
                                Cost = row.DecimalValue("dCost"),
                                Hours = row.DecimalValue("dHours"),
                                AVFact = row.DecimalValue("dAvFact"),
                                UTFact = row.DecimalValue("dUtFact"),
                                // Used for implementing users
                                Created = row.DateValue("dEDate"),
                                CreatedBy = row.StringValue("dEUser"),
                                Updated = row.DateValue("dEDate"),
                                UpdatedBy = row.StringValue("dEUser"),
                                OrganisationTimezone = _connection.Timezone
                            });
                        });

                        // Sorts the costs by start date, oldest first. LINQ places null FromDate
                        // values before all dates, and after this the current cost is no longer
                        // guaranteed to be at index 0.
                        employee.Costs = employee.Costs.OrderBy(o => o.FromDate).ToList();
                    })
                    .TeeEach(employee =>
                    {
                        // Adds the employee's other classification rates. The primary rate is
                        // excluded because it was added earlier, and a rate counter with no row in
                        // ratesmaster is left out.
                        _connection.ForEachRow($"select * from {_connection.Slug}.EmpClassification WHERE dEmpCounter = {employee.Id} AND  dCECCounter <> {employee.PrimaryRateId} AND dCECCounter in (select dcounter from [{_connection.Slug}].ratesmaster)", row =>
                        {
                            employee.Rates.Add(new Rate { Id = row.LongValue("dCECCounter") });
                        });
                    })
                    .TeeEach(employee =>
                    {
                        _connection.ForEachRow($"select * from {_connection.Slug}.EmpOTRates WHERE  dEmpCounter = {employee.Id}", row =>
                        {
                            // Overtime links carry only the overtime rate's counter as Id; the
                            // rest of the overtime data is not loaded here.
                            employee.Overtimes.Add(new Overtime { Id = row.LongValue("dOTRateCounter") });
                        });
                    })
                    .TeeEach(employee =>
                    {
                        // Calendar rows are TermTypes rows whose parent is this employee and whose
                        // dParentType is 12.
                        _connection.ForEachRow($"select * from {_connection.Slug}.TermTypes WHERE dParentCounter = {employee.Id} AND dParentType = 12", row =>
                        {
                            // Each calendar keeps its own counter as Id and records its hours and
                            // weekday flags as stored. Like the past costs, its Updated fields
                            // reuse the created stamps.
                            employee.Calendars.Add(new EmployeeCalendar
                            {
                                Id = row.LongValue("dCounter"),
                                EmployeeId = row.LongValue("dParentCounter"),
                                Hours = row.DecimalValue("dHours"),
                                IsActive = row.BooleanValue("dActive"),
                                Mon = row.BooleanValue("dMon"),
                                Tue = row.BooleanValue("dTue"),
                                Wed = row.BooleanValue("dWed"),
                                Thu = row.BooleanValue("dThu"),
                                Fri = row.BooleanValue("dFri"),
                                Sat = row.BooleanValue("dSat"),
                                Sun = row.BooleanValue("dSun"),
                                // Used for implementing users
                                Created = row.DateValue("dEDate"),
                                CreatedBy = row.StringValue("dEUser"),
                                Updated = row.DateValue("dEDate"),
                                UpdatedBy = row.StringValue("dEUser"),
                                OrganisationTimezone = _connection.Timezone
                            });
                        });
                    })
                    .TeeEach(employee =>
                    {
                        // Offices reach an employee only through a SecurityAccess row, so an
                        // employee with no security record gets no offices. Only links with
                        // dLinkType 1 are read.
                        _connection.ForEachRow($"SELECT OfficeLink.* FROM {_connection.Slug}.OfficeLink INNER JOIN {_connection.Slug}.SecurityAccess ON (OfficeLink.dParentCounter = SecurityAccess.dCounter) WHERE SecurityAccess.dEmployeeCounter = {employee.Id} AND OfficeLink.dLinkType = 1", row =>
                        {
                            // LinkType is set to the constant 1 to match the filter in the query
                            // rather than read from the row.
                            employee.Offices.Add(new OfficeLink
                            {
                                Id = row.LongValue("dCounter"),
                                LinkType = 1,
                                OfficeId = row.LongValue("dOfficeCounter"),
                                IsPrimary = row.BooleanValue("dIsPrimary"),
                                // Used for implementing users
                                Created = row.DateValue("dEDate"),
                                CreatedBy = row.StringValue("dEUser"),
                                Updated = row.DateValue("dEDate"),
                                UpdatedBy = row.StringValue("dEUser")
                            });
                        });
                    })
                    .OrderBy(s => s.Id)
                    .ToList();
        }

        /// <summary>
        /// Returns login-only users: SecurityAccess rows with no linked employee (dEmployeeCounter
        /// 0) and a counter above 1000000001. These are returned as Employee objects whose Id is
        /// the SecurityAccess counter. The list is not sorted, so it keeps the order the query
        /// returns.
        /// </summary>
        public List<Employee> Users()
        {
            // Unlike Employees, the security row holds the user's name and access level directly,
            // so no subselect is needed.
            return new List<Employee>()
                .Tee(list => _connection.ForEachRow("select * from [" + _connection.Slug + "].SecurityAccess where dEmployeeCounter = 0 and dCounter > 1000000001", row =>
                {
                    // Email is set to an empty string rather than read, and contact, rate and cost
                    // fields are left at their defaults.
                    var employee = new Employee
                    {
                        Id = row.LongValue("dCounter"),
                        Firstname = row.StringValue("dGivenName"),
                        Lastname = row.StringValue("dFamilyName"),
                        Email = "",
                        Active = row.BooleanValue("dActive"),
                        AccessLevel = row.IntValue("dAccessLevel"),
                        // Used for implementing users
                        Created = row.DateValue("dEDate"),
                        CreatedBy = row.StringValue("dEUser"),
                        Updated = row.DateValue("dUDate"),
                        UpdatedBy = row.StringValue("dUUser"),
                        OrganisationTimezone = _connection.Timezone
                    };
                    // Every matching row becomes one user; users have no cost, rate or calendar
                    // steps.
                    list.Add(employee);
                }))
                .TeeEach(user =>
                {
                    // The user's Id is itself the SecurityAccess counter, so office links match
                    // dParentCounter against it directly, with no join through SecurityAccess as
                    // in Employees.
                    _connection.ForEachRow($"SELECT OfficeLink.* FROM {_connection.Slug}.OfficeLink WHERE dParentCounter = {user.Id} AND OfficeLink.dLinkType = 1", officeLink =>
                    {
                        user.Offices.Add(new OfficeLink
                        {
                            Id = officeLink.LongValue("dCounter"),
                            LinkType = 1,
                            OfficeId = officeLink.LongValue("dOfficeCounter"),
                            IsPrimary = officeLink.BooleanValue("dIsPrimary"),
                            // Used for implementing users
                            Created = officeLink.DateValue("dEDate"),
                            CreatedBy = officeLink.StringValue("dEUser"),
                            Updated = officeLink.DateValue("dEDate"),
                            UpdatedBy = officeLink.StringValue("dEUser"),
                        });
                    });
                });
        }

        /// <summary>
        /// Returns audit trail entries for projects and their sub projects in the connection's
        /// offices, ordered by project counter and then date, as Items.
        /// </summary>
        public List<Item> ProjectAudits()
        {
            // The SQL unions two selects. The first takes active project-level audit rows that
            // have no drawing register counter. The second takes sub project rows, resolves them
            // to their project through projectdetails and prefixes the change text with the detail
            // name. Both keep only projects whose office is in MultiOfficeIds and that pass the
            // IncludedProjects join, and both sum the transferred audittransfer values into Value.
            var commandText = @"
                " + _connection.IncludedProjectsWithoutOffice() + @"
                select audittrail.dCounter, audittrail.dparentcounter as [ProjectCounter], audittrail.dDate, audittrail.dUser, audittrail.dChanges 
                , (select  Sum(audittransfer.dValue) from " + _connection.Slug + @".audittransfer where audittransfer.daudittrailcounter = audittrail.dcounter and audittransfer.dIsTransferred = 1) as [Value]
                from " + _connection.Slug + @".audittrail
                inner join " + _connection.Slug + @".projects on audittrail.dparentcounter = projects.dcounter and projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                where audittrail.dParentType = 'PROJECT' and audittrail.dActive = 1 and audittrail.dDrawingRegisterCounter = 0
 
                union

                select audittrail.dCounter, projectdetails.dprojectcounter as [ProjectCounter], audittrail.dDate, audittrail.dUser, projectdetails.dName + ': ' + audittrail.dChanges 
                , (select  Sum(audittransfer.dValue) from " + _connection.Slug + @".audittransfer where audittransfer.daudittrailcounter = audittrail.dcounter and audittransfer.dIsTransferred = 1) as [Value]
                from " + _connection.Slug + @".audittrail 
                inner join " + _connection.Slug + @".projectdetails on audittrail.dparentcounter= projectdetails.dcounter
                inner join " + _connection.Slug + @".projects on projectdetails.dProjectCounter = projects.dcounter and projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @"                 
                where dparenttype = 'SUB PROJECT'
                order by ProjectCounter, dDate
            ";

            // Rows stream through one ForEachRow pass. Each kept row becomes one Item, and no
            // further queries run.
            return new List<Item>()
                .Tee(list => _connection.ForEachRow(commandText, row =>
                {
                    // Rows whose project counter is 1000000000 are skipped and produce no Item.
                    if (row.LongValue("ProjectCounter") != 1000000000)
                    {
                        // An audit entry has only a date and user, so the same pair fills both the
                        // created and updated stamps.
                        var item = new Item
                        {
                            Id = row.LongValue("dCounter"),
                            ProjectId = row.LongValue("ProjectCounter"),
                            Description = row.StringValue("dChanges"),
                            Created = row.DateValue("dDate"),
                            CreatedBy = row.StringValue("dUser"),
                            Updated = row.DateValue("dDate"),
                            UpdatedBy = row.StringValue("dUser"),
                            OrganisationTimezone = _connection.Timezone
                        };

                        // A non-zero Value is appended to the description. For example, a change
                        // text of "Status changed" with a value of 250 becomes "Status changed,
                        // value " followed by 250 in the short currency format. A Value of 0
                        // leaves the text unchanged.
                        if (row.DecimalValue("Value") != 0)
                        {
                            item.Description += ", value " + row.DecimalValue("Value").ToShortCurrencyFormat();
                        }

                        // Items keep the project-then-date order of the SQL, because the list is
                        // not re-sorted afterwards.
                        list.Add(item);
                    }
                }));
        }
    }
}
