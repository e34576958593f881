/*
 * Builds an .xlsx workbook in memory and returns its bytes, with one worksheet for each DataTable
 * in DataTables. CreatePackageForMultipleTables opens the document, and
 * CreatePartsForMultipleDataTables then adds the workbook, the stylesheet and one worksheet per
 * table. GetSheetData fills each sheet with a header row of column captions, followed by one row
 * per DataRow, and records the used range. GetCell picks a typed cell builder from the column's
 * .NET type, and GetCellRef turns column numbers into letters. Percentage cells refer to the
 * stylesheet's fourth cell format through percentageStyleIndex.
 */
namespace Bralario.Data.Excel.Concrete
{
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Packaging;
	using DocumentFormat.OpenXml.Spreadsheet;
	using Bralario.Infrastructure;
	using System;
	using System.Data;
	using System.Globalization;
	using System.IO;

	internal class WorkbookWithMultipleDataTable : WorkbookBase
	{
		#region member variable
		/// <summary>
		/// Stores the index of the style that defines percent format
		/// </summary>
		private uint percentageStyleIndex = 3;
		#endregion

		#region method

		#region public method
		/// <summary>
		/// Creates excel package with multiple sheets containing data from multiple data tables
		/// </summary>
		public Byte[] CreatePackageForMultipleTables()
		{
			using (MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				// Create a spreadsheet document in memory.
				// By default, AutoSave = true, Editable = true, and Type = xlsx.
				using (SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Create(memoryStream, SpreadsheetDocumentType.Workbook))
				{
					CreatePartsForMultipleDataTables(spreadsheetDocument);
				}

				// This runs after the SpreadsheetDocument has been disposed, so the package has
				// been written into the stream, and the returned array is a complete file.
				return memoryStream.ToArray();
			}
		}

		/// <summary>
		/// Add a WorkbookStylesPart to the document
		/// </summary>
		private static Stylesheet AddPercentStyleSheet()
		{
			// Everything starts with the Stylesheet
			Stylesheet styleSheet = null;


			// Fonts
			Fonts fonts = new Fonts(
					new Font( // Index 0 - default
							new FontSize() { Val = 10 }

					),
					new Font( // Index 1 - header
							new FontSize() { Val = 10 },
							new Bold(),
							new Color() { Rgb = "FFFFFF" }
					)
			);

			// Fills
			Fills fills = new Fills(
					new Fill(// Index 0 - default
							new PatternFill() { PatternType = PatternValues.None }
					),
					new Fill(// Index 1 - default
							new PatternFill() { PatternType = PatternValues.Gray125 }
					),
					new Fill( // Index 2 - header
							new PatternFill(new ForegroundColor { Rgb = new HexBinaryValue() { Value = "66666666" } })
							{ PatternType = PatternValues.Solid }
					)
			);

			// Borders
			Borders borders = new Borders(
					new Border(), // Index 0 - default
					new Border(// Index 1 - thin
									new LeftBorder(new Color() { Auto = true }) { Style = BorderStyleValues.Thin },
									new RightBorder(new Color() { Auto = true }) { Style = BorderStyleValues.Thin },
									new TopBorder(new Color() { Auto = true }) { Style = BorderStyleValues.Thin },
									new BottomBorder(new Color() { Auto = true }) { Style = BorderStyleValues.Thin },
									new DiagonalBorder())
									);


			// Cell Styles
			CellFormats cellFormats = new CellFormats(
					new CellFormat(), // Style 0 - default
					new CellFormat
					{
						FontId = 0,
						FillId = 0,
						BorderId = 1,
						ApplyBorder = true
					},// Style 1 - header
					new CellFormat
					{
						FontId = 1,
						FillId = 2,
						BorderId = 1,
						ApplyFill = true
					}

			);

			// Numbering
			NumberingFormat numberFormat1 = new NumberingFormat();
			// The CellFormat below refers to this format by the same id, so the two values must
			// match.
			numberFormat1.NumberFormatId = UInt32Value.FromUInt32(3453);
			numberFormat1.FormatCode = StringValue.FromString("0.0%");

			CellFormat actualCellFormat2 = new CellFormat()
			{
				FontId = 0,
				FillId = 0,
				BorderId = 0,
				FormatId = 0,
				NumberFormatId = numberFormat1.NumberFormatId,
				ApplyNumberFormat = BooleanValue.FromBoolean(true),
				ApplyFont = true
			};

			// Appended fourth, so this format is at index 3.
			cellFormats.Append(actualCellFormat2);

			// append all to style sheet
			styleSheet = new Stylesheet(fonts, fills, borders, cellFormats);

			//Add the Numberformat to the Stylesheet
			styleSheet.NumberingFormats = new NumberingFormats();
			styleSheet.NumberingFormats.Append(numberFormat1);

			return styleSheet;
		}

		#endregion

		#region private method

		private void CreatePartsForMultipleDataTables(SpreadsheetDocument document)
		{
			// Add a new Workbook into the document.
			WorkbookPart workbookPart1 = document.AddWorkbookPart();
			workbookPart1.Workbook = new Workbook();
			// Each part is saved straight after it is created, and the workbook is saved again
			// once every sheet has been added.
			document.WorkbookPart.Workbook.Save();

			// Initialize Sheets
			document.WorkbookPart.Workbook.Sheets = new Sheets();
			document.WorkbookPart.Workbook.Save();

			// This counter gives both the SheetId and the fallback sheet name, starting at 1.
			int sheetCount = 1;

			Sheets sheets = document.WorkbookPart.Workbook.GetFirstChild<Sheets>();

			// Add a WorkbookStylesPart to the document
			WorkbookStylesPart workbookStylesPart = workbookPart1.AddNewPart<WorkbookStylesPart>();
			workbookStylesPart.Stylesheet = AddPercentStyleSheet();
			workbookStylesPart.Stylesheet.Save();

			// add data tables to excel sheet
			foreach (DataTable dt in DataTables)
			{
				// create sheet data
				SheetData sheetData = new SheetData();

				// create work sheet part and worksheet
				WorksheetPart worksheetPart = workbookPart1.AddNewPart<WorksheetPart>();
				worksheetPart.Worksheet = new Worksheet();
				worksheetPart.Worksheet.Save();

				// add a sheet
				Sheet sheet = new Sheet() { Id = document.WorkbookPart.GetIdOfPart(worksheetPart), SheetId = (UInt32)sheetCount, Name = (String.IsNullOrWhiteSpace(dt.TableName)) ? string.Format("sheet{0}", sheetCount) : dt.TableName };

				// The Sheet links to its worksheet part through the relationship id, and a table
				// with a blank name becomes "sheet1", "sheet2" and so on, in order.
				sheets.Append(sheet);

				SheetDimension sheetDimension = null;
				GetSheetData(dt, ref sheetData, out sheetDimension);

				// The dimension is appended before SheetData because the worksheet schema places
				// the dimension element first.
				worksheetPart.Worksheet.Append(sheetDimension);
				worksheetPart.Worksheet.Append(sheetData);

				document.WorkbookPart.Workbook.Save();

				sheetCount += 1;
			}

			document.WorkbookPart.Workbook.Save();
		}

		private void GetSheetData(DataTable table, ref SheetData sheetData, out SheetDimension sheetDimension)
		{
			// toCell is overwritten with every cell written, so it ends as the bottom-right cell:
			// 3 columns and 2 data rows give "A1:C3", and columns with no rows give "A1:C1".
			string fromCell = "A1";
			string toCell = "";


			//create columns and data cells in sheet data
			Row headerRow = new Row { RowIndex = 1U };

			//add header rows
			int col = 1;
			foreach (DataColumn dtColumn in table.Columns)
			{
				Cell headerCell = new Cell { DataType = CellValues.String };

				string columnDataItem = (!String.IsNullOrWhiteSpace(dtColumn.Caption)) ? dtColumn.Caption : dtColumn.ColumnName;

				headerCell.CellValue = new CellValue(columnDataItem);
				var columnCellRef2 = GetCellRef(col++);

				headerCell.CellReference = new StringValue(columnCellRef2 + "1");

				toCell = headerCell.CellReference;

				headerRow.AppendChild(headerCell);
			}

			sheetData.AppendChild(headerRow);


			// add data rows
			int currentRowIndex = 2;
			foreach (DataRow dr1 in table.Rows)
			{
				int currentColumnIndex = 1;
				Row dataRow = new Row { RowIndex = (uint)currentRowIndex };

				foreach (DataColumn dtColumn in table.Columns)
				{
					Cell dataCell = GetCell(dr1, dtColumn);
					var colCellRef = GetCellRef(currentColumnIndex++);
					dataCell.CellReference = string.Format("{0}{1}", colCellRef, currentRowIndex);

					toCell = dataCell.CellReference;
					dataRow.AppendChild(dataCell);
				}

				currentRowIndex += 1;
				sheetData.AppendChild(dataRow);
			}

			sheetDimension = new SheetDimension() { Reference = new StringValue(fromCell + ":" + toCell) };
		}

		/// <summary>
		/// Converts a 1-based column number into letters using bijective base 26. For 28, the
		/// modulo is 1, giving 'B', and the dividend becomes 1; then the modulo is 0, giving 'A',
		/// so the result is "AB". For 26, the modulo is 25, giving 'Z', and the dividend becomes 0,
		/// so the result is "Z". A value of zero or less returns an empty string.
		/// </summary>
		private string GetCellRef(int columnIndex)
		{
			string columnName = "";
			decimal dividend = columnIndex;

			while (dividend > 0)
			{
				var modulo = (dividend - 1) % 26;
				columnName = ((char)(65 + modulo)).ToString() + columnName;
				dividend = (dividend - (modulo + 1)) / 26;
			}

			//we will assign value to refer to the cell
			return columnName;
		}

		private Cell GetCell(DataRow row, DataColumn column)
		{
			// The switch matches the full type name, and any type not listed falls through to a
			// string cell.
			string dataType = column.DataType.ToString();

			switch (dataType)
			{
				case "System.String":
					return GetCellWithStringValue(row, column);

				case "System.DateTime":
					return GetCellWithDateValue(row, column);

				case "System.Decimal":
				case "System.Double":
					return GetCellWithNumberValue(row, column);

				case "System.Int32":
				case "System.Int64":
					return GetCellWithLongValue(row, column);

				case "System.Boolean":
					return GetCellWithBoolValue(row, column);

			}

			return GetCellWithStringValue(row, column);
		}

		private Cell GetCellWithStringValue(DataRow row, DataColumn column)
		{
			Cell dataCell = new Cell { DataType = CellValues.String };

			// A DBNull value turns into an empty string here.
			dataCell.CellValue = new CellValue(row[column].ToString());
			return dataCell;
		}

		private Cell GetCellWithDateValue(DataRow row, DataColumn column)
		{
			Cell dataCell = new Cell { DataType = CellValues.Date };

			if (row.DateValue(column.ColumnName).HasValue)
			{
				// The date is written in the sortable ISO 8601 form. When no value is
				// present the cell is left with no value.
				dataCell.CellValue = new CellValue(row.DateValue(column.ColumnName).Value.ToString("s", CultureInfo.InvariantCulture));
			}
			return dataCell;
		}


		private Cell GetCellWithNumberValue(DataRow row, DataColumn column)
		{
			Cell dataCell = new Cell { DataType = CellValues.Number };

			// The "IsPercentage" entry is cast to bool, so a value of any other type throws
			// InvalidCastException.
			if (column.ExtendedProperties != null && column.ExtendedProperties.ContainsKey("IsPercentage") && (bool)column.ExtendedProperties["IsPercentage"])
			{
				dataCell.StyleIndex = percentageStyleIndex;

				if (!row.IsNull(column.ColumnName))
				{
					decimal decValue = row.DecimalValue(column.ColumnName);

					// Values are stored as whole percentages, so 12.5 becomes 0.125, which the
					// "0.0%" format shows as 12.5%.
					decValue = decValue / 100;

					dataCell.CellValue = new CellValue(decValue.ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					dataCell.CellValue = new CellValue(string.Empty);
				}
			}
			else
			{
				// The invariant culture makes sure a '.' decimal separator is written, whatever
				// the current culture.
				dataCell.CellValue = new CellValue(row.DecimalValue(column.ColumnName).ToString(CultureInfo.InvariantCulture));
			}

			return dataCell;
		}

		private Cell GetCellWithLongValue(DataRow row, DataColumn column)
		{
			Cell dataCell = new Cell { DataType = CellValues.Number };

			// Int32 and Int64 columns are both read as long values.
			dataCell.CellValue = new CellValue(row.LongValue(column.ColumnName).ToString());
			return dataCell;
		}

		private Cell GetCellWithBoolValue(DataRow row, DataColumn column)
		{
			Cell dataCell = new Cell { DataType = CellValues.String };

			// Booleans are written as the text "True" or "False", not as boolean cells.
			dataCell.CellValue = new CellValue(row.BooleanValue(column.ColumnName).ToString());
			return dataCell;
		}
		#endregion
		#endregion

	}
}
