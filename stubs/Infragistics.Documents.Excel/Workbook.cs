// Replacement (stand-in) for the commercial Infragistics.Documents.Excel API: only the members
// GWOP2Excel calls, implemented over NPOI. Workbook, its worksheet collection and window options.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;

namespace Infragistics.Documents.Excel
{
    public class Workbook
    {
        private readonly IWorkbook book;
        private readonly StyleCache styles;
        private readonly WorksheetCollection worksheets;
        private readonly WorkbookWindowOptions windowOptions;

        private Workbook(IWorkbook book)
        {
            this.book = book;
            styles = new StyleCache(book);
            worksheets = new WorksheetCollection(this);
            windowOptions = new WorkbookWindowOptions(this);
        }

        public static Workbook Load(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return Load(stream);
            }
        }

        // .xls or .xlsx, told apart by content. The stream is read to its end here: callers close it right after.
        public static Workbook Load(Stream stream)
        {
            MemoryStream data = new MemoryStream();
            stream.CopyTo(data);
            data.Position = 0;
            return new Workbook(WorkbookFactory.Create(data));
        }

        public WorksheetCollection Worksheets { get { return worksheets; } }

        public WorkbookWindowOptions WindowOptions { get { return windowOptions; } }

        // Writes in the format the workbook was loaded from.
        public void Save(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                book.Write(stream, true);
            }
        }

        internal IWorkbook Book { get { return book; } }

        internal StyleCache Styles { get { return styles; } }
    }

    public class WorksheetCollection
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        internal WorksheetCollection(Workbook workbook)
        {
            for (int i = 0; i < workbook.Book.NumberOfSheets; i++)
                sheets.Add(new Worksheet(workbook, workbook.Book.GetSheetAt(i)));
        }

        public int Count { get { return sheets.Count; } }

        public Worksheet this[int index] { get { return sheets[index]; } }
    }

    public class WorkbookWindowOptions
    {
        private readonly Workbook workbook;

        internal WorkbookWindowOptions(Workbook workbook)
        {
            this.workbook = workbook;
        }

        // The active sheet and the only selected tab.
        public Worksheet SelectedWorksheet
        {
            get { return workbook.Worksheets[workbook.Book.ActiveSheetIndex]; }
            set
            {
                int index = value == null ? -1 : workbook.Book.GetSheetIndex(value.Sheet);
                if (index < 0)
                    throw new ArgumentException("The worksheet does not belong to this workbook.", "value");
                workbook.Book.SetActiveSheet(index);
                workbook.Book.SetSelectedTab(index);
            }
        }
    }
}
