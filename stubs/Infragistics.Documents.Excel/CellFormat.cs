// Replacement (stand-in) for the commercial Infragistics.Documents.Excel API: only the members
// GWOP2Excel calls, implemented over NPOI. The format of a cell, a row or a merged region.
using System;
using System.Drawing;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Infragistics.Documents.Excel
{
    // Reads the style of the first cell (or of the row); a setter changes its one attribute on every cell of
    // the target (and on the row style), each through StyleCache, so that equal formats share one NPOI style.
    public class WorksheetCellFormat
    {
        private const int Bottom = StyleSpec.Bottom, Left = StyleSpec.Left, Right = StyleSpec.Right, Top = StyleSpec.Top;
        private readonly Worksheet worksheet;
        private readonly CellRangeAddress cells;
        private readonly bool wholeRow;

        internal WorksheetCellFormat(Worksheet worksheet, CellRangeAddress cells, bool wholeRow)
        {
            this.worksheet = worksheet;
            this.cells = cells;
            this.wholeRow = wholeRow;
        }

        public HorizontalCellAlignment Alignment
        {
            get { return (HorizontalCellAlignment)Spec.Alignment; }
            set { Change(s => s.Alignment = (HorizontalAlignment)value); }
        }

        public VerticalCellAlignment VerticalAlignment
        {
            get { return (VerticalCellAlignment)Spec.VerticalAlignment; }
            set { Change(s => s.VerticalAlignment = (VerticalAlignment)value); }
        }

        // Default is Excel's default: no wrapping.
        public ExcelDefaultableBoolean WrapText
        {
            // This getter never returns ExcelDefaultableBoolean.Default, and the setter treats
            // Default as False; in Infragistics, Default is a value of its own that an unset
            // format reports.
            get { return Spec.WrapText ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False; }
            set { Change(s => s.WrapText = value == ExcelDefaultableBoolean.True); }
        }

        public string FormatString
        {
            get { return Styles.FormatString(Spec.Format); }
            set
            {
                short format = Styles.FormatIndex(value ?? "General");
                Change(s => s.Format = format);
            }
        }

        public CellBorderLineStyle BottomBorderStyle { get { return BorderStyle(Bottom); } set { SetBorderStyle(Bottom, value); } }
        public CellBorderLineStyle LeftBorderStyle { get { return BorderStyle(Left); } set { SetBorderStyle(Left, value); } }
        public CellBorderLineStyle RightBorderStyle { get { return BorderStyle(Right); } set { SetBorderStyle(Right, value); } }
        public CellBorderLineStyle TopBorderStyle { get { return BorderStyle(Top); } set { SetBorderStyle(Top, value); } }
        public Color BottomBorderColor { get { return BorderColor(Bottom); } set { SetBorderColor(Bottom, value); } }
        public Color LeftBorderColor { get { return BorderColor(Left); } set { SetBorderColor(Left, value); } }
        public Color RightBorderColor { get { return BorderColor(Right); } set { SetBorderColor(Right, value); } }
        public Color TopBorderColor { get { return BorderColor(Top); } set { SetBorderColor(Top, value); } }

        // Infragistics' model: Solid shows FillPatternBackgroundColor, which Excel keeps as the pattern (foreground)
        // colour; so the two NPOI colours swap whenever the pattern changes between Solid and not Solid.
        public FillPatternStyle FillPattern
        {
            get { return (FillPatternStyle)Spec.Pattern; }
            set
            {
                Change(s =>
                {
                    bool swap = IsSolid(s) != (value == FillPatternStyle.Solid);
                    s.Pattern = (FillPattern)value;
                    if (swap)
                    {
                        int foreground = s.FillForeground;
                        s.FillForeground = s.FillBackground;
                        s.FillBackground = foreground;
                    }
                });
            }
        }

        public Color FillPatternBackgroundColor { get { return FillColor(true); } set { SetFillColor(true, value); } }
        public Color FillPatternForegroundColor { get { return FillColor(false); } set { SetFillColor(false, value); } }

        public CellFormatFont Font { get { return new CellFormatFont(this); } }

        internal IFont CurrentFont { get { return worksheet.Workbook.Book.GetFontAt(Spec.Font); } }

        internal void ChangeFont(bool? bold, string name, int? height)
        {
            Change(s => s.Font = Styles.FontVariant(s.Font, bold, name, height));
        }

        private StyleCache Styles { get { return worksheet.Workbook.Styles; } }

        private StyleSpec Spec
        {
            get
            {
                IRow row = worksheet.Sheet.GetRow(cells.FirstRow);
                ICell cell = row == null || wholeRow ? null : row.GetCell(cells.FirstColumn);
                if (cell != null)
                    return Styles.Read(cell.CellStyle);
                return Styles.Read(row != null && row.RowStyle != null ? row.RowStyle : Styles.DefaultStyle);
            }
        }

        private void Change(Action<StyleSpec> change)
        {
            if (wholeRow)
            {
                IRow row = worksheet.Sheet.GetRow(cells.FirstRow) ?? worksheet.Sheet.CreateRow(cells.FirstRow);
                row.RowStyle = Styles.Variant(row.RowStyle ?? Styles.DefaultStyle, change);
                foreach (ICell cell in row)
                    cell.CellStyle = Styles.Variant(cell.CellStyle, change);
                return;
            }
            for (int r = cells.FirstRow; r <= cells.LastRow; r++)
            {
                for (int c = cells.FirstColumn; c <= cells.LastColumn; c++)
                {
                    ICell cell = worksheet.Rows[r].Cells[c].GetOrCreateCell();
                    cell.CellStyle = Styles.Variant(cell.CellStyle, change);
                }
            }
        }

        private CellBorderLineStyle BorderStyle(int side)
        {
            return (CellBorderLineStyle)Spec.Borders[side];
        }

        private void SetBorderStyle(int side, CellBorderLineStyle style)
        {
            Change(s => s.Borders[side] = (NPOI.SS.UserModel.BorderStyle)style);
        }

        private Color BorderColor(int side)
        {
            return Styles.ToColor(Spec.BorderColors[side]);
        }

        private void SetBorderColor(int side, Color color)
        {
            int code = Styles.ToCode(color);
            Change(s => s.BorderColors[side] = code);
        }

        private static bool IsSolid(StyleSpec s)
        {
            return s.Pattern == NPOI.SS.UserModel.FillPattern.SolidForeground;
        }

        private Color FillColor(bool background)
        {
            StyleSpec s = Spec;
            return Styles.ToColor(background == IsSolid(s) ? s.FillForeground : s.FillBackground);
        }

        private void SetFillColor(bool background, Color color)
        {
            int code = Styles.ToCode(color);
            Change(s =>
            {
                if (background == IsSolid(s))
                    s.FillForeground = code;
                else
                    s.FillBackground = code;
            });
        }
    }

    // The font of a WorksheetCellFormat; a change picks an equal font of the workbook or makes one.
    public class CellFormatFont
    {
        private readonly WorksheetCellFormat format;

        internal CellFormatFont(WorksheetCellFormat format)
        {
            this.format = format;
        }

        // Default is Excel's default: not bold.
        public ExcelDefaultableBoolean Bold
        {
            // As with WrapText, this stub never reports Default and stores Default as not bold,
            // unlike Infragistics.
            get { return format.CurrentFont.IsBold ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False; }
            set { format.ChangeFont(value == ExcelDefaultableBoolean.True, null, null); }
        }

        public string Name
        {
            get { return format.CurrentFont.FontName; }
            set { format.ChangeFont(null, value, null); }
        }

        // In twips (1/20 point): 200 = 10 pt.
        public int Height
        {
            get { return (int)format.CurrentFont.FontHeight; }
            set { format.ChangeFont(null, null, value); }
        }
    }
}
