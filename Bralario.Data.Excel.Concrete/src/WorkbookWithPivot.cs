/*
 * Builds a fixed pivot cache definition with the Open XML SDK and stores it in the given
 * PivotTableCacheDefinitionPart. The cache's source is the worksheet range A1:H95 on the "Invoices
 * and Costs" sheet. Each of its eight cache fields describes one column of that range, with shared
 * items listing the distinct values where they are cached. All values are hard-coded, so the cache
 * describes the source range only as long as that sheet keeps the same layout.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Bralario.Data.Excel;
using Bralario.L10n;
using System;

namespace Bralario.Data.Excel.Concrete
{
    partial class WorkbookWithPivot : WorkbookBase
    {
        /// <summary>
        /// Builds the whole element tree in memory and only attaches it to the part in the last
        /// step, replacing any definition the part already holds.
        /// </summary>
        private void GeneratePivotTableCacheDefinitionPart1Content(PivotTableCacheDefinitionPart pivotTableCacheDefinitionPart1)
        {
            // RecordCount 94 follows from the source range A1:H95: 95 rows minus the header row.
            // Id is written as r:id and names the relationship from this part to its cache
            // records.
            PivotCacheDefinition pivotCacheDefinition1 = new PivotCacheDefinition() { Id = "rId1", RefreshedBy = "Author", RefreshedDate = 41002.39790057870D, CreatedVersion = (byte)3U, RefreshedVersion = (byte)3U, MinRefreshableVersion = (byte)3U, RecordCount = 94U };
            // Declares the "r" prefix on the root element so the Id attribute serializes in the
            // relationships namespace.
            pivotCacheDefinition1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");

            CacheSource cacheSource1 = new CacheSource() { Type = SourceValues.Worksheet };
            // Columns A through H give the eight columns that the eight cache fields below
            // describe, and row 1 holds the field names.
            WorksheetSource worksheetSource1 = new WorksheetSource() { Reference = "A1:H95", Sheet = "Invoices and Costs" };

            cacheSource1.Append(worksheetSource1);

            // Count must equal the number of CacheField elements appended below, which is eight.
            CacheFields cacheFields1 = new CacheFields() { Count = 8U };

            CacheField cacheField1 = new CacheField() { Name = "Month", NumberFormatId = (UInt32Value)15U };

            // The flags declare the field as dates only, and MinDate/MaxDate bound its values.
            // Count 9 equals the nine DateTimeItem children appended next.
            SharedItems sharedItems1 = new SharedItems() { ContainsSemiMixedTypes = false, ContainsNonDate = false, ContainsDate = true, ContainsString = false, MinDate = System.Xml.XmlConvert.ToDateTime("2011-05-01T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind), MaxDate = System.Xml.XmlConvert.ToDateTime("2012-02-02T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind), Count = 9U };
            DateTimeItem dateTimeItem1 = new DateTimeItem() { Val = System.Xml.XmlConvert.ToDateTime("2011-05-01T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind) };
            DateTimeItem dateTimeItem2 = new DateTimeItem() { Val = System.Xml.XmlConvert.ToDateTime("2011-06-01T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind) };
            DateTimeItem dateTimeItem3 = new DateTimeItem() { Val = System.Xml.XmlConvert.ToDateTime("2011-07-01T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind) };
            DateTimeItem dateTimeItem4 = new DateTimeItem() { Val = System.Xml.XmlConvert.ToDateTime("2011-08-01T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind) };
            DateTimeItem dateTimeItem5 = new DateTimeItem() { Val = System.Xml.XmlConvert.ToDateTime("2011-10-01T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind) };
            DateTimeItem dateTimeItem6 = new DateTimeItem() { Val = System.Xml.XmlConvert.ToDateTime("2011-11-01T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind) };
            DateTimeItem dateTimeItem7 = new DateTimeItem() { Val = System.Xml.XmlConvert.ToDateTime("2011-12-01T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind) };
            DateTimeItem dateTimeItem8 = new DateTimeItem() { Val = System.Xml.XmlConvert.ToDateTime("2012-01-01T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind) };
            DateTimeItem dateTimeItem9 = new DateTimeItem() { Val = System.Xml.XmlConvert.ToDateTime("2012-02-01T00:00:00Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind) };

            // Append order fixes each item's zero-based index, and pivot records and items refer
            // to shared values by that index. Reordering these lines changes what those indexes
            // mean.
            sharedItems1.Append(dateTimeItem1);
            sharedItems1.Append(dateTimeItem2);
            sharedItems1.Append(dateTimeItem3);
            sharedItems1.Append(dateTimeItem4);
            sharedItems1.Append(dateTimeItem5);
            sharedItems1.Append(dateTimeItem6);
            sharedItems1.Append(dateTimeItem7);
            sharedItems1.Append(dateTimeItem8);
            sharedItems1.Append(dateTimeItem9);

            cacheField1.Append(sharedItems1);

            CacheField cacheField2 = new CacheField() { Name = "Office", NumberFormatId = 0U };

            // Count 2 matches the two string items, with indexes 0 and 1.
            SharedItems sharedItems2 = new SharedItems() { Count = 2U };
            StringItem stringItem1 = new StringItem() { Val = "(Default)" };
            StringItem stringItem2 = new StringItem() { Val = "B" };

            sharedItems2.Append(stringItem1);
            sharedItems2.Append(stringItem2);

            cacheField2.Append(sharedItems2);

            CacheField cacheField3 = new CacheField() { Name = "Project Manager", NumberFormatId = 0U };
            // This SharedItems has no children or attributes, so no list of distinct values is
            // cached for this field; the same holds for the next three fields.
            SharedItems sharedItems3 = new SharedItems();

            cacheField3.Append(sharedItems3);

            CacheField cacheField4 = new CacheField() { Name = "Sub Project Manager", NumberFormatId = 0U };
            SharedItems sharedItems4 = new SharedItems();

            cacheField4.Append(sharedItems4);

            CacheField cacheField5 = new CacheField() { Name = "Cost Center", NumberFormatId = 0U };
            SharedItems sharedItems5 = new SharedItems();

            cacheField5.Append(sharedItems5);

            CacheField cacheField6 = new CacheField() { Name = "Discipline", NumberFormatId = 0U };
            SharedItems sharedItems6 = new SharedItems();

            cacheField6.Append(sharedItems6);

            CacheField cacheField7 = new CacheField() { Name = "Invoiced", NumberFormatId = 4U };
            // Marks the field as numeric only. MinValue 0 and MaxValue 4717 give its range, and no
            // item list is stored.
            SharedItems sharedItems7 = new SharedItems() { ContainsSemiMixedTypes = false, ContainsString = false, ContainsNumber = true, MinValue = 0D, MaxValue = 4717D };

            cacheField7.Append(sharedItems7);

            CacheField cacheField8 = new CacheField() { Name = "Cost", NumberFormatId = 4U };
            SharedItems sharedItems8 = new SharedItems() { ContainsSemiMixedTypes = false, ContainsString = false, ContainsNumber = true, MinValue = 0D, MaxValue = 3228.33D };

            cacheField8.Append(sharedItems8);

            // The field index comes from append order and must follow the column order A to H of
            // the source range.
            cacheFields1.Append(cacheField1);
            cacheFields1.Append(cacheField2);
            cacheFields1.Append(cacheField3);
            cacheFields1.Append(cacheField4);
            cacheFields1.Append(cacheField5);
            cacheFields1.Append(cacheField6);
            cacheFields1.Append(cacheField7);
            cacheFields1.Append(cacheField8);

            // CacheSource is appended before CacheFields because the schema requires that element
            // order inside pivotCacheDefinition.
            pivotCacheDefinition1.Append(cacheSource1);
            pivotCacheDefinition1.Append(cacheFields1);

            // Assigning the root element makes it the part's content, which is written out when
            // the package is saved.
            pivotTableCacheDefinitionPart1.PivotCacheDefinition = pivotCacheDefinition1;
        }
    }
}
