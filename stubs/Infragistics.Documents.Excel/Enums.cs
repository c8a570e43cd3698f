// Replacement (stand-in) for the commercial Infragistics.Documents.Excel API: only the members
// GWOP2Excel calls, implemented over NPOI. Enumerations; their values are NPOI's (which are Excel's).
using NPOI.SS.UserModel;

namespace Infragistics.Documents.Excel
{
    public enum ExcelDefaultableBoolean { Default, True, False }

    public enum WorksheetView { Normal, PageLayout }

    public enum HorizontalCellAlignment
    {
        General = (int)HorizontalAlignment.General, Left = (int)HorizontalAlignment.Left,
        Center = (int)HorizontalAlignment.Center, Right = (int)HorizontalAlignment.Right,
        Fill = (int)HorizontalAlignment.Fill, Justify = (int)HorizontalAlignment.Justify,
        CenterAcrossSelection = (int)HorizontalAlignment.CenterSelection, Distributed = (int)HorizontalAlignment.Distributed
    }

    public enum VerticalCellAlignment
    {
        Top = (int)VerticalAlignment.Top, Center = (int)VerticalAlignment.Center, Bottom = (int)VerticalAlignment.Bottom,
        Justify = (int)VerticalAlignment.Justify, Distributed = (int)VerticalAlignment.Distributed
    }

    public enum CellBorderLineStyle
    {
        None = (int)BorderStyle.None, Thin = (int)BorderStyle.Thin, Medium = (int)BorderStyle.Medium,
        Dashed = (int)BorderStyle.Dashed, Dotted = (int)BorderStyle.Dotted, Thick = (int)BorderStyle.Thick,
        Double = (int)BorderStyle.Double, Hair = (int)BorderStyle.Hair, MediumDashed = (int)BorderStyle.MediumDashed,
        DashDot = (int)BorderStyle.DashDot, MediumDashDot = (int)BorderStyle.MediumDashDot,
        DashDotDot = (int)BorderStyle.DashDotDot, MediumDashDotDot = (int)BorderStyle.MediumDashDotDot,
        SlantedDashDot = (int)BorderStyle.SlantedDashDot
    }

    // Excel's patterns under Infragistics' names (Gray6percent = Excel's 6.25 % gray).
    // With Solid the cell shows FillPatternBackgroundColor.
    public enum FillPatternStyle
    {
        None = (int)FillPattern.NoFill, Solid = (int)FillPattern.SolidForeground,
        Gray50percent = (int)FillPattern.FineDots, Gray75percent = (int)FillPattern.AltBars,
        Gray25percent = (int)FillPattern.SparseDots, Gray12percent = (int)FillPattern.LessDots,
        Gray6percent = (int)FillPattern.LeastDots
    }
}
