/*
 * Loads spreadsheet workbooks read through Infragistics.Documents.Excel into a GWOPObj.CWniosek
 * and collects every problem found in one ImportErrorContainer. Import reads the first sheet top
 * to bottom: a value in column 0 picks the current task header, and each later row with a document
 * number becomes a document entry under it, with its fields checked and stored. ImportAttachment2
 * reads an eight-sheet workbook at fixed row offsets into a temporary CWniosek, calling
 * ImportTable1To5 for the first five sheets. If any error was recorded, ImportAttachment2 restores
 * a copy it made first; otherwise it copies the imported values into the working object.
 * Exceptions never leave the public import methods; they set UnexpectedError and ErrorMessage
 * instead.
 */
using System;
using System.Linq;
using System.IO;
using Infragistics.Documents.Excel;
using System.ComponentModel;

namespace GWOP2Excel.Controllers
{
    /// <summary>
    /// One instance is bound to one file and one working object; the errors, tmpWniosek, colMove
    /// and zadanieIndex fields carry state between the calls made during an import.
    /// </summary>
    public class ImportController
    {
        #region fields
        /// <summary>
        /// Zero-based column indices in the first sheet read by Import. The amount and source
        /// columns (8 to 12) are shifted by colMove when read, and column 7 is read as a flag only
        /// when colMove is 0.
        /// </summary>
        private const int KOLUMNA_ZADANIE = 0;
        private const int KOLUMNA_NUMER_DOKUMENTU = 1;
        private const int KOLUMNA_NUMER_INNY = 2;
        private const int KOLUMNA_DATA_WYSTAWIENIA = 3;
        private const int KOLUMNA_DATA_ZAPLATY = 4;
        private const int KOLUMNA_NAZWA_TOWARU = 5;
        private const int KOLUMNA_CROSS = 6;
        private const int KOLUMNA_ZADANIA_ZLECONE = 7;
        private const int KOLUMNA_BRUTTO = 8;
        private const int KOLUMNA_NETTO = 9;
        private const int KOLUMNA_WYD_KWAL = 10;
        private const int KOLUMNA_VAT = 11;
        private const int KOLUMNA_ZRODLA = 12;
        /// <summary>
        /// Date bounds, parsed with DateTime.Parse on every check: issue dates before LOWER_DATE
        /// and payment dates after UPPER_DATE are reported as errors.
        /// </summary>
        private const string LOWER_DATE = "2006-12-12 00:00:00.000";
        private const string UPPER_DATE = "2015-12-31 00:00:00.000";
        /// <summary>
        /// Splits a payment-date cell that lists several dates, e.g. "2015-01-10;2015-02-10".
        /// </summary>
        private const Char SEPERATOR = ';';
        private string fileName;
        /// <summary>
        /// Holds the reference value the caller passed in; the constructor's ref does not keep an
        /// alias, so later reassigning the caller's variable is not seen here.
        /// </summary>
        private GWOPObj.CWniosek cWniosek;
        /// <summary>
        /// Staging object filled by the attachment-2 imports. It is created by ImportAttachment2,
        /// or by ImportTable1To5 when onlyTab1To5 is true; with false, ImportTable1To5 needs it to
        /// exist already.
        /// </summary>
        private GWOPObj.CWniosek tmpWniosek;
        /// <summary>
        /// Set only by the three-argument constructor; ValidateValues looks up every non-empty
        /// source value in it.
        /// </summary>
        private OMDictionaries.CSlownik zrodlaFinansowaniaDict;
        /// <summary>
        /// Column shift for the first sheet. It starts at 0 and SetColumnMove can only lower it, to
        /// -1 when the header shows the shifted layout.
        /// </summary>
        private int colMove;
        /// <summary>
        /// Sheet row index of the last task header seen by ImportRow; IsEmpty treats that row as
        /// empty.
        /// </summary>
        private int zadanieIndex;
        /// <summary>
        /// Shared sink for errors, warnings, counters and the cancel and unexpected-error flags of
        /// every import run on this instance.
        /// </summary>
        private ImportErrorContainer errors;
        public ImportErrorContainer Errors
        {
            get { return errors; }
            set { errors = value; }
        }

        #endregion fields

        #region importZalacznik1Methods

        /// <summary>
        /// Use this constructor for Import, since validating the source column needs the
        /// dictionary.
        /// </summary>
        public ImportController(string fileName, ref GWOPObj.CWniosek cWniosek, OMDictionaries.CSlownik zrodlaFinansowaniaDict)
        {
            this.fileName = fileName;
            this.cWniosek = cWniosek;
            this.zrodlaFinansowaniaDict = zrodlaFinansowaniaDict;
            errors = new ImportErrorContainer();
        }

        /// <summary>
        /// Leaves zrodlaFinansowaniaDict null, so it suits the attachment-2 imports, which never
        /// read it.
        /// </summary>
        public ImportController(string fileName, ref GWOPObj.CWniosek cWniosek)
        {
            this.fileName = fileName;
            this.cWniosek = cWniosek;
            errors = new ImportErrorContainer();
        }

        //importuje zal1 xls
        public void Import(BackgroundWorker backgroundWorker)
        {
            try
            {
                // A copy of the document list is taken before the list is emptied, so the list is
                // then filled only from this file.
                cWniosek.UtworzKopieZestawieniaDokumentow();
                cWniosek.UsunDokumentyZZestawienia();

                // Row 0 is the header row, so data starts at index 1; rowIndex and the loop
                // counter always hold the same value.
                int rowIndex = 1;

                Workbook workbook;
                // FileShare.ReadWrite lets the file be opened while another process has it open
                // for writing. The stream is closed once Load returns, and the workbook is kept in
                // memory.
                using (FileStream fileOpened = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    workbook = Workbook.Load(fileOpened);
                }
                var worksheet = workbook.Worksheets[0];
                // Must run before any row is read, because ImportRow adds colMove to the amount
                // and source column indices.
                SetColumnMove(worksheet);
                int rowsCount = worksheet.Rows.Count;

                // Starts as a new, empty position rather than null. A document row above the first
                // header is then caught by the newRow null check in ImportRow, not by its null
                // check on biezaceZadanie.
                GWOPObj.CZestawienieDokumentowPozycja biezaceZadanie = new GWOPObj.CZestawienieDokumentowPozycja();

                for (int rowCount = rowIndex; rowCount < rowsCount; rowCount++)
                {
                    // Cancellation is checked before each row; the rollback below also runs when
                    // it is pending.
                    if (backgroundWorker.CancellationPending)
                    {
                        errors.Cancelled = true;
                        break;
                    }
                    // Integer percentage of rows reached: for row 50 of 200 it reports 50 * 100 /
                    // 200 = 25, and it never reaches 100 inside the loop.
                    backgroundWorker.ReportProgress(rowIndex * 100 / rowsCount);
                    ImportRow(worksheet.Rows[rowIndex], ref biezaceZadanie);

                    rowIndex++;
                }

                //wycofuj import
                if ((errors.errorList.Count > 0) || backgroundWorker.CancellationPending)
                {
                    // Any entry in errorList, or a pending cancel, discards every document added
                    // during this run. The copy taken at the start is not restored here.
                    cWniosek.UsunDokumentyZZestawienia();
                }
            }
            catch (Exception exc)
            {
                // Covers failures such as a file that cannot be opened or read. Documents added
                // before the exception are not removed in this path.
                errors.UnexpectedError = true;
                errors.ErrorMessage = "mess:" + exc.Message + " source:" + exc.Source.ToString();
            }
        }

        /// <summary>
        /// Each row is one of three kinds: a task header (column 0 filled), a document (column 1
        /// filled), or an empty row. biezaceZadanie is passed by ref, so a header row replaces the
        /// caller's current task for all following rows.
        /// </summary>
        private void ImportRow(WorksheetRow row, ref GWOPObj.CZestawienieDokumentowPozycja biezaceZadanie)
        {
            // Convert.ToString turns a null cell value into an empty string, so the emptiness
            // checks below work on strings, not nulls.
            String ZADANIE = Convert.ToString(row.Cells[KOLUMNA_ZADANIE].Value);

            if (!String.IsNullOrEmpty(ZADANIE))
            {
                // A header row only switches the current task and records its row index; none of
                // its other cells are read.
                biezaceZadanie = cWniosek.DajWierszZadanieZestawienieDokumentow(ZADANIE);
                zadanieIndex = row.Index;
                return;
            }
            else if (biezaceZadanie == null)
            {
                errors.AddError(row.Index, KOLUMNA_ZADANIE, string.Empty);
                return;
            }

            String NUMER_DOKUMENTU = String.Empty;
            String NUMER_INNY = String.Empty;
            String NAZWA_TOWARU = String.Empty;
            String BRUTTO = null;
            String NETTO = null;
            String VAT = null;
            String KWOTA_KWAL = null;
            String ZRODLA = string.Empty;
            String DATA_WYSTAWIENIA = string.Empty;
            String DATA_ZAPLATY = string.Empty;
            String CROSS = String.Empty;
            String ZADANIA_ZLECONE = String.Empty;

            // Column 1 decides whether this is a document row; every other field is read only when
            // it is filled.
            NUMER_DOKUMENTU = Convert.ToString(row.Cells[KOLUMNA_NUMER_DOKUMENTU].Value);

            if (!String.IsNullOrEmpty(NUMER_DOKUMENTU))
            {
                GWOPObj.CZestawienieDokumentowPozycja newRow = null;
                // Counted before the entry is known to be valid, so rejected rows are counted too.
                errors.ZaimportowanePozycje++;
                // Both flags are tested in turn. When both are set, the indirect-costs entry
                // replaces the one made first, and newRow ends up as that entry.
                if (biezaceZadanie.FLAGA_ZADANIE) newRow = cWniosek.DodajDokumentDoZestawienia(biezaceZadanie);
                if (biezaceZadanie.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK) newRow = cWniosek.DodajDokumentDoKosztowPosrednich(biezaceZadanie);
                // Neither flag was set on the current task, which is the case for a document
                // appearing before any header. Nothing is stored for this row.
                if (newRow == null)
                {//dokument przed pierwszym zadaniem
                    errors.AddError(row.Index, KOLUMNA_ZADANIE, string.Empty);
                    return;
                }

                newRow.NUMER_DOKUMENTU = NUMER_DOKUMENTU;
                NAZWA_TOWARU = Convert.ToString(row.Cells[KOLUMNA_NAZWA_TOWARU].Value);
                NUMER_INNY = Convert.ToString(row.Cells[KOLUMNA_NUMER_INNY].Value);
                // colMove shifts the amount and source columns. With colMove = -1, gross is read
                // from column 7, net from 8, qualified amount from 9, VAT from 10 and source from
                // 11.
                BRUTTO = Convert.ToString(row.Cells[KOLUMNA_BRUTTO + colMove].Value);
                NETTO = Convert.ToString(row.Cells[KOLUMNA_NETTO + colMove].Value);
                KWOTA_KWAL = Convert.ToString(row.Cells[KOLUMNA_WYD_KWAL + colMove].Value);
                VAT = Convert.ToString(row.Cells[KOLUMNA_VAT + colMove].Value);
                DATA_ZAPLATY = Convert.ToString(row.Cells[KOLUMNA_DATA_ZAPLATY].Value);
                DATA_WYSTAWIENIA = Convert.ToString(row.Cells[KOLUMNA_DATA_WYSTAWIENIA].Value);
                CROSS = Convert.ToString(row.Cells[KOLUMNA_CROSS].Value);
                ZRODLA = Convert.ToString(row.Cells[KOLUMNA_ZRODLA + colMove].Value);

                // Validation only records errors and warnings; the values are still stored below,
                // and the rollback in Import removes them if any error was recorded.
                ValidateValues(row.Index, NUMER_DOKUMENTU, NUMER_INNY, NAZWA_TOWARU, ZRODLA);
                ValidateDates(row.Index, DATA_WYSTAWIENIA, DATA_ZAPLATY);

                newRow.NUMER_INNY = NUMER_INNY;
                newRow.NAZWA_TOWARU = NAZWA_TOWARU;
                // Each amount is null when its cell is empty, not a number, or has too many
                // decimal places.
                newRow.KWOTA_BRUTTO = ParseDecimalWithValidation(row.Index, BRUTTO, KOLUMNA_BRUTTO);
                newRow.KWOTA_NETTO = ParseDecimalWithValidation(row.Index, NETTO, KOLUMNA_NETTO);
                newRow.KWOTA_VAT = ParseDecimalWithValidation(row.Index, VAT, KOLUMNA_VAT);
                newRow.ZRODLA_FINANSOWANIA = ZRODLA;
                newRow.KWOTA_KWAL = ParseDecimalWithValidation(row.Index, KWOTA_KWAL, KOLUMNA_WYD_KWAL);
                // The cell text is stored unchanged, even when it fails the T/N check.
                newRow.CROSS_FINANCING_2_XLS = ParseBoolWithValidation(row.Index, CROSS, KOLUMNA_CROSS);
                ParseDataWystawienia(ref newRow, DATA_WYSTAWIENIA, row.Index);
                ParseDataZaplaty(ref newRow, DATA_ZAPLATY, row.Index);

                // Only the unshifted layout has the outsourced-tasks flag in column 7; in the
                // shifted layout that column holds the gross amount.
                if (colMove == 0)
                {
                    ZADANIA_ZLECONE = Convert.ToString(row.Cells[KOLUMNA_ZADANIA_ZLECONE].Value);
                    newRow.ZADANIA_ZLECONE_2_XLS = ParseBoolWithValidation(row.Index, ZADANIA_ZLECONE, KOLUMNA_ZADANIA_ZLECONE);
                }

            }
            else if (!IsEmpty(row))
            {
                // The document number is missing but other cells on the row hold data.
                errors.AddError(row.Index, KOLUMNA_NUMER_DOKUMENTU, "Brak wartości");
            }
        }

        /// <summary>
        /// Checks columns 0 to 11 only; the source column (12) and anything after it are ignored.
        /// The row recorded as the last task header always counts as empty.
        /// </summary>
        public bool IsEmpty(WorksheetRow row)
        {
            for (int i = 0; i < KOLUMNA_ZRODLA; i++)
            {
                if (row.Cells[i].Value != null && !String.IsNullOrEmpty(row.Cells[i].Value.ToString()) && row.Index != zadanieIndex)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Out-of-range dates give errors, but text that does not parse as a date is skipped here
        /// and left to ParseDataWystawienia. Both parses use the current culture.
        /// </summary>
        public void ValidateDates(int rowIndex, String dateFrom, String dateTo)
        {
            DateTime dateFromParsed;
            if (!String.IsNullOrEmpty(dateFrom))
            {
                if (DateTime.TryParse(dateFrom, out dateFromParsed))
                {
                    if (dateFromParsed < DateTime.Parse(LOWER_DATE))
                    {
                        errors.AddError(rowIndex, KOLUMNA_DATA_WYSTAWIENIA, "Data wystawienia mniejsza od 12.12.2006");
                    }
                }
            }
            if (!String.IsNullOrEmpty(dateTo))
            {
                DateTime dateToParsed;
                // Each date in the cell is checked on its own. For "2015-06-01;2016-01-10" only
                // the second is past the upper bound, so one error is added.
                foreach (string tmpDate in dateTo.Split(SEPERATOR))
                {
                    if (DateTime.TryParse(tmpDate, out dateToParsed))
                    {
                        if (dateToParsed > DateTime.Parse(UPPER_DATE))
                        {
                            errors.AddError(rowIndex, KOLUMNA_DATA_ZAPLATY, "Data zapłaty większa od 31.12.2015");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any exception from CConvert.StringToDate becomes an error carrying its message; an empty
        /// value leaves DOKUMENT_DATA_WYSTAWIENIA unchanged.
        /// </summary>
        public void ParseDataWystawienia(ref GWOPObj.CZestawienieDokumentowPozycja pozycja, String strValue, int rowIndex)
        {
            try
            {
                if (!String.IsNullOrEmpty(strValue))
                {
                    pozycja.DOKUMENT_DATA_WYSTAWIENIA = GWOPConversion.CConvert.StringToDate(strValue);
                }
            }
            catch (Exception e)
            {
                errors.AddError(rowIndex, KOLUMNA_DATA_WYSTAWIENIA, e.Message);
            }
        }

        /// <summary>
        /// Stores the payment-date text exactly as written, including several dates joined by ';';
        /// it does not parse them.
        /// </summary>
        private void ParseDataZaplaty(ref GWOPObj.CZestawienieDokumentowPozycja pozycja, String strValue, int rowIndex)
        {
            try
            {
                if (!String.IsNullOrEmpty(strValue))
                {
                    pozycja.DATA_ZAPLATY_TEKST_2_XLS = strValue;
                }
            }
            catch (Exception e)
            {
                errors.AddError(rowIndex, KOLUMNA_DATA_ZAPLATY, e.Message);
            }
        }

        /// <summary>
        /// Accepts only T or N, ignoring case and surrounding spaces, so " t " passes and an empty
        /// cell fails. The original, untrimmed text is returned in every case.
        /// </summary>
        public String ParseBoolWithValidation(int rowIndex, String strValue, int columnIndex)
        {
            if (strValue.ToUpperInvariant().Trim() != "N" && strValue.ToUpperInvariant().Trim() != "T")
            {
                errors.AddError(rowIndex, columnIndex, "Nieprawidłowa wartość");
            }
            return strValue;
        }

        /// <summary>
        /// Limits are 200 characters for the document number and 500 for the item name. The other
        /// number and the item name must not be empty. An empty source gives only a warning.
        /// </summary>
        public void ValidateValues(int rowIndex, String numerDokumentu, String numerInny, String towar, String zrodlaFinansowania)
        {
            if (numerDokumentu.Length > 200)
            {
                errors.AddError(rowIndex, KOLUMNA_NUMER_DOKUMENTU, "Zbyt długi numer dokumentu. Maksymalna liczba znaków to 200.");
            }
            if (String.IsNullOrEmpty(numerInny))
            {
                errors.AddError(rowIndex, KOLUMNA_NUMER_INNY, "Brak wartości.");
            }
            if (!String.IsNullOrEmpty(towar))
            {
                if (towar.Length > 500)
                {
                    errors.AddError(rowIndex, KOLUMNA_NAZWA_TOWARU, "Zbyt długa nazwa towaru. Maksymalna liczba znaków wynosi 500.");
                }
            }
            else
            {
                errors.AddError(rowIndex, KOLUMNA_NAZWA_TOWARU, "Brak wartości. ");
            }
            if (!String.IsNullOrEmpty(zrodlaFinansowania))
            {
                // A source value that the dictionary lookup does not find is an error.
                if (zrodlaFinansowaniaDict.ELEM(zrodlaFinansowania, false) == null)
                {
                    errors.AddError(rowIndex, KOLUMNA_ZRODLA, string.Empty);
                }
            }
            else
            {
                errors.AddWarning(rowIndex, KOLUMNA_ZRODLA, string.Empty);
            }
        }

        /// <summary>
        /// Returns a value only when the text parses as a decimal and
        /// OMUtils.Utils.CzyDwaZnakiPoPrzecinku accepts it; the error for failing that check
        /// reports more than two digits after the decimal point. An empty cell returns null with
        /// only a warning.
        /// </summary>
        public decimal? ParseDecimalWithValidation(int rowIndex, String strValue, int columnIndex)
        {
            decimal? result = null;
            if (!String.IsNullOrEmpty(strValue))
            {
                decimal newDecimal = 0;
                if (Decimal.TryParse(strValue, out newDecimal))
                {
                    if (OMUtils.Utils.CzyDwaZnakiPoPrzecinku(strValue))
                    {
                        // The text is converted again with Convert.ToDecimal instead of using
                        // newDecimal; both conversions use the current culture.
                        result = Convert.ToDecimal(strValue);
                    }
                    else
                    {
                        errors.AddError(rowIndex, columnIndex, "Liczba w komórce posiada więcej niż 2 znaki po przecinku.");
                    }
                }
                else
                {
                    errors.AddError(rowIndex, columnIndex, "Nieprawidłowy format wprowadzonej wartości.");
                }
            }
            else
            {
                errors.AddWarning(rowIndex, columnIndex, string.Empty);
            }
            return result;
        }

        #endregion importZalacznik1Methods

        /// <summary>
        /// The layout is detected from the header row: when column 7 of row 0 contains "brutto" (a
        /// case-sensitive match), the amount columns sit one to the left, so colMove becomes -1.
        /// </summary>
        public void SetColumnMove(Worksheet worksheet)
        {
            if ((worksheet.Rows[0].Cells[KOLUMNA_ZADANIA_ZLECONE].Value != null) && (worksheet.Rows[0].Cells[KOLUMNA_ZADANIA_ZLECONE].Value.ToString().IndexOf("brutto") != -1))
            {
                colMove--;
            }
        }

        #region importZalacznik2Methods

        //importuje zal2 xls
        public void ImportAttachment2(BackgroundWorker backgroundWorker)
        {
            try
            {
                Workbook workbook;
                using (FileStream fileOpened = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    workbook = Workbook.Load(fileOpened);
                }

                Worksheet worksheet = null;
                int col = 0;

                // A fresh staging object is set up for the project's action and priority, so
                // values from earlier imports do not carry over.
                tmpWniosek = new GWOPObj.CWniosek();
                Helper.PrepareTempWniosek(tmpWniosek, cWniosek.PROJEKT_DZIALANIE, cWniosek.PROJEKT_PRIORYTET);

                // Exactly eight sheets are required; any other count adds a single format error
                // and reads nothing.
                if (workbook.Worksheets.Count == 8)
                {
                    // The copy is made before any reading, so the restore at the end of this
                    // method can roll back everything.
                    cWniosek.CreateAttachement2Copy();

                    // With false, ImportTable1To5 fills this method's tmpWniosek and does not copy
                    // it into the working object. Any exception it catches leaves UnexpectedError
                    // set, and that triggers the restore below.
                    ImportTable1To5(backgroundWorker,false);

                    worksheet = workbook.Worksheets[5];
                    int rowIndex;
                    // Sheet 5: when row 1, column 1 reads exactly "NIE", the single Tab6 position
                    // in row 14 is imported and Zal2_Dostepne_7 is set to false.
                    if (CheckIfTab6Applicable(worksheet))
                    {//Tab6
                        rowIndex = 14;
                        try
                        {
                            ImportPozycjaZal2Tab6Excel(ref rowIndex, worksheet.Rows[rowIndex], ref col, tmpWniosek.Pozycje_Zal2_7[0]);
                        }
                        catch (Exception)
                        {
                            // ImportPozycjaZal2Tab6Excel increments rowIndex before reading, so
                            // the error reports 15, the one-based number of sheet row 14; col
                            // holds the column it had reached.
                            errors.errorList.Add(new ImportError(rowIndex, 0, "Niepoprawna wartość w TAB6.", "Wartość musi być liczbą dziesiętną.", col.ToString()));
                        }

                        GetTab6CommentData(worksheet, 18, 1, ref tmpWniosek);
                        tmpWniosek.Zal2_Dostepne_7 = false;
                    }
                    else
                    {
                        tmpWniosek.Zal2_Dostepne_7 = true;
                    }

                    #region Tab7
                    // Sheet 6: rowIndex is advanced for each position before it is read, starting
                    // from 17.
                    worksheet = workbook.Worksheets[6];
                    rowIndex = 17;

                    // Only positions whose priority and action match the first visible Tab7
                    // position of the working object are read; the rest only advance the row
                    // counter.
                    int prior = -1; int dzialanie = -1;

                    if (tmpWniosek.Pozycje_Zal2_6_TylkoWidoczne.Count > 0)
                    {
                        prior = cWniosek.Pozycje_Zal2_6_TylkoWidoczne[0].Priorytet;
                        dzialanie = cWniosek.Pozycje_Zal2_6_TylkoWidoczne[0].Dzialanie;
                    }

                    int priorTemp = -1; int dzialanieTemp = -1;
                    bool leadingRow = false;

                    // Reconstructs the sheet's row layout. A position whose priority and action
                    // both differ from the previous one adds a priority header row and an action
                    // header row. A change of action alone adds one header row. Each position then
                    // takes one row. Trace for the first position: 17 becomes 18, 19, and finally
                    // 20, which is read.
                    foreach (GWOPObj.CZal2_6Pozycja pozycja in tmpWniosek.Pozycje_Zal2_6)
                    {
                        leadingRow = false;

                        if (priorTemp != pozycja.Priorytet && dzialanieTemp != pozycja.Dzialanie)
                        {
                            dzialanieTemp = pozycja.Dzialanie; priorTemp = pozycja.Priorytet;
                            leadingRow = true; rowIndex++;
                        }
                        if (dzialanieTemp != pozycja.Dzialanie || leadingRow)
                        {
                            dzialanieTemp = pozycja.Dzialanie;
                            rowIndex++;
                        }
                        rowIndex++;


                        // Positions with Wiersz equal to -1 take up a row but are never read.
                        if (pozycja.Priorytet == prior && pozycja.Dzialanie == dzialanie && pozycja.Wiersz != -1)
                        {
                            try
                            {
                                ImportPozycjaZal2Tab7Excel(ref rowIndex, worksheet.Rows[rowIndex], ref col, pozycja);
                                pozycja.WyliczSRW();
                            }
                            catch (Exception e)
                            {
                                // ImportPozycjaZal2Tab7Excel does not change rowIndex, so adding 1
                                // gives the one-based sheet row number.
                                errors.errorList.Add(new ImportError(rowIndex + 1, 0, "Niepoprawna wartość w TAB7.", e.Message, col.ToString()));
                            }
                        }

                    }
                    #endregion Tab7

                    // Additional user rows always start at the fixed row 273, wherever the
                    // standard block ended.
                    rowIndex = 273;

                    int addRowIndex = rowIndex;
                    if (CheckIfExistAddPosition(addRowIndex, worksheet))
                    {// Tab7 - uzupelniajace
                        // Last row of the additional block. It can be 272 when row 273 has no name
                        // in column 1, and then the loop below runs zero times.
                        addRowIndex = GetAdditionalPositionDataEnd(rowIndex, 7, worksheet);

                        // Earlier additional positions are removed from all three lists before the
                        // rows are read again, so re-importing does not duplicate them.
                        foreach (GWOPObj.CZal2_6Pozycja pozycja in tmpWniosek.Pozycje_Zal2_6_Dodatkowe)
                        {
                            tmpWniosek.Pozycje_Zal2_6.Remove(pozycja);
                            tmpWniosek.Pozycje_Zal2_6_TylkoWidoczne.Remove(pozycja);
                        }
                        tmpWniosek.Pozycje_Zal2_6_Dodatkowe.Clear();

                        for (int i = rowIndex; i <= addRowIndex; i++)
                        {
                            GWOPObj.CZal2_6Pozycja newPozycja = tmpWniosek.Zal2_6_Dodatkowe_Dodaj();
                            try
                            {
                                // The callee does not change i, so the loop moves one row at a
                                // time.
                                ImportPozycjaZal2Tab7AddExcel(ref i, worksheet.Rows[i], ref col, newPozycja);
                                // Totals are computed only when all four K/M cells were given a
                                // type by the row import.
                                if(newPozycja.Row.MrMp.Mp.K.Type.HasValue && newPozycja.Row.MrMp.Mp.M.Type.HasValue
                                    && newPozycja.Row.MrMp.Mr.K.Type.HasValue && newPozycja.Row.MrMp.Mr.M.Type.HasValue) {
                                        newPozycja.CalcTotalOnImport();
                                    }
                                newPozycja.WyliczSRW();
                            }
                            catch (Exception)
                            {
                                // The position created for this row stays in the staging lists
                                // even though reading it failed.
                                errors.errorList.Add(new ImportError(i + 1, 0, "Niepoprawna wartość w TAB7.", "Wartość musi być liczbą dziesiętną.", col.ToString()));
                            }
                        }
                    }
                    // The comment sits two rows past the last additional row. With no additional
                    // rows, addRowIndex stays 273 and the comment is read from row 275, column 2.
                    GetTab7CommentData(worksheet, addRowIndex + 2, 2, ref tmpWniosek);

                    #region Tab8
                    worksheet = workbook.Worksheets[7];
                    // Sheet 7: Tab8 is read when row 3, column 1 reads exactly "NIE", and
                    // Zal2_8_NieDotyczy is then set to false.
                    if (CheckIfTab8Applicable(worksheet))
                    {
                        // The working object passed in is used only to choose priority and action;
                        // the values go into tmpWniosek positions.
                        ImportTab8(cWniosek, worksheet);
                        tmpWniosek.Zal2_8_NieDotyczy = false;
                    }
                    else
                        tmpWniosek.Zal2_8_NieDotyczy = true;
                    #endregion Tab8

                }
                else
                {
                    errors.errorList.Add(new ImportError(0, 0, "Niepoprawny format pliku XLS!", "", "Błąd w pliku XLS!"));
                }


                //koniec importu - ustaw wartości modyfikowanego załącznika 2  lub wartości z migawki
                if (errors.errorList.Count > 0 || errors.UnexpectedError)
                {
                    // Any recorded error, from any sheet, rolls the whole attachment back to the
                    // copy, so nothing is partly imported.
                    cWniosek.RecoverAttachement2FromCopy();
                }
                else
                {
                    // Reached only with no errors; false selects the full-attachment copy rather
                    // than the tables 1 to 5 copy.
                    Helper.CopyImportedValuesToWorkingCopy(tmpWniosek, cWniosek, false);
                }

            }
            catch (Exception exc)
            {
                // An exception that reaches this point skips the restore and the copy; the caller
                // sees UnexpectedError and ErrorMessage instead.
                errors.UnexpectedError = true;
                errors.ErrorMessage = "mess:" + exc.Message + " source:" + exc.Source.ToString();
            }

        }



        /// <summary>
        /// Null or any text other than exactly "NIE" (case-sensitive) in row 3, column 1 gives
        /// false.
        /// </summary>
        private bool CheckIfTab8Applicable(Worksheet worksheet)
        {
            bool result = false;
            object obj = worksheet.Rows[3].Cells[1].Value;
            if (obj != null)
            {
                result = obj.ToString() == "NIE";
            }
            return result;
        }

        /// <summary>
        /// Same test as for Tab8, on row 1, column 1.
        /// </summary>
        private bool CheckIfTab6Applicable(Worksheet worksheet)
        {
            bool result = false;
            object obj = worksheet.Rows[1].Cells[1].Value;
            if (obj != null)
            {
                result = obj.ToString() == "NIE";
            }
            return result;
        }

        /// <summary>
        /// Dla zakladki 7
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cWniosek"></param>
        private void GetTab7CommentData(Worksheet worksheet, int row, int column, ref GWOPObj.CWniosek cWniosek)
        {
            // The ref parameter hides the field of the same name; callers pass tmpWniosek, so the
            // comment goes to the staging object.
            cWniosek.Zal2_6_Komentarz = GetCommentData(worksheet, row, column);
        }


        /// <summary>
        /// An additional block exists when column 0 of its first row holds any value.
        /// </summary>
        private bool CheckIfExistAddPosition(int wiersz, Worksheet worksheet)
        {
            return worksheet.Rows[wiersz].Cells[0].Value != null;
        }


        /// <summary>
        /// Walks down while column 1 holds a value. Every exit, whether through exitFlag or break,
        /// returns the same value: the last row whose column 1 was filled. Example: names in rows
        /// 273 to 275 and an empty column 1 in row 276 give j = 3, so 275 is returned.
        /// </summary>
        private int GetAdditionalPositionDataEnd(int wiersz, int tabNumber, Worksheet worksheet)
        {
            int result = -1;
            int j = 0;
            bool exitFlag = false;
            while (!exitFlag)
            {
                object obj = worksheet.Rows[wiersz + j].Cells[1].Value;

                if (obj == null)
                {//empty cell id
                    // When column 1 is empty, the next row's column 0 is inspected; a "Komentarz"
                    // marker there ends the Tab7 block.
                    obj = worksheet.Rows[wiersz + j + 1].Cells[0].Value;
                    if (obj != null)
                    {//cell with signature data is not empty, so we check if it is Komentarz section
                        if (obj.ToString() == "Komentarz" && tabNumber == 7)
                        {//it is end of data for this zakladka
                            exitFlag = true;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {//this cell has not signature, 
                        if (tabNumber == 8)
                        {//it is last zakladka, we simulate that we found signature, so function now can return last index when data exist
                            exitFlag = true;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else//when this cell is not empty we not found end, so we need to read from next row
                {
                    j++;
                }

            }
            result = wiersz + j - 1;

            return result;
        }


        /// <summary>
        /// Dla zakladki 6
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cWniosek"></param>
        private void GetTab6CommentData(Worksheet worksheet, int row, int column, ref GWOPObj.CWniosek cWniosek)
        {
            // The ref parameter hides the field; callers pass tmpWniosek.
            cWniosek.Zal2_7_Komentarz = GetCommentData(worksheet, row, column);
        }


        /// <summary>
        /// Fixed column layout: 2 target value, 3 and 4 Mr K/M, 5 Mr O, 6 and 7 Mp K/M, 8 Mp O.
        /// colIndex is raised right after each read, so the helpers get one more than the index
        /// read, and colIndex tells the caller how far reading got.
        /// </summary>
        private void ImportPozycjaZal2Tab7Excel(ref int wiersz, WorksheetRow row, ref int colIndex, GWOPObj.CZal2_6Pozycja pozycja)
        {
            colIndex = 2;

            decimal parseResult;
            bool tabPercentFlag = false;//additional flag

            WorksheetCellCollection cells = row.Cells;
            object obj = cells[colIndex++].Value;
            if (obj != null)
            {
                if (Decimal.TryParse(obj.ToString(), out parseResult))
                {
                    Helper.SetTabDecimalValue(wiersz, row, colIndex, pozycja.Row.WDW, parseResult, 7, errors);
                    // A percent target value switches the position to percent mode: TylkoO is
                    // cleared, so the K/M cells below are read for it, and cells 5 and 8 are read
                    // again at the end as the totals.
                    GWOPObj.CWniosek.Type6? type = pozycja.Row.WDW.Type;
                    if (type == GWOPObj.CWniosek.Type6.Percent && type.HasValue)
                    {
                        pozycja.WartosciProcentoweFlag = true;
                        pozycja.TylkoO = false;
                        pozycja.OgolemO = true;
                        tabPercentFlag = true;
                    }
                }
                else
                {
                    // Non-numeric text is kept as a text-typed value instead of being rejected.
                    pozycja.Row.WDW.Type = GWOPObj.CWniosek.Type6.Text;
                    Helper.SetTabTextValue(wiersz, row, colIndex, pozycja.Row.WDW, obj.ToString(), 7, errors);
                }
            }


            obj = cells[colIndex++].Value;
            // For positions that take only totals, the K cell is still stepped over here and the M
            // cell is skipped by the extra increment, so both branches leave colIndex at 5.
            if (obj != null && !pozycja.TylkoO)
            {
                if (Decimal.TryParse(obj.ToString(), out parseResult))
                {
                    Helper.SetTabDecimalValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mr.K, parseResult, 7, errors);
                }
                else
                {
                    pozycja.Row.MrMp.Mr.K.Type = GWOPObj.CWniosek.Type6.Text; 
                    Helper.SetTabTextValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mr.K, obj.ToString(), 7, errors);
                }

                obj = cells[colIndex++].Value;
                if (obj != null)
                    if (Decimal.TryParse(obj.ToString(), out parseResult))
                    {
                        Helper.SetTabDecimalValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mr.M, parseResult, 7, errors);
                    }
                    else
                    {
                        pozycja.Row.MrMp.Mr.M.Type = GWOPObj.CWniosek.Type6.Text; 
                        Helper.SetTabTextValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mr.M, obj.ToString(), 7, errors);
                    }
            }
            else
            {
                colIndex += 1;
            }




            obj = cells[colIndex++].Value;

            if (obj != null)
            {
                // The total cell is read only for additional positions or positions that take only
                // totals; other positions skip it.
                if (pozycja.Dodatkowe || pozycja.TylkoO)
                {
                    if (Decimal.TryParse(obj.ToString(), out parseResult))
                    {
                        Helper.SetTabDecimalValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mr.O, parseResult, 7, errors);
                    }
                    else
                    {
                        pozycja.Row.MrMp.Mr.O.Type = GWOPObj.CWniosek.Type6.Text; 
                        Helper.SetTabTextValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mr.O, obj.ToString(), 7, errors);
                    }
                }
            }




            obj = cells[colIndex++].Value;

            // Mirrors the Mr block for Mp: columns 6 and 7, or both skipped so that colIndex
            // reaches 8.
            if (!pozycja.TylkoO && (obj != null))
            {
                if (Decimal.TryParse(obj.ToString(), out parseResult))
                {
                    Helper.SetTabDecimalValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mp.K, parseResult, 7, errors);
                }
                else
                {
                    pozycja.Row.MrMp.Mp.K.Type = GWOPObj.CWniosek.Type6.Text; 
                    Helper.SetTabTextValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mp.K, obj.ToString(), 7, errors);
                }

                obj = cells[colIndex++].Value;
                if (obj != null)
                    if (Decimal.TryParse(obj.ToString(), out parseResult))
                    {
                        Helper.SetTabDecimalValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mp.M, parseResult, 7, errors);
                    }
                    else
                    {
                        pozycja.Row.MrMp.Mp.M.Type = GWOPObj.CWniosek.Type6.Text; 
                        Helper.SetTabTextValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mp.M, obj.ToString(), 7, errors);
                    }
            }else{
                colIndex +=1;
            }


            obj = cells[colIndex++].Value;

            if (obj != null)
            {
                if (pozycja.Dodatkowe || pozycja.TylkoO)
                {
                    if (Decimal.TryParse(obj.ToString(), out parseResult))
                    {
                        Helper.SetTabDecimalValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mp.O, parseResult, 7, errors);
                    }
                    else
                    {
                        pozycja.Row.MrMp.Mp.O.Type = GWOPObj.CWniosek.Type6.Text; 
                        Helper.SetTabTextValue(wiersz, row, colIndex, pozycja.Row.MrMp.Mp.O, obj.ToString(), 7, errors);
                    }
                }
            }

            //dla wartosci procentowych uzupelniamy o dodatkowe kolumny ogolem
            if (tabPercentFlag == true)
            {
                // Percent-mode positions take their totals from columns 5 and 8 whatever their
                // Dodatkowe setting, overwriting any value read above.
                obj = row.Cells[5].Value;
                if (obj != null)
                {
                    if (Decimal.TryParse(obj.ToString(), out parseResult))
                    {
                        Helper.SetTabDecimalValue(wiersz, row, 5, pozycja.Row.MrMp.Mr.O,
                            parseResult, 7, errors);
                    }
                    else
                    {
                        pozycja.Row.MrMp.Mr.O.Type = GWOPObj.CWniosek.Type6.Text;
                        Helper.SetTabTextValue(wiersz, row, 5, pozycja.Row.MrMp.Mr.O,
                            obj.ToString(), 7, errors);
                    }
                }

                obj = row.Cells[8].Value;
                if (obj != null)
                {
                    if (Decimal.TryParse(obj.ToString(), out parseResult))
                    {
                        Helper.SetTabDecimalValue(wiersz, row, 8, pozycja.Row.MrMp.Mp.O,
                            parseResult, 7, errors);
                    }
                    else
                    {
                        pozycja.Row.MrMp.Mp.O.Type = GWOPObj.CWniosek.Type6.Text;
                        Helper.SetTabTextValue(wiersz, row, 8, pozycja.Row.MrMp.Mp.O,
                            obj.ToString(), 7, errors);
                    }
                }
            }


            colIndex++;
            // Counted only when the row import finishes without throwing.
            errors.ZaimportowanePozycje++;
        }

        /// <summary>
        /// Column 1 is non-null for every row in the range found by GetAdditionalPositionDataEnd. A
        /// null column 0 makes ToString throw, and the caller records that as an error for the row.
        /// </summary>
        private void ImportPozycjaZal2Tab7AddExcel(ref int wiersz, WorksheetRow row, ref int colIndex, GWOPObj.CZal2_6Pozycja pozycja)
        {
            ImportPozycjaZal2Tab7Excel(ref wiersz, row, ref colIndex, pozycja);

            pozycja.Nazwa = row.Cells[1].Value.ToString();
            pozycja.Lp = Helper.Parse<int>(row.Cells[0].Value.ToString());

        }


        //** TABELA 8 **//

        private void ImportTab8(GWOPObj.CWniosek cWniosek, Worksheet worksheet)
        {
            // Starts at row 6 and advances before each read. A change of both priority and action
            // adds 1 and then 2 header rows, a change of action alone adds 2, and each position
            // takes 1. The first position is therefore read from row 10.
            int col = 0;
            int rowIndex = 6;

            int prior = -1; int dzialanie = -1;

            if (cWniosek.Pozycje_Zal2_8_TylkoWidoczne.Count > 0)
            {
                prior = cWniosek.Pozycje_Zal2_8_TylkoWidoczne[0].Priorytet;
                dzialanie = cWniosek.Pozycje_Zal2_8_TylkoWidoczne[0].Dzialanie;
            }
            int priorTemp = -1; int dzialanieTemp = -1;
            bool leadingRow = false;
            int groupCounter = 0;

            int commentRowIndex = -1;

            foreach (GWOPObj.CZal2_8Pozycja pozycja in tmpWniosek.Pozycje_Zal2_8)
            {
                // Only positions with a positive priority and action take up sheet rows.
                if (pozycja.Dzialanie > 0 && pozycja.Priorytet > 0)
                {
                    leadingRow = false;

                    if (priorTemp != pozycja.Priorytet && dzialanieTemp != pozycja.Dzialanie)
                    {
                        dzialanieTemp = pozycja.Dzialanie; priorTemp = pozycja.Priorytet;
                        leadingRow = true; rowIndex++;
                    }
                    if (dzialanieTemp != pozycja.Dzialanie || leadingRow)
                    {
                        dzialanieTemp = pozycja.Dzialanie;
                        rowIndex += 2;
                    }
                    rowIndex++;

                    if (pozycja.Priorytet == prior && pozycja.Dzialanie == dzialanie)
                    {
                        try
                        {
                            ImportPozycjaZal2Tab8Excel(ref rowIndex, worksheet.Rows[rowIndex], ref col, pozycja);
                            // Points to the row just below the last matching position read without
                            // error; the Tab8 comment is read there.
                            commentRowIndex = rowIndex + 1;
                        }
                        catch (Exception)
                        {
                            // ImportPozycjaZal2Tab8Excel does not change rowIndex, so adding 1
                            // gives the one-based row number.
                            errors.errorList.Add(new ImportError(rowIndex + 1, 0, "Niepoprawna wartość w TAB8.", "Wartość musi być liczbą całkowitą.", col.ToString()));
                        }
                    }
                    // Positions with priority 8 and action 1 are each followed by one extra row.
                    if (pozycja.Priorytet == 8 && pozycja.Dzialanie == 1)
                    {
                        rowIndex++;
                    }
                    if (pozycja.Priorytet == 6 && pozycja.Dzialanie == 1)
                    {
                        groupCounter++;
                    }
                    // After every sixth position with priority 6 and action 1, one extra row is
                    // skipped and the count restarts.
                    if (groupCounter == 6)
                    {
                        rowIndex++;
                        groupCounter = 0;
                    }
                }
            }
            // The additional block begins three rows after the last row walked.
            rowIndex = rowIndex + 3;
            int addRowIndex = rowIndex;
            if (CheckIfExistAddPosition(addRowIndex, worksheet))
            {
                addRowIndex = GetAdditionalPositionDataEnd(rowIndex, 8, worksheet);

                // Earlier user positions are removed from all three lists, so re-reading the block
                // does not duplicate them.
                foreach (GWOPObj.CZal2_8Pozycja pozycja in tmpWniosek.Pozycje_Zal2_8_Uzytkownika)
                {
                    tmpWniosek.Pozycje_Zal2_8_TylkoWidoczne.Remove(pozycja);
                    tmpWniosek.Pozycje_Zal2_8.Remove(pozycja);
                }
                tmpWniosek.Pozycje_Zal2_8_Uzytkownika.Clear();


                for (int i = rowIndex; i <= addRowIndex; i++)
                {
                    GWOPObj.CZal2_8Pozycja newPozycja = tmpWniosek.Zal2_8_Uzytkownika_Dodaj();
                    try
                    {
                        ImportPozycjaZal2Tab8AddExcel(ref i, worksheet.Rows[i], ref col, newPozycja);
                    }
                    catch (Exception)
                    {
                        errors.errorList.Add(new ImportError(i + 1, 0, "Niepoprawna wartość w TAB8.", "Wartość musi być liczbą całkowitą.", col.ToString()));
                    }
                }
            }
            // No comment is read unless at least one matching position was imported without error.
            if (commentRowIndex != -1)
                GetTab8CommentData(worksheet, commentRowIndex, 2, ref tmpWniosek);
        }
        /// <summary>
        /// Dla zakladki 8
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cWniosek"></param>
        private void GetTab8CommentData(Worksheet worksheet, int row, int column, ref GWOPObj.CWniosek cWniosek)
        {
            // The ref parameter hides the field; the caller passes tmpWniosek.
            cWniosek.Zal2_8_Komentarz = GetCommentData(worksheet, row, column);
        }


        /// <summary>
        /// Column 2 holds the target value. A number in a cell whose format contains "%" is stored
        /// multiplied by 100 with a percent sign, so 0.25 becomes "25.00%". The text "nie
        /// określono" (ignoring case and surrounding spaces) is kept as typed; anything else is an
        /// error.
        /// </summary>
        private void ImportPozycjaZal2Tab8Excel(ref int wiersz, WorksheetRow row, ref int colIndex, GWOPObj.CZal2_8Pozycja pozycja)
        {
            colIndex = 2;
            WorksheetCellCollection cells = row.Cells;
            object obj = cells[colIndex++].Value; decimal parseResult;
            if (obj != null)
                if (Decimal.TryParse(obj.ToString(), out parseResult))
                {
                    if (row.Cells[colIndex - 1].CellFormat.FormatString.Contains("%"))
                    {
                        pozycja.WartoscDocelowaText = (parseResult * 100) + "%";
                    }
                    else
                    {
                        pozycja.WartoscDocelowaText = parseResult.ToString();
                    }
                }
                else if (obj.ToString().Trim().ToLowerInvariant() == "nie określono")
                    pozycja.WartoscDocelowaText = obj.ToString();
                else
                    errors.errorList.Add(new ImportError(wiersz + 1, 0, "Niepoprawna wartość w TAB8.", "Wartość dla pola WDW musi być wyrażona w procentach lub jeśli nie dotyczy należy wpisać wartość 'nie określono'", colIndex.ToString()));

            pozycja.Zakonczyly_K = Helper.SetTabIntValue(row, ref colIndex, wiersz, 8, errors);
            pozycja.Zakonczyly_M = Helper.SetTabIntValue(row, ref colIndex, wiersz, 8, errors);
            // The extra increment skips one column after each K/M pair.
            colIndex++;

            pozycja.Kontynuuja_K = Helper.SetTabIntValue(row, ref colIndex, wiersz, 8, errors);
            pozycja.Kontynuuja_M = Helper.SetTabIntValue(row, ref colIndex, wiersz, 8, errors);
            colIndex++;

            // Effectiveness values are decimals, while the counts above are integers.
            pozycja.Efektywnosc_K = Helper.ParseTabDecimalValue(row, ref colIndex, wiersz, 8, errors);
            pozycja.Efektywnosc_M = Helper.ParseTabDecimalValue(row, ref colIndex, wiersz, 8, errors);
            colIndex++;
            errors.ZaimportowanePozycje++;
        }

        /// <summary>
        /// Lp comes from column 0 and the group name from column 1; a null in either makes ToString
        /// throw, and the caller records that as an error.
        /// </summary>
        private void ImportPozycjaZal2Tab8AddExcel(ref int wiersz, WorksheetRow row, ref int colIndex, GWOPObj.CZal2_8Pozycja pozycja)
        {
            ImportPozycjaZal2Tab8Excel(ref wiersz, row, ref colIndex, pozycja);
            pozycja.Lp = Helper.Parse<int>(row.Cells[0].Value.ToString());
            pozycja.GrupaDocelowa = row.Cells[1].Value.ToString();
        }


        //**KONIEC TABELA 8 **//

        #endregion importZalacznik2Methods

        #region importZalacznik2Tab1To5Methods

        public void ImportTable1To5(BackgroundWorker backgroundWorker, Boolean onlyTab1To5)
        {
            try
            {
                Workbook workbook;
                using (FileStream fileOpened = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    workbook = Workbook.Load(fileOpened);
                }

                Worksheet worksheet;

                // Only a standalone call builds its own staging object; with false, the one
                // prepared by ImportAttachment2 is filled.
                if (onlyTab1To5)
                {
                    tmpWniosek = new GWOPObj.CWniosek();
                    Helper.PrepareTempWniosek(tmpWniosek, cWniosek.PROJEKT_DZIALANIE, cWniosek.PROJEKT_PRIORYTET);
                }
                // Progress goes 0, 20, 40, 60, 80 and 100, one step per sheet; skipped sheets
                // report no step of their own.
                backgroundWorker.ReportProgress(0);
                int col = 0;


                int rowIndex;

                // Tab1 is read only when the working object allows it; otherwise the staging
                // object keeps its prepared values.
                if (cWniosek.Zal2_Dostepne_1B)
                {//Tab1
                    worksheet = workbook.Worksheets[0];
                    // Each position's import advances rowIndex by one, so positions are read from
                    // consecutive rows starting at 20.
                    rowIndex = 20; // 1 + 11 + 7 + 1
                    foreach (GWOPObj.CZal2_1bPozycja o in tmpWniosek.Pozycje_Zal2_1b)
                    {
                        try
                        {
                            ImportPozycjaZal2Tab1BExcel(ref rowIndex, worksheet.Rows[rowIndex], ref col, o);
                        }
                        catch (Exception)
                        {
                            // The callee increments rowIndex before reading, so the reported value
                            // is the one-based number of the failing row: sheet row 20 is reported
                            // as 21.
                            errors.errorList.Add(new ImportError(rowIndex, 0, "Niepoprawna wartość w TAB1.", "Wartość musi być liczbą całkowitą.", col.ToString()));
                        }
                    }

                    GetTab1BCommentData(worksheet, 22, 1, ref tmpWniosek);
                    backgroundWorker.ReportProgress(20);
                }

                // Tables 2 to 5 are enabled together by this single flag.
                if (cWniosek.Zal2_Dostepne_2345)
                {
                    //Tab2
                    worksheet = workbook.Worksheets[1];
                    // Positions marked NotConcerning still advance the row inside the callee, so
                    // they keep their sheet row without being read.
                    rowIndex = 14;
                    foreach (GWOPObj.CZal2_2Pozycja pozycja in tmpWniosek.Pozycje_Zal2_2)
                    {
                        try
                        {
                            ImportPozycjaZal2Tab2Excel(ref rowIndex, worksheet.Rows[rowIndex], ref col, pozycja);
                        }
                        catch (Exception)
                        {
                            errors.errorList.Add(new ImportError(rowIndex, 0, "Niepoprawna wartość w TAB2.", "Wartość musi być liczbą całkowitą.", col.ToString()));
                        }
                    }
                    GetTab2CommentData(worksheet, 32, 2, ref tmpWniosek);
                    backgroundWorker.ReportProgress(40);

                    //Tab3
                    worksheet = workbook.Worksheets[2];
                    rowIndex = 13;
                    foreach (GWOPObj.CZal2_3Pozycja pozycja in tmpWniosek.Pozycje_Zal2_3)
                    {
                        try
                        {
                            ImportPozycjaZal2Tab3Excel(ref rowIndex, worksheet.Rows[rowIndex], ref col, pozycja);
                        }
                        catch (Exception)
                        {
                            errors.errorList.Add(new ImportError(rowIndex, 0, "Niepoprawna wartość w TAB3.", "Wartość musi być liczbą całkowitą.", col.ToString()));
                        }
                    }
                    GetTab3CommentData(worksheet, 16, 2, ref tmpWniosek);
                    backgroundWorker.ReportProgress(60);

                    //Tab4
                    worksheet = workbook.Worksheets[3];
                    rowIndex = 13;
                    foreach (GWOPObj.CZal2_4Pozycja pozycja in tmpWniosek.Pozycje_Zal2_4)
                    {
                        try
                        {
                            ImportPozycjaZal2Tab4Excel(ref rowIndex, worksheet.Rows[rowIndex], ref col, pozycja);
                        }
                        catch (Exception)
                        {
                            errors.errorList.Add(new ImportError(rowIndex, 0, "Niepoprawna wartość w TAB4.", "Wartość musi być liczbą całkowitą.", col.ToString()));
                        }
                    }
                    GetTab4CommentData(worksheet, 18, 2, ref tmpWniosek);
                    backgroundWorker.ReportProgress(80);


                    //Tab5
                    worksheet = workbook.Worksheets[4];
                    // MSP positions are skipped before the callee is called, so they take up no
                    // sheet row and rowIndex stays where it is.
                    rowIndex = 10;
                    foreach (GWOPObj.CZal2_5Pozycja pozycja in tmpWniosek.Pozycje_Zal2_5)
                    {
                        if (pozycja.Przedsiebiorstwo != GWOPObj.CWniosek.Zal2_Przedsiebiorstwo._MSP)
                        {
                            try
                            {
                                ImportPozycjaZal2Tab5Excel(ref rowIndex, worksheet.Rows[rowIndex], ref col, pozycja);
                            }
                            catch (Exception)
                            {
                                errors.errorList.Add(new ImportError(rowIndex, 0, "Niepoprawna wartość w TAB5.", "Wartość musi być liczbą całkowitą.", col.ToString()));
                            }
                        }
                    }
                    GetTab5CommentData(worksheet, 15, 2, ref tmpWniosek);
                    backgroundWorker.ReportProgress(100);
                }
                else
                {
                    backgroundWorker.ReportProgress(100);
                }

                // In a standalone call, the staging values are copied whatever errors were
                // recorded; true selects the tables 1 to 5 copy. The caller reads errors for the
                // outcome.
                if (onlyTab1To5)
                {
                    Helper.CopyImportedValuesToWorkingCopy(tmpWniosek, cWniosek, true);
                }

            }
            catch (Exception exc)
            {
                // When ImportAttachment2 is the caller, it goes on after this, and the
                // UnexpectedError flag makes it restore its copy.
                errors.UnexpectedError = true;
                errors.ErrorMessage = "mess:" + exc.Message + " source:" + exc.Source.ToString();
            }
        }


        /// <summary>
        /// rowIndex is advanced for the caller, while errors use the original index. Columns: 2 and
        /// 3 for Mr K/M, then one column skipped, then Mp K/M, then one more skipped.
        /// </summary>
        private void ImportPozycjaZal2Tab4Excel(ref int wiersz, WorksheetRow row, ref int colIndex, GWOPObj.CZal2_4Pozycja pozycja)
        {
            colIndex = 2;
            wiersz = wiersz + 1;
            int rowNumber = wiersz - 1;
            pozycja.Mr_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 4, errors);
            pozycja.Mr_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 4, errors);
            colIndex++;
            pozycja.Mp_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 4, errors);
            pozycja.Mp_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 4, errors);
            colIndex++;

            errors.ZaimportowanePozycje++;
        }


        /// <summary>
        /// Only two values, Mr and Mp, from column 2 onward, with no skipped column.
        /// </summary>
        private void ImportPozycjaZal2Tab5Excel(ref int wiersz, WorksheetRow row, ref int colIndex, GWOPObj.CZal2_5Pozycja pozycja)
        {
            colIndex = 2;
            wiersz = wiersz + 1;
            int rowNumber = wiersz - 1;
            pozycja.Mr = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 5, errors);
            pozycja.Mp = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 5, errors);
            errors.ZaimportowanePozycje++;
        }

        /// <summary>
        /// Same layout as Tab4: two K/M pairs from column 2, each followed by one skipped column.
        /// </summary>
        private void ImportPozycjaZal2Tab3Excel(ref int wiersz, WorksheetRow row, ref int colIndex, GWOPObj.CZal2_3Pozycja pozycja)
        {
            colIndex = 2;
            wiersz = wiersz + 1;
            int rowNumber = wiersz - 1;
            pozycja.Mr_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 3, errors);
            pozycja.Mr_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 3, errors);
            colIndex++;
            pozycja.Mp_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 3, errors);
            pozycja.Mp_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 3, errors);
            colIndex++;
            errors.ZaimportowanePozycje++;
        }

        /// <summary>
        /// The row is always advanced, but a NotConcerning position is neither read nor counted.
        /// </summary>
        private void ImportPozycjaZal2Tab2Excel(ref int wiersz, WorksheetRow row, ref int colIndex, GWOPObj.CZal2_2Pozycja pozycja)
        {
            colIndex = 2;
            wiersz = wiersz + 1;
            int rowNumber = wiersz - 1;
            if (pozycja.Status != GWOPObj.CWniosek.Zal2_Status.NotConcerning)
            {
                pozycja.Mr_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 2, errors);
                pozycja.Mr_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 2, errors);
                colIndex++;
                pozycja.Mp_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 2, errors);
                pozycja.Mp_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 2, errors);
                colIndex++;
                errors.ZaimportowanePozycje++;
            }
        }

        /// <summary>
        /// Starts at column 1 and reads five K/M pairs, each followed by one skipped column. Only a
        /// period-0 row also fills the continuing counts, and those go onto the parent application
        /// rather than onto the position.
        /// </summary>
        private void ImportPozycjaZal2Tab1BExcel(ref int wiersz, WorksheetRow row, ref int colIndex, GWOPObj.CZal2_1bPozycja pozycja)
        {
            colIndex = 1;
            wiersz = wiersz + 1;
            int rowNumber = wiersz - 1;
            pozycja.Rozpoczely_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            pozycja.Rozpoczely_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            colIndex++;
            pozycja.Powrocily_PoZakonczeniu_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            pozycja.Powrocily_PoZakonczeniu_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            colIndex++;
            pozycja.Powrocily_PoPrzerwaniu_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            pozycja.Powrocily_PoPrzerwaniu_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            colIndex++;
            pozycja.Zakonczyly_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            pozycja.Zakonczyly_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            colIndex++;

            pozycja.Przerwaly_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            pozycja.Przerwaly_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            colIndex++;

            if (pozycja.Okres == GWOPObj.CWniosek.Zal2_Okres._0)//tylko okres 0
            {
                pozycja.PARENT.Zal2_1b_Kontynuuja_K = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
                pozycja.PARENT.Zal2_1b_Kontynuuja_M = Helper.SetTabIntValue(row, ref colIndex, rowNumber, 1, errors);
            }

            errors.ZaimportowanePozycje++;
        }


        /// <summary>
        /// Tutaj w zakladce 6 w odróżnieniu od samego importu nie importujemy pierwszych pól bo one są invisible i 
        /// zostaną zaimportowane w pozniejszym zarzadcy, to pole zawiera miano samej pozycji
        /// </summary>
        private void ImportPozycjaZal2Tab6Excel(ref int wiersz, WorksheetRow row, ref int colIndex, GWOPObj.CZal2_7Pozycja pozycja)
        {
            // Starts at column 1. Value on a null result throws InvalidOperationException, which
            // the caller reports as a non-decimal value for this row.
            colIndex = 0;
            wiersz = wiersz + 1;
            colIndex++;
            int rowNumber = wiersz - 1;
            pozycja.Mikro = Helper.ParseTabDecimalValue(row, ref colIndex, rowNumber, 6, errors).Value;
            pozycja.Male = Helper.ParseTabDecimalValue(row, ref colIndex, rowNumber, 6, errors).Value;
            pozycja.Srednie = Helper.ParseTabDecimalValue(row, ref colIndex, rowNumber, 6, errors).Value;
            errors.ZaimportowanePozycje++;
        }

        /// <summary>
        /// dla zakladki 5
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cWniosek"></param>
        /// 
        private void GetTab5CommentData(Worksheet worksheet, int row, int column, ref GWOPObj.CWniosek cWniosek)
        {
            // The ref parameter hides the field; the caller passes tmpWniosek.
            cWniosek.Zal2_5_Komentarz = GetCommentData(worksheet, row, column);
        }

        /// <summary>
        /// dla zakladki 4
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cWniosek"></param>
        /// 
        private void GetTab4CommentData(Worksheet worksheet, int row, int column, ref GWOPObj.CWniosek cWniosek)
        {
            cWniosek.Zal2_4_Komentarz = GetCommentData(worksheet, row, column);
        }

        /// <summary>
        /// dla zakladki 3
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cWniosek"></param>
        /// 
        private void GetTab3CommentData(Worksheet worksheet, int row, int column, ref GWOPObj.CWniosek cWniosek)
        {
            cWniosek.Zal2_3_Komentarz = GetCommentData(worksheet, row, column);
        }

        /// <summary>
        /// dla zakladki 2
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cWniosek"></param>
        /// 
        private void GetTab2CommentData(Worksheet worksheet, int row, int column, ref GWOPObj.CWniosek cWniosek)
        {
            cWniosek.Zal2_2_Komentarz = GetCommentData(worksheet, row, column);
        }

        /// <summary>
        /// dla zakladki 1b
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cWniosek"></param>
        /// 
        private void GetTab1BCommentData(Worksheet worksheet, int row, int column, ref GWOPObj.CWniosek cWniosek)
        {
            cWniosek.Zal2_1b_Komentarz = GetCommentData(worksheet, row, column);
        }


        /// <summary>
        /// An empty cell gives an empty string, so a comment property is never set to null from
        /// here.
        /// </summary>
        private String GetCommentData(Worksheet worksheet, int row, int column)
        {
            object obj = worksheet.Rows[row].Cells[column].Value;
            return obj == null ? "" : obj.ToString();
        }


        #endregion importZalacznik2Tab1To5Methods

    }//end class

}//end namespace
