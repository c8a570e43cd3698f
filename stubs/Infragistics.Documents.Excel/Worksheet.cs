// Replacement (stand-in) for the commercial Infragistics.Documents.Excel API: only the members
// GWOP2Excel calls, implemented over NPOI. Worksheet, its display options, regions and merged regions.
using System;
using System.Collections;
using System.Collections.Generic;
using NPOI.HSSF.Model;
using NPOI.HSSF.Record;
using NPOI.HSSF.UserModel;
using NPOI.OpenXmlFormats.Spreadsheet;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Infragistics.Documents.Excel
{
    public class Worksheet
    {
        private readonly Workbook workbook;
        private readonly ISheet sheet;
        private readonly WorksheetRowCollection rows;
        private readonly WorksheetMergedCellsRegionCollection mergedCellsRegions;
        private readonly WorksheetDisplayOptions displayOptions;

        internal Worksheet(Workbook workbook, ISheet sheet)
        {
            this.workbook = workbook;
            this.sheet = sheet;
            rows = new WorksheetRowCollection(this);
            mergedCellsRegions = new WorksheetMergedCellsRegionCollection(this);
            displayOptions = new WorksheetDisplayOptions(sheet);
        }

        public WorksheetRowCollection Rows { get { return rows; } }

        public WorksheetMergedCellsRegionCollection MergedCellsRegions { get { return mergedCellsRegions; } }

        public WorksheetDisplayOptions DisplayOptions { get { return displayOptions; } }

        // address in A1 style, e.g. "A3"
        public WorksheetCell GetCell(string address)
        {
            CellReference reference = new CellReference(address);
            return rows[reference.Row].Cells[reference.Col];
        }

        internal Workbook Workbook { get { return workbook; } }

        internal ISheet Sheet { get { return sheet; } }
    }

    public class WorksheetDisplayOptions
    {
        // .xls keeps the page layout view in the PLV record ([MS-XLS] 2.4.200, Excel 2007 on), which NPOI does not
        // model; it is kept as a raw record right after WINDOW2: FrtHeader (12 bytes), wScalePLV (2), flags (2).
        private const short PlvSid = 0x088B;
        private const int PlvFlags = 14;
        private readonly ISheet sheet;

        internal WorksheetDisplayOptions(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public WorksheetView View
        {
            get
            {
                XSSFSheet xlsx = sheet as XSSFSheet;
                if (xlsx != null)
                {
                    CT_SheetViews views = xlsx.GetCTWorksheet().sheetViews;
                    bool layout = views != null && views.sheetView.Count > 0 && views.sheetView[0].view == ST_SheetViewType.pageLayout;
                    return layout ? WorksheetView.PageLayout : WorksheetView.Normal;
                }
                byte[] plv = Plv(((HSSFSheet)sheet).Sheet.Records);
                return plv != null && (plv[PlvFlags] & 1) != 0 ? WorksheetView.PageLayout : WorksheetView.Normal;
            }
            set
            {
                bool layout = value == WorksheetView.PageLayout;
                XSSFSheet xlsx = sheet as XSSFSheet;
                if (xlsx != null)
                {
                    CT_Worksheet worksheet = xlsx.GetCTWorksheet();
                    CT_SheetViews views = worksheet.sheetViews ?? worksheet.AddNewSheetViews();
                    if (views.sheetView.Count == 0)
                        views.AddNewSheetView().workbookViewId = 0;
                    foreach (CT_SheetView view in views.sheetView)
                        view.view = layout ? ST_SheetViewType.pageLayout : ST_SheetViewType.normal;
                    return;
                }
                InternalSheet xls = ((HSSFSheet)sheet).Sheet;
                int at = xls.Records.FindIndex(IsPlv);
                byte[] data = Plv(xls.Records);
                xls.WindowTwo.SavedInPageBreakPreview = false;
                if (data == null && !layout)
                    return;
                if (data == null)
                {
                    data = new byte[16];
                    data[0] = PlvSid & 0xFF;   // FrtHeader.rt, little endian; grbitFrt and reserved stay 0
                    data[1] = PlvSid >> 8;
                    data[12] = 100;            // wScalePLV: zoom 100 %
                    data[PlvFlags] = 2;        // fRulerVisible: ruler shown, Excel's default
                }
                data[PlvFlags] = (byte)(layout ? data[PlvFlags] | 1 : data[PlvFlags] & ~1);
                if (at < 0)
                    xls.Records.Insert(xls.Records.IndexOf(xls.WindowTwo) + 1, new UnknownRecord(PlvSid, data));
                else
                    xls.Records[at] = new UnknownRecord(PlvSid, data);
            }
        }

        private static bool IsPlv(RecordBase record)
        {
            return record is UnknownRecord && ((UnknownRecord)record).Sid == PlvSid;
        }

        // The body (without the 4-byte header) of the sheet's PLV record, or null when it has none.
        private static byte[] Plv(List<RecordBase> records)
        {
            RecordBase plv = records.Find(IsPlv);
            if (plv == null)
                return null;
            byte[] whole = ((Record)plv).Serialize();
            byte[] data = new byte[Math.Max(16, whole.Length - 4)];
            Array.Copy(whole, 4, data, 0, whole.Length - 4);
            return data;
        }
    }

    // Cells of a rectangle, bounds inclusive, enumerated row by row; missing rows are made on access.
    public class WorksheetRegion : IEnumerable<WorksheetCell>
    {
        private readonly Worksheet worksheet;
        private readonly CellRangeAddress range;

        public WorksheetRegion(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.worksheet = worksheet;
            range = new CellRangeAddress(firstRow, lastRow, firstColumn, lastColumn);
        }

        public IEnumerator<WorksheetCell> GetEnumerator()
        {
            for (int row = range.FirstRow; row <= range.LastRow; row++)
                for (int column = range.FirstColumn; column <= range.LastColumn; column++)
                    yield return worksheet.Rows[row].Cells[column];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal Worksheet Worksheet { get { return worksheet; } }

        internal CellRangeAddress Range { get { return range; } }
    }

    public class WorksheetMergedCellsRegion : WorksheetRegion
    {
        internal WorksheetMergedCellsRegion(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
            : base(worksheet, firstRow, firstColumn, lastRow, lastColumn)
        {
        }

        // Applies to every cell of the region; reads the top left one.
        public WorksheetCellFormat CellFormat { get { return new WorksheetCellFormat(Worksheet, Range, false); } }
    }

    public class WorksheetMergedCellsRegionCollection
    {
        private readonly Worksheet worksheet;

        internal WorksheetMergedCellsRegionCollection(Worksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        // The region takes the value of the first cell holding one, across and then down from the top left;
        // the values of the other cells are lost.
        public WorksheetMergedCellsRegion Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            WorksheetMergedCellsRegion region = new WorksheetMergedCellsRegion(worksheet, firstRow, firstColumn, lastRow, lastColumn);
            object value = null;
            foreach (WorksheetCell cell in region)
            {
                if (value == null)
                    value = cell.Value;
                cell.Value = null;
            }
            worksheet.Rows[firstRow].Cells[firstColumn].Value = value;
            worksheet.Sheet.AddMergedRegion(region.Range);
            return region;
        }
    }
}
