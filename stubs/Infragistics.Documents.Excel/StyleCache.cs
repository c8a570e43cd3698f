// Replacement (stand-in) for the commercial Infragistics.Documents.Excel API: only the members
// GWOP2Excel calls, implemented over NPOI. Internal: shared cell styles, fonts, colours.
using System;
using System.Collections.Generic;
using System.Drawing;
using NPOI.HSSF.Record;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.UserModel.Extensions;

namespace Infragistics.Documents.Excel
{
    // What decides how a cell looks, in NPOI's terms. Colours are codes: .xls palette indices,
    // .xlsx the ARGB of the colour shown (0 = no colour set).
    internal sealed class StyleSpec
    {
        internal const int Bottom = 0, Left = 1, Right = 2, Top = 3;
        internal short Font, Format;
        internal HorizontalAlignment Alignment;
        internal VerticalAlignment VerticalAlignment;
        internal bool WrapText;
        internal BorderStyle[] Borders;
        internal int[] BorderColors;
        internal FillPattern Pattern;
        internal int FillForeground, FillBackground;
        internal string Unchanged;   // attributes this library never sets, compared as they are

        internal StyleSpec Copy()
        {
            StyleSpec copy = (StyleSpec)MemberwiseClone();
            copy.Borders = (BorderStyle[])Borders.Clone();
            copy.BorderColors = (int[])BorderColors.Clone();
            return copy;
        }

        internal string Key
        {
            get
            {
                return string.Join("|", new object[] { Font, Format, Alignment, VerticalAlignment, WrapText, string.Join(",", Borders),
                    string.Join(",", BorderColors), Pattern, FillForeground, FillBackground, Unchanged });
            }
        }
    }

    // One per workbook: equal formats share one cell style (.xls holds about 4,000 at most).
    internal sealed class StyleCache
    {
        private static readonly BorderSide[] Sides = { BorderSide.BOTTOM, BorderSide.LEFT, BorderSide.RIGHT, BorderSide.TOP };
        private static readonly Action<ICellStyle, BorderStyle>[] SetBorder =
            { (s, b) => s.BorderBottom = b, (s, b) => s.BorderLeft = b, (s, b) => s.BorderRight = b, (s, b) => s.BorderTop = b };
        private static readonly Action<ICellStyle, short>[] SetBorderColor =
            { (s, c) => s.BottomBorderColor = c, (s, c) => s.LeftBorderColor = c, (s, c) => s.RightBorderColor = c, (s, c) => s.TopBorderColor = c };
        private readonly IWorkbook book;
        private readonly HSSFWorkbook xls;   // null for .xlsx
        private readonly IDataFormat formats;
        private Dictionary<string, ICellStyle> byKey;

        internal StyleCache(IWorkbook book)
        {
            this.book = book;
            xls = book as HSSFWorkbook;
            formats = book.CreateDataFormat();
        }

        // The style of a cell nothing was set on: XF 15 in .xls (XFs 0-14 are style XFs), the first one in .xlsx.
        internal ICellStyle DefaultStyle { get { return book.GetCellStyleAt(xls != null ? 15 : 0); } }

        // The style equal to current with the change applied: an existing cell style, or a new one.
        internal ICellStyle Variant(ICellStyle current, Action<StyleSpec> change)
        {
            StyleSpec before = Read(current), after = before.Copy();
            change(after);
            string key = after.Key;
            if (key == before.Key)
                return current;
            if (byKey == null)
            {
                byKey = new Dictionary<string, ICellStyle>();
                for (int i = 0; i < book.NumCellStyles; i++)
                {
                    ICellStyle existing = book.GetCellStyleAt(i);
                    string existingKey = Read(existing).Key;
                    bool cellXf = xls == null || xls.Workbook.GetExFormatAt(i).XFType == ExtendedFormatRecord.XF_CELL;
                    if (cellXf && !byKey.ContainsKey(existingKey))
                        byKey.Add(existingKey, existing);
                }
            }
            ICellStyle style;
            if (!byKey.TryGetValue(key, out style))
            {
                style = book.CreateCellStyle();
                style.CloneStyleFrom(current);
                Write(style, before, after);
                byKey.Add(key, style);
            }
            return style;
        }

        internal StyleSpec Read(ICellStyle style)
        {
            StyleSpec spec = new StyleSpec();
            spec.Font = style.FontIndex;
            spec.Format = style.DataFormat;
            spec.Alignment = style.Alignment;
            spec.VerticalAlignment = style.VerticalAlignment;
            spec.WrapText = style.WrapText;
            spec.Borders = new BorderStyle[] { style.BorderBottom, style.BorderLeft, style.BorderRight, style.BorderTop };
            spec.Pattern = style.FillPattern;
            spec.Unchanged = string.Join("|", new object[] { style.Rotation, style.Indention, style.IsLocked, style.IsHidden,
                style.ShrinkToFit, style.BorderDiagonal, style.BorderDiagonalLineStyle, style.BorderDiagonalColor });
            XSSFCellStyle xlsx = style as XSSFCellStyle;
            if (xlsx != null)
            {
                spec.BorderColors = Array.ConvertAll(Sides, side => Code(xlsx.GetBorderColor(side)));
                spec.FillForeground = Code(xlsx.FillForegroundXSSFColor);
                spec.FillBackground = Code(xlsx.FillBackgroundXSSFColor);
                return spec;
            }
            spec.BorderColors = new int[] { style.BottomBorderColor, style.LeftBorderColor, style.RightBorderColor, style.TopBorderColor };
            ExtendedFormatRecord xf = xls.Workbook.GetExFormatAt(style.Index);   // HSSFCellStyle reports background 65 as 64
            spec.FillForeground = xf.FillForeground;
            spec.FillBackground = xf.FillBackground;
            return spec;
        }

        // Sets on style (a clone of the one read as was) what differs between was and now.
        private void Write(ICellStyle style, StyleSpec was, StyleSpec now)
        {
            if (now.Font != was.Font) style.SetFont(book.GetFontAt(now.Font));
            if (now.Format != was.Format) style.DataFormat = now.Format;
            if (now.Alignment != was.Alignment) style.Alignment = now.Alignment;
            if (now.VerticalAlignment != was.VerticalAlignment) style.VerticalAlignment = now.VerticalAlignment;
            if (now.WrapText != was.WrapText) style.WrapText = now.WrapText;
            if (now.Pattern != was.Pattern) style.FillPattern = now.Pattern;
            XSSFCellStyle xlsx = style as XSSFCellStyle;
            for (int side = StyleSpec.Bottom; side <= StyleSpec.Top; side++)
            {
                if (now.Borders[side] != was.Borders[side])
                    SetBorder[side](style, now.Borders[side]);
                if (now.BorderColors[side] != was.BorderColors[side] && xlsx != null)
                    xlsx.SetBorderColor(Sides[side], XColor(now.BorderColors[side]));
                else if (now.BorderColors[side] != was.BorderColors[side])
                    SetBorderColor[side](style, (short)now.BorderColors[side]);
            }
            if (now.FillForeground == was.FillForeground && now.FillBackground == was.FillBackground)
                return;
            if (xlsx != null)
            {
                xlsx.SetFillForegroundColor(XColor(now.FillForeground));
                xlsx.SetFillBackgroundColor(XColor(now.FillBackground));
                return;
            }
            // straight into the XF: HSSFCellStyle forces background 65 while the foreground is automatic (64)
            ExtendedFormatRecord xf = xls.Workbook.GetExFormatAt(style.Index);
            xf.FillForeground = (short)now.FillForeground;
            xf.FillBackground = (short)now.FillBackground;
        }

        // The index of a font equal to the one at index but for the given changes; made if the workbook has none.
        internal short FontVariant(short index, bool? bold, string name, int? height)
        {
            IFont font = book.GetFontAt(index);
            bool newBold = bold ?? font.IsBold;
            string newName = name ?? font.FontName;
            short newHeight = (short)(height ?? (int)font.FontHeight);
            IFont found = book.FindFont(newBold, font.Color, newHeight, newName, font.IsItalic, font.IsStrikeout, font.TypeOffset, font.Underline);
            if (found == null)
            {
                found = book.CreateFont();
                found.CloneStyleFrom(font);
                found.IsBold = newBold;
                found.FontName = newName;
                found.FontHeight = newHeight;
            }
            return found.Index;
        }

        internal string FormatString(short format)
        {
            return formats.GetFormat(format) ?? "General";
        }

        internal short FormatIndex(string format)
        {
            return formats.GetFormat(format);
        }

        // .xls: the nearest colour of the workbook's palette; .xlsx: the colour itself.
        internal int ToCode(Color color)
        {
            if (xls != null)
                return xls.GetCustomPalette().FindSimilarColor(color.R, color.G, color.B).Indexed;
            return color.IsEmpty ? 0 : color.ToArgb() | unchecked((int)0xFF000000);
        }

        internal Color ToColor(int code)
        {
            if (xls == null)
                return code == 0 ? Color.Empty : Color.FromArgb(code);
            HSSFColor color = xls.GetCustomPalette().GetColor((short)code);
            byte[] rgb = color == null ? null : color.GetTriplet();
            return rgb == null ? Color.Empty : Color.FromArgb(rgb[0], rgb[1], rgb[2]);
        }

        private static int Code(XSSFColor color)
        {
            byte[] rgb = color == null ? null : color.GetRgbWithTint() ?? color.RGB;
            if (rgb == null)
                return 0;
            int n = rgb.Length;   // RGB, or ARGB
            return unchecked((int)0xFF000000) | rgb[n - 3] << 16 | rgb[n - 2] << 8 | rgb[n - 1];
        }

        private static XSSFColor XColor(int code)
        {
            return code == 0 ? null : new XSSFColor(new byte[] { 0xFF, (byte)(code >> 16), (byte)(code >> 8), (byte)code });
        }
    }
}
