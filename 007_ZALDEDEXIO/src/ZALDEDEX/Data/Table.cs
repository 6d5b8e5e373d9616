using System;
using System.Collections.Generic;
using ZALDEDEX.Data.Style;

namespace ZALDEDEX.Data
{
    public class Table : ITable
    {
        public struct Span
        {
            public bool ColSpan { get; }
            public bool RowSpan => !ColSpan;
            public Span(bool isColSpan)
            {
                ColSpan = isColSpan;
            }
        }
        public static Span ColSpan => new Span(true);
        public static Span RowSpan => new Span(false);

        protected readonly int _Columns;
        public int Columns => _Columns;

        public int Rows => _Data.Count;

        protected Func<int, object> _ColHeaderFunc;
        public Func<int, object> ColHeaderFunc
        {
            get => _ColHeaderFunc;
            set
            {
                ColHeader = null;
                _ColHeaderFunc = value;
            }
        }

        protected object[][] _ColHeader;
        public object[][] ColHeader
        {
            get
            {
                if (_ColHeader != null)
                    return _ColHeader;
                if (ColHeaderFunc == null)
                    return null;
                object[] a = new object[Columns];
                for (int i = 0; i < Columns; i++)
                    a[i] = ColHeaderFunc(i);
                return new object[][] { a };
            }
            set
            {
                if (value != null)
                    foreach (var line in value)
                        if (line.Length != Columns)
                            throw new ArgumentException("The array size must correspond to the number of columns.");
                _ColHeaderFunc = null;
                _ColHeader = value;
            }
        }

        protected Func<int, object> _RowHeaderFunc;
        public Func<int, object> RowHeaderFunc
        {
            get => _RowHeaderFunc;
            set
            {
                RowHeader = null;
                _RowHeaderFunc = value;
            }
        }

        protected object[][] _RowHeader;
        public object[][] RowHeader
        {
            get
            {
                if (_RowHeader != null)
                    return _RowHeader;
                if (RowHeaderFunc == null)
                    return null;
                object[] a = new object[Rows];
                for (int i = 0; i < Rows; i++)
                    a[i] = RowHeaderFunc(i);
                return new object[][] { a};

            }
            set
            {

                if (value != null)
                    foreach (var line in value)
                        if (line.Length != Rows)
                            throw new ArgumentException("The array size must correspond to the number of rows.");
                _RowHeaderFunc = null;
                _RowHeader = value;
            }
        }

        public HorizontalAlignment RowHeaderAlignment { get; set; }

        protected HorizontalAlignment[] _HorizontalAlignments;
        public HorizontalAlignment[] HorizontalAlignments
        {
            get => _HorizontalAlignments;
            set
            {
                if (value != null && value.Length != Columns)
                    throw new ArgumentException("The array size must correspond to the number of columns.");
                _HorizontalAlignments = value;
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            set
            {
                for (int i = 0; i < HorizontalAlignments.Length; i++)
                    HorizontalAlignments[i] = value;
            }
        }

        //  The table entries row by row
        protected readonly List<object[]> _Data = new List<object[]>();

        public Table(int columns)
        {
            if (columns <= 0)
                throw new ArgumentOutOfRangeException("Number of columns must be greater than 0");

            _Columns = columns;
            _HorizontalAlignments = new HorizontalAlignment[columns];
        }
        public Table(params object[] columnHeaders) : this(columnHeaders.Length)
        {
            this.ColHeader = new object[][] { columnHeaders };
        }


        public object this[int i1, int i2]
        {
            get => this._Data[i1][i2];
            set => this._Data[i1][i2] = value;
        }

        public void Add(params object[] obj)
        {
            if ( _RowHeader != null)
                throw new Exception("Row cannot be added if the number of row headings is fixed ");
            if (obj.Length != Columns)
                throw new ArgumentException("The number of parameters is not equal to the number of columns");
            this._Data.Add(obj);
        }

    }
}
