/*
 * Describes a document table. A WordTable holds its name and source, lists of columns and
 * sections, loose cells placed by section, row and column, a border, and a filter that narrows
 * which fees, rates, transactions, stages, tasks and stage custom fields feed it. Sections hold
 * rows and bookmarks, and columns, rows, sections and cells each carry their own WordTableBorder.
 * Every constructor creates the child lists and borders, so none of them is null on a new object.
 */
using System;
using System.Collections.Generic;
using Bralario.L10n;

namespace Bralario.Models
{
    public class WordTable
    {
        /// <summary>
        /// Only this constructor sets TransactionGroupingOption, to RateDescriptionRateValue; the
        /// named constructor leaves it at the enum's default value.
        /// </summary>
        public WordTable()
        {
            Columns = new List<WordTableColumn>();
            Border = new WordTableBorder();
            Sections = new List<WordTableSection>();
            Cells = new List<WordTableCell>();
            Filters = new WordTableFilter();
            TransactionGroupingOption = WordTableTransactionGrouping.RateDescriptionRateValue;
        }

        /// <summary>
        /// Adds one new WordTableColumn per requested column: columns = 3 gives three columns, each
        /// with its own all-false border, while 0 or a negative count gives an empty list.
        /// TableName and Source are stored as given, including null.
        /// </summary>
        public WordTable(string tableName, string source, Int64 columns = 0)
        {
            TableName = tableName;
            Source = source;
            Columns = new List<WordTableColumn>();
            for (var i = 0; i < columns; i++)
            {
                Columns.Add(new WordTableColumn());
            }
            Border = new WordTableBorder();
            Sections = new List<WordTableSection>();
            Cells = new List<WordTableCell>();
            Filters = new WordTableFilter();
        }

        public string TableName { get; set; }
        public string Source { get; set; }
        public WordTableBorder Border { get; set; }
        
        public List<WordTableSection> Sections { get; set; }
        public List<WordTableColumn> Columns { get; set; }
        public List<WordTableCell> Cells { get; set; }
        public WordTableFilter Filters { get; set; }
        public WordTableTransactionGrouping TransactionGroupingOption { get; set; }
    }

    public class WordTableSection
    {
        /// <summary>
        /// Only this constructor takes the group; the other two fall back to the localised
        /// Strings.General value.
        /// </summary>
        public WordTableSection(string group, string name, string type)
        {
            Group = group;
            SectionName = name;
            SectionType = type;
            Border = new WordTableBorder();
            Rows = new List<WordTableRow>();
            Bookmarks = new List<WordTableBookmark>();
        }

        public WordTableSection(string name, string type)
        {
            Group = Strings.General;
            SectionName = name;
            SectionType = type;
            Border = new WordTableBorder();
            Rows = new List<WordTableRow>();
            Bookmarks = new List<WordTableBookmark>();
        }

        /// <summary>
        /// SectionName and SectionType stay null here.
        /// </summary>
        public WordTableSection()
        {
            Group = Strings.General;
            Border = new WordTableBorder();
            Rows = new List<WordTableRow>();
            Bookmarks = new List<WordTableBookmark>();
        }

        public string Group { get; set; }
        public string SectionName { get; set; }
        public string SectionType { get; set; }
        public WordTableBorder Border { get; set; }
        public List<WordTableRow> Rows { get; set; }
        public List<WordTableBookmark> Bookmarks { get; set; }        
    }

    public class WordTableColumn
    {
        public WordTableColumn()
        {
            Border = new WordTableBorder();
        }

        public WordTableBorder Border { get; set; }
    }

    public class WordTableRow
    {
        public WordTableRow()
        {
            Border = new WordTableBorder();
        }

        public WordTableBorder Border { get; set; }
    }

    public class WordTableBookmark
    {
        public string Id { get; set; }
        public string Text { get; set; }
    }

    public class WordTableCell
    {
        /// <summary>
        /// A new cell has Columns = 1, left alignment, no bold or italic, and empty Text rather
        /// than null. BackgroundColour, ForegroundColour and FontSize start at -1 instead of 0.
        /// </summary>
        public WordTableCell()
        {
            Border = new WordTableBorder();
            Columns = 1;
            TextAlignment = WordTableCellJustification.Left;
            IsBold = false;
            IsItalic = false;
            Text = "";
            BackgroundColour = -1;
            ForegroundColour = -1;
            FontSize = -1;
        }

        /// <summary>
        /// Section, Row and Column give the cell's position; Section is a string, while Row and
        /// Column are ints.
        /// </summary>
        public string Section { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public WordTableBorder Border { get; set; }
        public long Columns { get; set; }
        public WordTableCellJustification TextAlignment { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public string Text { get; set; }
        public Int64 BackgroundColour { get; set; }
        public Int64 ForegroundColour { get; set; }
        public Int64 FontSize { get; set; }        
    }

    
    public class WordTableBorder
    {
        /// <summary>
        /// A new border has all four sides off, so All and Any both start false.
        /// </summary>
        public WordTableBorder()
        {
            Top = false;
            Bottom = false;
            Left = false;
            Right = false;
        }
        public bool Top { get; set; }
        public bool Bottom { get; set; }
        public bool Left { get; set; }
        public bool Right { get; set; }

        /// <summary>
        /// True only when all four sides are set; Top and Left alone give false.
        /// </summary>
        public bool All
        {
            get
            {
                return (Top && Bottom && Left && Right);
            }
        }

        /// <summary>
        /// True when at least one side is set: Top alone gives true, and no sides give false.
        /// </summary>
        public bool Any
        {
            get
            {                
                return (Top || Bottom || Left || Right);
            }
        }
    }

    /// <summary>
    /// The id lists start empty, and the name fields start null.
    /// </summary>
    public class WordTableFilter
    {
        public string TableName { get; set; }
        public IList<long> FeeTypeIds { get; set; }
        public string StageName { get; set; }
        public string TaskName { get; set; }
        public IList<long> RateIds { get; set; }        
        public IList<long> TransactionTypeIds { get; set; }

        public List<StageCustomFieldFilter> StageCustomFields { get; set; }

        public WordTableFilter()
        {
            FeeTypeIds = new List<long>();
            RateIds = new List<long>();
            TransactionTypeIds = new List<long>();
            StageCustomFields = new List<StageCustomFieldFilter>();
        }  
    }

    /// <summary>
    /// One custom-field condition: FilterType and Operation strings, plus paired operands as text
    /// (Value1, Value2), decimals (Number1, Number2) and integer dates (DateAsInt1, DateAsInt2),
    /// and a list of id/description items that starts empty.
    /// </summary>
    public class StageCustomFieldFilter
    {        
        public StageCustomFieldFilter()
        {
            Ids = new List<Bralario.Infrastructure.ListItemIdDescription>();
        }

        public Int64 Id { get; set; }
        public string Name { get; set; }
        public string FilterType { get; set; }
        public string Operation { get; set; }
        public string Display { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public decimal Number1 { get; set; }
        public decimal Number2 { get; set; }
        public Int32 DateAsInt1 { get; set; }
        public Int32 DateAsInt2 { get; set; }

        public List<Bralario.Infrastructure.ListItemIdDescription> Ids { get; set; }
    }
}
