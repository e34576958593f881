using System;
using System.Data;
using System.Linq;
using Bralario.Data.Concrete;
using Xunit;

namespace Bralario.Tests.Data
{
    /// <summary>
    /// The report query's in-memory steps over its result rows: duplicate rows merged by the
    /// design's merge functions (DatasetMergeHelper, as ReportQueryRepository.mergeDuplicateRows
    /// sets it up) and the rows sorted by the design's expression (DataSet.CustomSort).
    /// </summary>
    public class ReportRowsTests
    {
        private static DataSet Rows()
        {
            var table = new DataTable("Report");
            table.Columns.Add("Client");
            table.Columns.Add("Hours", typeof(decimal));
            table.Columns.Add("Staff");
            table.Columns.Add("Rate", typeof(int));
            table.Columns.Add("Entries", typeof(decimal));
            table.Rows.Add("Acme", 2.5m, "Ann", 100, 0m);
            table.Rows.Add("Bolt", 1m, "Ann", 90, 0m);
            table.Rows.Add("Acme", 4m, "Bob", 120, 0m);
            table.Rows.Add("Acme", DBNull.Value, "Ann", 80, 0m);
            var set = new DataSet();
            set.Tables.Add(table);
            set.Tables.Add(new DataTable("Other"));
            return set;
        }

        /// <summary>
        /// Rows that agree on every column without a function become one row, in the order their
        /// first row came; the other columns are summed, counted, joined or picked.
        /// </summary>
        [Fact]
        public void DuplicateRows_AreMergedByTheirColumnsFunctions()
        {
            var merge = new DatasetMergeHelper();
            merge.UniqueColumn("Client");
            merge.SumColumn("Hours");
            merge.CsvColumn("Staff");
            merge.MaxColumn("Rate");
            merge.CountColumn("Entries");
            var data = Rows();

            merge.Merge(ref data);

            var rows = data.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join(";", r.ItemArray)).ToList();
            Assert.Equal(new[] { "Acme;6.5;Ann, Bob;120;3", "Bolt;1;Ann;90;1" }, rows);
            Assert.Equal(new[] { "Report", "Other" }, data.Tables.Cast<DataTable>().Select(t => t.TableName));
        }

        /// <summary>
        /// The other functions: CONCAT keeps repeats, AVERAGE skips empty cells, MIN and LAST pick,
        /// a CSV of numbers turns the column into text, and with performSort the merged rows come
        /// in the order of the unique columns.
        /// </summary>
        [Fact]
        public void MergeFunctions_ConcatAverageMinLastAndSorting()
        {
            var merge = new DatasetMergeHelper();
            merge.UniqueColumn("Staff");
            merge.AverageColumn("Hours");
            merge.ConactColumn("Client");
            merge.MinColumn("Rate");
            merge.CsvColumn("Entries");
            var data = Rows();
            data.Tables[0].Rows.Add("Zeta", 1m, "Al", 70, 5m);

            merge.Merge(ref data, performSort: true);

            var rows = data.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join(";", r.ItemArray)).ToList();
            Assert.Equal(new[] { "Zeta;1;Al;70;5", "Acme,Bolt,Acme;1.75;Ann;80;0", "Acme;4;Bob;120;0" }, rows);
            Assert.Equal(typeof(string), data.Tables[0].Columns["Entries"].DataType);

            var last = new DatasetMergeHelper();
            last.UniqueColumn("Client");
            last.LastColumn("Staff");
            data = Rows();
            last.Merge(ref data);
            Assert.Equal(new[] { "Ann", "Ann" }, data.Tables[0].Rows.Cast<DataRow>().Select(r => r["Staff"]));
        }

        /// <summary>
        /// The design's sort expression orders the rows in place; columns the result lacks are
        /// skipped and an empty expression keeps the order.
        /// </summary>
        [Theory]
        [InlineData("[Client] DESC, [Rate]", "Bolt;Acme;Acme;Acme", "90;80;100;120")]
        [InlineData("[Missing], [Rate] desc", "Acme;Acme;Bolt;Acme", "120;100;90;80")]
        [InlineData("", "Acme;Bolt;Acme;Acme", "100;90;120;80")]
        public void SortExpression_OrdersTheRowsInPlace(string expression, string clients, string rates)
        {
            var data = Rows();
            var table = data.Tables[0];

            data.CustomSort(expression);

            Assert.Same(table, data.Tables[0]);
            Assert.Equal(clients, string.Join(";", table.Rows.Cast<DataRow>().Select(r => r["Client"])));
            Assert.Equal(rates, string.Join(";", table.Rows.Cast<DataRow>().Select(r => r["Rate"])));
        }
    }
}
