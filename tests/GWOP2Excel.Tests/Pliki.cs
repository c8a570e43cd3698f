/*
 * Builds, saves and reopens .xls files in the temp folder for the tests, reads single cells back,
 * and makes a progress-reporting BackgroundWorker for the import helpers.
 */
using System;
using System.ComponentModel;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace GWOP2Excel.Tests
{
    /// <summary>
    /// Pliki .xls dla testów, zrobione przez NPOI
    /// </summary>
    static class Pliki
    {
        public static string Nowy()
        {
            // Gives only a unique path; no file is created yet.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
        }

        /// <summary>Jeden arkusz; wiersz null nie jest zapisywany, komórka null też nie</summary>
        public static string Arkusz(params object[][] wiersze)
        {
            HSSFWorkbook skoroszyt = new HSSFWorkbook();
            ISheet arkusz = skoroszyt.CreateSheet("Arkusz1");
            for (int r = 0; r < wiersze.Length; r++)
            {
                if (wiersze[r] == null)
                    continue;
                IRow wiersz = arkusz.CreateRow(r);
                for (int c = 0; c < wiersze[r].Length; c++)
                {
                    if (wiersze[r][c] is string)
                        wiersz.CreateCell(c).SetCellValue((string)wiersze[r][c]);
                    else if (wiersze[r][c] != null)
                        wiersz.CreateCell(c).SetCellValue(Convert.ToDouble(wiersze[r][c]));
                }
            }
            return Zapisz(skoroszyt);
        }

        public static string Zapisz(IWorkbook skoroszyt)
        {
            string plik = Nowy();
            using (FileStream strumien = File.Create(plik))
                skoroszyt.Write(strumien, false);
            return plik;
        }

        public static HSSFWorkbook Otworz(string plik)
        {
            using (FileStream strumien = File.OpenRead(plik))
                return new HSSFWorkbook(strumien);
        }

        public static object Wartosc(ISheet arkusz, int wiersz, int kolumna)
        {
            // The row must exist, because GetRow gives null for a row that was never created.
            ICell komorka = arkusz.GetRow(wiersz).GetCell(kolumna);
            if (komorka == null || komorka.CellType == CellType.Blank)
                return null;
            // Any cell that is neither blank nor numeric is read as text.
            return komorka.CellType == CellType.Numeric ? (object)komorka.NumericCellValue : komorka.StringCellValue;
        }

        public static BackgroundWorker Worker()
        {
            // BackgroundWorker.ReportProgress throws unless WorkerReportsProgress is set.
            return new BackgroundWorker { WorkerReportsProgress = true };
        }
    }
}
