/*
 * Describes one table join for report SQL: the table, its join condition and type, and for enum
 * tables a UNION query built from an id-to-description map.
 */
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models
{
    public class ReportJoin
    {
        public ReportJoin(string tableName, string innerJoin)
        {
            TableName = tableName;
            InnerJoin = innerJoin;
            Join = "INNER";
        }
        /// <summary>
        /// Enum joins are LEFT OUTER. Each key becomes one SELECT row, with single quotes in
        /// descriptions doubled and null turned into empty, so {1:"a"} gives SELECT '1' as [Id],'a'
        /// as [Description]. An empty map leaves EnumListSql null.
        /// </summary>
        public ReportJoin(string tableName, string joinCondition, bool isEnumTable, Dictionary<long,string> enumList)
        {
            TableName = tableName;
            InnerJoin = joinCondition;
            IsEnumTable = isEnumTable;
            Join = "LEFT OUTER";
            enumList.Keys.ToList().ForEach(key =>
            {
                if (!string.IsNullOrEmpty(EnumListSql))
                {
                    EnumListSql += " UNION ";
                }
                EnumListSql += string.Format("SELECT '{0}' as [Id],'{1}' as [Description] ",key, (enumList[key] ?? string.Empty).Replace("'", "''"));
            });
        }
        public string EnumListSql { get; set; }
        public bool IsEnumTable { get; set; }
        public string TableName { get; set; }
        public string InnerJoin { get; set; }
        public string PreJoin { get; set; }
        public string Join { get; set; }
    }
}
