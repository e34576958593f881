/*
 * Helpers for writing parts of an Open XML spreadsheet package. The printer-settings part is
 * filled from a base64 string field, decoded into a memory stream by GetBinaryDataStream. The
 * shared string table is built from StandardStrings in list order, so each string's position is
 * the index a cell uses to refer to it. The package properties get blank author fields and the
 * current UTC time.
 */
namespace Bralario.Data.Excel.Concrete
{
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Packaging;
	using DocumentFormat.OpenXml.Spreadsheet;
	using System;
	using System.IO;
	using System.Xml;

	internal partial class WorkbookWithData : WorkbookBase
	{
		#region method

		#region private method
		private void GenerateSpreadsheetPrinterSettingsPart1Content(SpreadsheetPrinterSettingsPart spreadsheetPrinterSettingsPart1)
		{
			Stream data = GetBinaryDataStream(spreadsheetPrinterSettingsPart1Data);
			spreadsheetPrinterSettingsPart1.FeedData(data);
			// FeedData has already copied the decoded bytes into the part by this point, so the
			// memory stream can be closed.
			data.Close();
		}

		private void GenerateSharedStringTablePart1Content(SharedStringTablePart sharedStringTablePart1)
		{
			// Count is the total number of times the strings are used in the workbook, while
			// UniqueCount is the number of distinct entries appended below.
			SharedStringTable sharedStringTable = new SharedStringTable() { Count = UInt32Value.FromUInt32((uint)stardardStringUsageCount), UniqueCount = UInt32Value.FromUInt32((uint)StandardStrings.Count) };
			foreach (string stdString in StandardStrings)
			{
				SharedStringItem sharedStringItem1 = new SharedStringItem();
				Text text1 = new Text { Text = stdString };
				sharedStringItem1.Append(text1);
				sharedStringTable.Append(sharedStringItem1);
			}
			sharedStringTablePart1.SharedStringTable = sharedStringTable;
		}

		private void SetPackageProperties(OpenXmlPackage document)
		{
			document.PackageProperties.Creator = "";
			// Formatting with "s" drops fractional seconds, and adding "Z" makes RoundtripKind
			// parse the text as a UTC DateTime rather than a local one.
			document.PackageProperties.Created = System.Xml.XmlConvert.ToDateTime((DateTime.UtcNow.ToString("s") + "Z"), XmlDateTimeSerializationMode.RoundtripKind);
			document.PackageProperties.Modified = System.Xml.XmlConvert.ToDateTime((DateTime.UtcNow.ToString("s") + "Z"), XmlDateTimeSerializationMode.RoundtripKind);
			document.PackageProperties.LastModifiedBy = "";
		}

		private System.IO.Stream GetBinaryDataStream(string base64String)
		{
			return new System.IO.MemoryStream(System.Convert.FromBase64String(base64String));
		}
		#endregion
		#endregion
	}
}
