using System.Data;

namespace Bralario.Data.Excel.Entities
{
    /// <summary>
    /// Outcome of one workbook operation: the built workbook for exports, the read table for
    /// imports, and Message when Result is false.
    /// </summary>
    public class ExcelResponse
    {
        public bool Result { get; set; }
        public string Message { get; set; }
        public byte[] Workbook { get; set; }
        public DataTable Table { get; set; }
    }
}
