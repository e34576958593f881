namespace Bralario.Data.Excel.Concrete
{
    using System;

    internal partial class WorkbookWithPivot : WorkbookBase
    {
        /// <summary>
        /// The workbook holds the data sheet only. The pivot sheet and pivot cache generators of
        /// this class describe a fixed sample sheet and have no pivot table part to go with them,
        /// so they are not added.
        /// </summary>
        public Byte[] CreatePackage()
        {
            WorkbookWithData workbook = new WorkbookWithData() { SheetName = SheetName, Data = Data, StandardStrings = StandardStrings };
            return workbook.CreatePackage();
        }
    }
}
