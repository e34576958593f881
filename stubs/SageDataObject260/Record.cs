// Stand-in for the accounts package's record objects (SalesRecord, InvoiceRecord, …) that a
// workspace's CreateObject returns (see SDOEngine.cs): a cursor over one list of the company's
// records, with named fields; AddNew and Update store a new record in the company's data file.
using System;
using System.Collections.Generic;

namespace SageDataObject260
{
    public class Record
    {
        private readonly CompanyData _data;
        private readonly List<Dictionary<string, object>> _rows;
        private int _position;
        private Dictionary<string, object> _newRow;

        internal Record(CompanyData data, string objectName)
        {
            _data = data;
            _rows = data.Table(objectName);
            Name = objectName;
            Fields = new Fields(this);
        }

        public string Name { get; private set; }

        public Fields Fields { get; private set; }

        public int Count
        {
            get { return _rows.Count; }
        }

        public bool MoveFirst()
        {
            _newRow = null;
            _position = 0;
            return !IsEOF();
        }

        public bool MoveNext()
        {
            _position++;
            return !IsEOF();
        }

        public bool IsEOF()
        {
            return _position >= _rows.Count;
        }

        /// <summary>
        /// Starts a new, empty record; its fields are set through Fields and it is stored by Update.
        /// </summary>
        public bool AddNew()
        {
            _newRow = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            return true;
        }

        /// <summary>
        /// Stores the new record (after AddNew) or the changes to the current one.
        /// </summary>
        public bool Update()
        {
            if (_newRow != null)
            {
                _rows.Add(_newRow);
                _position = _rows.Count - 1;
                _newRow = null;
            }
            _data.Save();
            return true;
        }

        internal Dictionary<string, object> Current
        {
            get
            {
                if (_newRow != null) return _newRow;
                if (IsEOF()) throw new InvalidOperationException("No current record in " + Name);
                return _rows[_position];
            }
        }
    }

    public class Fields
    {
        private readonly Record _record;

        internal Fields(Record record)
        {
            _record = record;
        }

        public Field Item(object key)
        {
            return new Field(_record, Convert.ToString(key));
        }
    }

    public class Field
    {
        private readonly Record _record;

        internal Field(Record record, string name)
        {
            _record = record;
            Name = name;
        }

        public string Name { get; private set; }

        public object Value
        {
            get
            {
                object value;
                return _record.Current.TryGetValue(Name, out value) ? value : null;
            }
            set
            {
                _record.Current[Name] = value;
            }
        }
    }
}
