namespace Bralario.Data.Excel.Concrete
{
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Packaging;
	using DocumentFormat.OpenXml.Spreadsheet;
	using Bralario.Infrastructure;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.IO;

	/// <summary>
	/// Writes Data to one sheet named SheetName: the warning, when there is one, in row 1, then the
	/// column captions, then one row per data row. Text found in StandardStrings goes through the
	/// shared string table; other text is written into its cell.
	/// </summary>
	internal partial class WorkbookWithData
	{
		#region member variable
		// Style indices of the stylesheet made in CreateParts.
		private const uint headerStyle = 1;
		private const uint dateStyle = 2;
		private const uint warningStyle = 3;

		private string spreadsheetPrinterSettingsPart1Data = SpreadsheetParts.PrinterSettingsData;
		#endregion

		#region property
		public bool HasWarning
		{
			get;
			set;
		}

		public string WarningMessage
		{
			get;
			set;
		}
		#endregion

		#region method

		#region public method
		public Byte[] CreatePackage()
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (SpreadsheetDocument document = SpreadsheetDocument.Create(memoryStream, SpreadsheetDocumentType.Workbook))
				{
					CreateParts(document);
				}

				// The package is written into the stream when the document is disposed.
				return memoryStream.ToArray();
			}
		}
		#endregion

		#region private method
		private void CreateParts(SpreadsheetDocument document)
		{
			WorkbookPart workbookPart1 = document.AddWorkbookPart();
			workbookPart1.Workbook = new Workbook(new Sheets(new Sheet() { Name = SheetName, SheetId = 1U, Id = "rId1" }));

			WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");
			GenerateWorksheetPart1Content(worksheetPart1);

			SpreadsheetPrinterSettingsPart spreadsheetPrinterSettingsPart1 = worksheetPart1.AddNewPart<SpreadsheetPrinterSettingsPart>("rId1");
			GenerateSpreadsheetPrinterSettingsPart1Content(spreadsheetPrinterSettingsPart1);

			WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId2");
			workbookStylesPart1.Stylesheet = SpreadsheetParts.CreateStylesheet(4, new Dictionary<uint, CellFormat>
			{
				{ headerStyle, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.BottomBorder, SpreadsheetParts.GeneralFormat) },
				{ dateStyle, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.DateFormat) },
				{ warningStyle, SpreadsheetParts.Format(SpreadsheetParts.ItalicFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat) }
			});

			// The shared strings come last, once the sheet has counted its uses of them.
			SharedStringTablePart sharedStringTablePart1 = workbookPart1.AddNewPart<SharedStringTablePart>("rId3");
			GenerateSharedStringTablePart1Content(sharedStringTablePart1);

			SetPackageProperties(document);
		}

		private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
		{
			SheetData sheetData1 = new SheetData();
			uint rowIndex = 1;

			if (HasWarning)
			{
				Row warningRow = new Row() { RowIndex = rowIndex };
				warningRow.Append(textCell("A" + rowIndex, WarningMessage, warningStyle));
				sheetData1.Append(warningRow);
				rowIndex++;
			}

			Row headerRow = new Row() { RowIndex = rowIndex };
			int column = 1;
			foreach (DataColumn dataColumn in Data.Columns)
			{
				headerRow.Append(textCell(SpreadsheetParts.ColumnName(column++) + rowIndex, dataColumn.Caption, headerStyle));
			}
			sheetData1.Append(headerRow);
			rowIndex++;

			foreach (DataRow dataRow in Data.Rows)
			{
				Row row = new Row() { RowIndex = rowIndex };
				column = 1;
				foreach (DataColumn dataColumn in Data.Columns)
				{
					Cell cell = dataCell(dataRow, dataColumn, SpreadsheetParts.ColumnName(column++) + rowIndex);
					if (cell != null)
					{
						row.Append(cell);
					}
				}
				sheetData1.Append(row);
				rowIndex++;
			}

			Worksheet worksheet1 = new Worksheet();
			worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
			worksheet1.Append(sheetData1);
			worksheet1.Append(new PageMargins() { Left = 0.7D, Right = 0.7D, Top = 0.75D, Bottom = 0.75D, Header = 0.3D, Footer = 0.3D });
			// rId1 is the printer settings part added in CreateParts.
			worksheet1.Append(new PageSetup() { PaperSize = 9U, Orientation = OrientationValues.Landscape, Id = "rId1" });
			worksheetPart1.Worksheet = worksheet1;
		}

		/// <summary>
		/// Null values leave no cell. Text and booleans (as TRUE or FALSE) are text cells, dates are
		/// date serial numbers and other numbers are written as numbers.
		/// </summary>
		private Cell dataCell(DataRow row, DataColumn column, string reference)
		{
			if (row.IsNull(column))
			{
				return null;
			}

			switch (column.DataType.ToString())
			{
				case "System.String":
					return textCell(reference, row.StringValue(column.ColumnName), 0U);
				case "System.Bool":
				case "System.Boolean":
					return textCell(reference, (bool)row[column] ? "TRUE" : "FALSE", 0U);
				case "System.DateTime":
					return new Cell(new CellValue(((DateTime)row[column]).ToOADate().ToString(CultureInfo.InvariantCulture))) { CellReference = reference, StyleIndex = dateStyle };
				case "System.Byte":
				case "System.Int16":
				case "System.Int32":
				case "System.Int64":
				case "System.Single":
				case "System.Double":
				case "System.Decimal":
					return new Cell(new CellValue(Convert.ToString(row[column], CultureInfo.InvariantCulture))) { CellReference = reference };
				default:
					return textCell(reference, row[column].ToString(), 0U);
			}
		}

		private Cell textCell(string reference, string text, uint styleIndex)
		{
			if (StandardStrings.Contains(text))
			{
				return new Cell(new CellValue(useSS(text))) { CellReference = reference, DataType = CellValues.SharedString, StyleIndex = styleIndex };
			}

			return new Cell(new CellValue(text)) { CellReference = reference, DataType = CellValues.String, StyleIndex = styleIndex };
		}
		#endregion
		#endregion
	}
}
