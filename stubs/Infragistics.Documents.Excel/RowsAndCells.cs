// Replacement (stand-in) for the commercial Infragistics.Documents.Excel API: only the members
// GWOP2Excel calls, implemented over NPOI. Rows and cells of a worksheet.
using System;
using System.Globalization;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Infragistics.Documents.Excel
{
    public class WorksheetRowCollection
    {
        private readonly Worksheet worksheet;

        internal WorksheetRowCollection(Worksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        // A missing row is made on access.
        public WorksheetRow this[int index]
        {
            get { return new WorksheetRow(worksheet, worksheet.Sheet.GetRow(index) ?? worksheet.Sheet.CreateRow(index)); }
        }

        // Rows the file physically holds: blank rows it does not hold are not counted.
        public int Count { get { return worksheet.Sheet.PhysicalNumberOfRows; } }
    }

    public class WorksheetRow
    {
        private readonly Worksheet worksheet;
        private readonly IRow row;

        internal WorksheetRow(Worksheet worksheet, IRow row)
        {
            this.worksheet = worksheet;
            this.row = row;
        }

        public int Index { get { return row.RowNum; } }

        public WorksheetCellCollection Cells { get { return new WorksheetCellCollection(worksheet, row); } }

        // The row's own format (NPOI row style); a change also goes to the cells the row already holds.
        public WorksheetCellFormat CellFormat
        {
            get { return new WorksheetCellFormat(worksheet, new CellRangeAddress(row.RowNum, row.RowNum, 0, 0), true); }
        }

        // In points.
        public float Height
        {
            get { return row.HeightInPoints; }
            set { row.HeightInPoints = value; }
        }
    }

    public class WorksheetCellCollection
    {
        private readonly Worksheet worksheet;
        private readonly IRow row;

        internal WorksheetCellCollection(Worksheet worksheet, IRow row)
        {
            this.worksheet = worksheet;
            this.row = row;
        }

        public WorksheetCell this[int index] { get { return new WorksheetCell(worksheet, row, index); } }
    }

    // Reading never makes the NPOI cell; writing a value or a format does.
    public class WorksheetCell
    {
        private readonly Worksheet worksheet;
        private readonly IRow row;
        private readonly int column;

        internal WorksheetCell(Worksheet worksheet, IRow row, int column)
        {
            this.worksheet = worksheet;
            this.row = row;
            this.column = column;
        }

        public int RowIndex { get { return row.RowNum; } }

        public int ColumnIndex { get { return column; } }

        // Read: null (missing, blank or error cell), string, double (dates too: the raw number) or bool;
        // a formula cell gives its cached result. Written: null, string, bool, DateTime or any number.
        public object Value
        {
            get
            {
                ICell cell = row.GetCell(column);
                if (cell == null)
                    return null;
                switch (cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType)
                {
                    case CellType.String: return cell.StringCellValue;
                    case CellType.Numeric: return cell.NumericCellValue;
                    case CellType.Boolean: return cell.BooleanCellValue;
                    default: return null;
                }
            }
            set
            {
                if (value == null)
                {
                    ICell existing = row.GetCell(column);
                    if (existing != null)
                        existing.SetBlank();
                    return;
                }
                TypeCode type = value is Enum ? TypeCode.Object : Type.GetTypeCode(value.GetType());
                bool number = type >= TypeCode.SByte && type <= TypeCode.Decimal;
                if (!number && type != TypeCode.String && type != TypeCode.Boolean && type != TypeCode.DateTime)
                    throw new ArgumentException("A cell cannot hold a value of type " + value.GetType().FullName + ".", "value");
                ICell cell = GetOrCreateCell();
                if (cell.CellType == CellType.Formula)
                    cell.SetBlank();   // the value replaces the formula
                if (number)
                    cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                else if (type == TypeCode.String)
                    cell.SetCellValue((string)value);
                else if (type == TypeCode.Boolean)
                    cell.SetCellValue((bool)value);
                else
                    cell.SetCellValue((DateTime)value);
            }
        }

        public WorksheetCellFormat CellFormat
        {
            get { return new WorksheetCellFormat(worksheet, new CellRangeAddress(row.RowNum, row.RowNum, column, column), false); }
        }

        // A new cell starts from its row's style, if the row has one.
        internal ICell GetOrCreateCell()
        {
            ICell cell = row.GetCell(column);
            if (cell == null)
            {
                cell = row.CreateCell(column);
                if (row.RowStyle != null)
                    cell.CellStyle = row.RowStyle;
            }
            return cell;
        }
    }
}
