using System;
using System.Globalization;
using System.Text;
using ZALDEDEX.Data;

namespace ZALDEDEX.Data
{
    public class StringTransformer : Transformer<string>
    {
        public enum Format
        {
            Normal,
            Doxygen
        }
        public Format Output { get; set; }
        public System.IFormatProvider FormatProvider { get; set; } = CultureInfo.CurrentCulture;

        private string _ColumnSeparator = " ";
        public string ColumnSeparator { get => Output == Format.Doxygen ? "| " : _ColumnSeparator; set => _ColumnSeparator = value; }
        private char _HeadlineSeparator = '-';
        public char HeadRowSeparator { get => Output == Format.Doxygen ? '-' : _HeadlineSeparator; set => _HeadlineSeparator = value ; }

        private int TotalCols;
        private int[,] ColumnWidths;
        private string[,] formattedEntries;

        object[][]  ColHead;
        object[][]  RowHead;
        int     RowHeadOffset;
        int     ColHeadOffset;
        ITable table;

        object E(int r, int c)
        {
            if (r < ColHeadOffset || c < RowHeadOffset)
            {
                if (r < ColHeadOffset && c < RowHeadOffset)
                    return string.Empty;
                else if (r >= ColHeadOffset)
                    return RowHead[c][r - ColHeadOffset];
                else
                    return ColHead[r][c - RowHeadOffset];
            }
            else
                return table[r - ColHeadOffset, c - RowHeadOffset];
        }

        string FormatTableRow( int row)
        {
            var sb = new StringBuilder(200);
            for (int c = 0; c < this.TotalCols; c++)
            {
                var align = c < RowHeadOffset ? this.table.RowHeaderAlignment : this.table.HorizontalAlignments[c - RowHeadOffset];
                int span = 0;
                while (c+span+1 < TotalCols && E(row,c + span + 1) is Table.Span && ((Table.Span)E(row, c + span + 1)).ColSpan)
                    span++;
                var s2 = this.formattedEntries[row, c];
                var l = ColumnWidths[span, c];
                if (s2 == null && E(row,c) is Table.Span)
                    if (((Table.Span)E(row,c)).RowSpan)
                        s2 = "^";
                s2 = s2 ?? string.Empty;
                if (s2.Length < l)
                {
                    switch (align)
                    {
                        case Style.HorizontalAlignment.Center:
                            s2 = new string(' ', (l - s2.Length) / 2 + (l - s2.Length) % 2) + s2 + new string(' ', (l - s2.Length) / 2);
                            break;
                        case Style.HorizontalAlignment.Right:
                            s2 = new string(' ', l - s2.Length) + s2;
                            break;
                        default:
                            s2 += new string(' ', (l - s2.Length));
                            break;
                    }
                }

                if (c + 1 < TotalCols)
                    s2 += ColumnSeparator;

                sb.Append(s2);
            }
            if (Output != Format.Doxygen)
                return sb.ToString();
            else
                return "| " + sb.ToString() + " |";
        }

        public string Transform(ITable data)
        {
            table = data;

            RowHead = table.RowHeader;
            ColHead = table.ColHeader;

            RowHeadOffset = RowHead != null && RowHead.Length > 0 ? RowHead.Length : 0;
            ColHeadOffset = ColHead != null && ColHead.Length > 0 ? ColHead.Length : 0;

            TotalCols = table.Columns + RowHeadOffset;

            this.ColumnWidths = new int[TotalCols, TotalCols];
            for (int c1 = 0; c1 < TotalCols; c1++)
                for (int c2 = 0; c2 < TotalCols; c2++)
                    this.ColumnWidths[c1, c2] = Output == Format.Doxygen ? 3 : 1;

            this.formattedEntries = new string[table.Rows+ColHeadOffset, table.Columns + RowHeadOffset];
            var sb = new StringBuilder(table.Rows * 100);

            for (int r = 0; r < this.formattedEntries.GetLength(0); r++)
            {
                for (int c = 0; c < TotalCols; c++)
                {
                    if ( !( E(r,c) is Table.Span))
                    {
                        var s = Get(E(r,c)).ToString();
                        this.formattedEntries[r, c] = s;
                        var spanned = 0;
                        while (c + 1 + spanned < TotalCols && E(r, c+1+spanned) is Table.Span && ((Table.Span)E(r, c+1+spanned)).ColSpan)
                            spanned++;

                        ColumnWidths[spanned, c] = Math.Max(ColumnWidths[spanned, c], this.formattedEntries[r, c].Length);
                    }
                }
            }
            //  Determine spanning widths
            for (int c1 = 0; c1 < TotalCols; c1++)
            for (int c2 = 1; c1 + c2 < TotalCols; c2++)
            {
                var l = ColumnWidths[0, c1];
                        for (int i = c1 + 1; i <= c1 + c2; i++)
                    l += ColumnWidths[0, i];
                if (l < ColumnWidths[c2, c1])
                {
                    var s = (ColumnWidths[c2, c1] - l) / c2;
                    for (int i = 0; i < c2; i++)
                        ColumnWidths[0, c1 + i] += s;
                    ColumnWidths[0, c2 - 1] += (ColumnWidths[c2, c1] - l) % c2;
                }
            }


            if (ColHeadOffset > 0)
            {
                for (int r = 0; r < ColHeadOffset; r++)
                {
                    sb.AppendLine(this.FormatTableRow(r));
                }
                //  Separator
                var s = string.Empty;
                for (int c = 0; c < this.TotalCols; c++)
                {
                    var s2 = new string(this.HeadRowSeparator, this.ColumnWidths[0, c]);
                    var align = c < RowHeadOffset ? this.table.RowHeaderAlignment : this.table.HorizontalAlignments[c - RowHeadOffset];
                    if (Output == Format.Doxygen
                        && align != Style.HorizontalAlignment.Left)
                        s2 = (align == Style.HorizontalAlignment.Center ? ":" : "-")
                            + new string(this.HeadRowSeparator, this.ColumnWidths[0, c] - 2) + ":";

                    s += s2;
                    if (c+1 < TotalCols)
                        s += ColumnSeparator;
                }
                if (this.Output == Format.Doxygen)
                    s = "| " + s + " |";

                sb.AppendLine(s);
            }

            for (int r = ColHeadOffset; r < this.formattedEntries.GetLength(0); r++)
            {
                sb.AppendLine(FormatTableRow(r));
            }

            this.formattedEntries = null;
            table = null;
            return sb.ToString();
        }


        public StringTransformer ()
        {

        }
        public StringTransformer(Format output ) : this()
        {
            this.Output = output;
        }
        public string Transform(int i)
        {
            return i.ToString(this.FormatProvider);
        }
        public string Transform(string str)
        {
            return str;
        }

        public string Transform( Link link)
        {
            return string.Format("[{0}]({1})", link.Irjendwat, link.Target);
        }

    }
}
