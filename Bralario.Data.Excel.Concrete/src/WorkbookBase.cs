/*
 * Holds a sheet name, axis labels, data tables and an ordered list of standard strings; useSS
 * turns a string into its list position as text and counts each lookup.
 */
using System;
using System.Data;
using System.Collections;

namespace Bralario.Data.Excel.Concrete
{
	class WorkbookBase
	{
		protected int stardardStringUsageCount;
		public WorkbookBase
			()
		{
			StandardStrings = new ArrayList ();
		}
	
		public string SheetName
		{
			get;
			set;
		}
		public string YAxis1
		{
			get;
			set;
		}

		public string YAxis2
		{
			get;
			set;
		}

		public string XAxis
		{
			get;
			set;
		}

		public DataTable Data
		{
			get;
			set;
		}

		public DataTable[] DataTables
		{
			get;
			set;
		}

		public ArrayList StandardStrings
		{
			get;
			set;
		}

		protected string useSS (string name)
		{
			stardardStringUsageCount++;
			// A missing name yields "-1"; the second entry yields "1".
			return StandardStrings.IndexOf (name).ToString ();
		}
	}
}
