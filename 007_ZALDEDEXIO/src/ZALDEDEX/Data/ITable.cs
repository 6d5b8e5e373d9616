using System;
using ZALDEDEX.Data.Style;

namespace ZALDEDEX.Data
{
    public interface ITable
    {
        object this[int r, int c] { get; set; }
        int Columns { get; }
        int Rows { get; }
        Func<int, object> ColHeaderFunc { get; set; }
        object[][] ColHeader { get; set; }
        Func<int, object> RowHeaderFunc { get; set; }
        object[][] RowHeader { get; set; }
        HorizontalAlignment RowHeaderAlignment { get; set; }
        HorizontalAlignment[] HorizontalAlignments { get; set; }
        HorizontalAlignment HorizontalAlignment { set; }
    }
}
