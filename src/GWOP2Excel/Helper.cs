/*
 * Builds Excel workbooks from a CWniosek application object with the Infragistics document
 * library, and reads spreadsheet data back into it. The attachment-2 export loads an embedded
 * template and writes each table onto its own worksheet through small per-row writers. These
 * writers funnel into FillCellData and Parse. The export also recomputes row positions as it walks
 * ordered item lists, then adds borders, merges and fills before saving. Two document-list exports
 * follow the same load, fill, format and save path on other templates. Import code validates
 * worksheet rows or OLE DB pages cell by cell into document entries, collects problems in an
 * ImportErrorContainer, and shares the KOLUMNA_* column numbers with the export.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using System.Data.OleDb;
using GWOPObj;
using System.IO;
using System.Collections.Generic;
using Infragistics.Documents.Excel;
using OMDictionaries;
using System.Globalization;
using GWOP2Excel.Controllers;
using System.ComponentModel;
using System.Drawing;
using OMUtils;

namespace GWOP2Excel
{
    /// <summary>
    /// The only shared state is the set of static column numbers. The methods receive worksheets
    /// and edit them in place, so the caller's later Workbook.Save writes every change.
    /// </summary>
    public class Helper
    {
        #region Indeksy wierszy utworzonego importowanego arkusza
        /// Zadanie
        static int KOLUMNA_ZADANIE = 1;
        /// Numer dokumentu
        static int KOLUMNA_NUMER_DOKUMENTU = 2;
        /// Inny Numer dokumentu
        static int KOLUMNA_NUMER_INNY = 3;
        /// Data wystawienia dokumentu
        static int KOLUMNA_DATA_WYSTAWIENIA = 4;
        /// Data Zaplaty
        static int KOLUMNA_DATA_ZAPLATY = KOLUMNA_DATA_WYSTAWIENIA + 1;
        /// Nazwa towaru
        static int KOLUMNA_NAZWA_TOWARU = KOLUMNA_DATA_ZAPLATY + 1;
        /// Cross Financing
        static int KOLUMNA_CROSS = KOLUMNA_NAZWA_TOWARU + 1;
        /// Zadania zlecone
        static int KOLUMNA_ZADANIA_ZLECONE = KOLUMNA_CROSS + 1;
        /// Wartosc brutto
        static int KOLUMNA_BRUTTO = KOLUMNA_ZADANIA_ZLECONE + 1;
        /// Wartosc netto
        static int KOLUMNA_NETTO = KOLUMNA_BRUTTO + 1;
        /// Wydatki kwalifikowane
        static int KOLUMNA_WYD_KWAL = KOLUMNA_NETTO + 1;
        /// kwota VAT
        static int KOLUMNA_VAT = KOLUMNA_WYD_KWAL + 1;
        /// Źródło finansowania
        static int KOLUMNA_ZRODLA = KOLUMNA_VAT + 1;

        #endregion

        public static void EksportZalacznik2(string fileName, CWniosek cWniosek)
        {
        }

        #region FillCellData
        /// <summary>
        /// Overload without an alignment flag. It always right-aligns the cell before writing,
        /// which suits the numeric table cells.
        /// </summary>
        private static void FillCellData<T> (ref Worksheet excelWorkSheet,
                                             int rowIndex,
                                             int colIndex,
                                             string value) {
            FillCellData<T>(ref excelWorkSheet, rowIndex, colIndex, value, true);
        }

        /// <summary>
        /// Untyped shortcut: the value is stored as text and the cell is right-aligned.
        /// </summary>
        private static void FillCellData (ref Worksheet excelWorkSheet,
            int rowIndex,
            int colIndex,
            string value) {
            FillCellData<string>(ref excelWorkSheet, rowIndex, colIndex, value);
        }

        /// <summary>
        /// Central cell writer. Right-alignment is applied even when the value is empty, so blank
        /// cells of a numeric column line up with filled ones. An empty or null value leaves the
        /// template's existing cell content untouched. Otherwise the text is converted to T before
        /// it is stored, and conversion throws if the text does not fit T.
        /// </summary>
        private static void FillCellData<T>(ref Worksheet excelWorkSheet,
                                            int rowIndex,
                                            int colIndex,
                                            string value,
                                            bool withRightAligmnet)
        {
            if (withRightAligmnet)
            {
                excelWorkSheet.Rows[rowIndex].Cells[colIndex].CellFormat.Alignment = HorizontalCellAlignment.Right;
            }

            if (!String.IsNullOrEmpty(value))
            {
                // Only double targets get the percent treatment. "12.5%" becomes 12.5 / 100 =
                // 0.125, displayed with the 0.00% format as 12.50%. A string target keeps "12.5%"
                // as literal text.
                if (value.EndsWith("%") && typeof(T) == typeof(double))
                {
                    // double.Parse uses the current culture, the same culture the callers'
                    // ToString calls used to produce the text. Text such as "n/a%" throws here.
                    double number = double.Parse(value.Replace("%", String.Empty));
                    excelWorkSheet.Rows[rowIndex].Cells[colIndex].Value = number / 100;
                    excelWorkSheet.Rows[rowIndex].Cells[colIndex].CellFormat.FormatString = "0.00%";
                    // Returning here keeps the generic conversion below from overwriting the
                    // fraction with a failed parse of the percent text.
                    return;
                }

                // For T string the cell receives the text as is. For double or int it receives a
                // number, so Excel can calculate with it.
                excelWorkSheet.Rows[rowIndex].Cells[colIndex].Value = Parse<T>(value);
            }
        }

        /// <summary>
        /// Untyped overload with an explicit alignment flag. Passing false keeps the template's own
        /// alignment, which the callers use for labels.
        /// </summary>
        private static void FillCellData (ref Worksheet excelWorkSheet,
                                          int rowIndex,
                                          int colIndex,
                                          string value,
                                          bool withRightAligmnet) {
            FillCellData<string>(ref excelWorkSheet, rowIndex, colIndex, value, withRightAligmnet);
        }
        #endregion

        #region Parse

        /// <summary>
        /// Converts text to T through the component-model TypeConverter registered for T. Empty or
        /// null text yields default(T): 0 for double or decimal, and null for a nullable type such
        /// as uint?. Text the converter rejects raises an exception, which callers such as
        /// SetTabIntValue catch and turn into import errors. Numeric converters parse with the
        /// current culture, so "1,5" means one and a half only under a culture that uses a decimal
        /// comma.
        /// </summary>
        public static T Parse<T> (string value) {
            T targetValue = default( T );
            if ( !String.IsNullOrEmpty( value ) ) {
                TypeConverter converter = TypeDescriptor.GetConverter( typeof( T ) );
                targetValue =  (T)converter.ConvertFrom( value );
            }
            return targetValue;
        }
        #endregion

        #region [Eksport-Import]
        /// <summary>
        /// Writes a possibly multi-line comment into one cell and grows the row to fit. Windows
        /// line breaks become plain line feeds, the form used inside an Excel cell. The line count
        /// comes from the original text: three lines give 12.75 × 3 = 38.25, which Convert.ToInt32
        /// rounds to 38. With 32 lines the height is 408; from 33 lines on it is clamped to 409. A
        /// single-line value keeps the template's row height, and the value must not be null
        /// because Replace is called on it directly.
        /// </summary>
        private static void FillCellData_MultilineWithAutoHeight (Worksheet excelWorkSheet,
                                                                  int rowIndex,
                                                                  int colIndex,
                                                                  string value) {
            excelWorkSheet.Rows[rowIndex].Cells[colIndex].Value = value.Replace("\r\n", "\n");

            int lines = value.Split(new string[] { "\r\n" }, StringSplitOptions.None).Length;
            if (lines <= 1) {
                return;
            }

            float height = 12.75f * lines;
            if (height > 409) {
                excelWorkSheet.Rows[rowIndex].Height = 409;
            }
            else {
                excelWorkSheet.Rows[rowIndex].Height = System.Convert.ToInt32(height);
            }
        }
        /// <summary>
        /// Eksport z szablonu
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="cWniosek"></param>
        public static void EksportZalacznik2ToTemplate(string fileName, CWniosek cWniosek)
        {
            // Fills the attachment-2 template sheet by sheet and saves the result to fileName.
            // Each table starts at a fixed row of its template sheet, and each comment goes into a
            // fixed row: 20 and 22, 14 and 32, 13 and 16, 13 and 18, 10 and 15. These numbers must
            // follow the embedded template's layout. Sheets are visited in the order 0 to 4, then
            // 6, 5 and 7. Save is the last call, so nothing reaches disk if an earlier step
            // throws.
            try {
                // The template comes from embedded resources, so the export needs no file beside
                // the program. The stream only has to live until Load has read it.
                using (MemoryStream sTemplateXLS = new MemoryStream(GWOPResources.Templates.Zalacznik2Template)) {
                    Workbook WorkBook = Workbook.Load(sTemplateXLS);
                    Worksheet excelWorkSheet = WorkBook.Worksheets[0];

                    // Page layout view makes the first sheet open as it will print.
                    excelWorkSheet.DisplayOptions.View = WorksheetView.PageLayout;
                    excelWorkSheet = WorkBook.Worksheets[0];

                    // Table 1b data rows start at zero-based row 20.
                    // ExportPozycjaZal2TemplateTab1BExcel moves wiersz down one row per item.
                    int wiersz = 20;
                    foreach (CZal2_1bPozycja pozycja in cWniosek.Pozycje_Zal2_1b) {
                        ExportPozycjaZal2TemplateTab1BExcel(ref wiersz, pozycja, ref excelWorkSheet);
                    }

                    FillCellData_MultilineWithAutoHeight(excelWorkSheet, 22, 1, cWniosek.Zal2_1b_Komentarz);

                    // Table 2 is on the second sheet. Its comment row 32 stays fixed however many
                    // status rows were written above it.
                    excelWorkSheet = WorkBook.Worksheets[1];
                    
                    {
                        int wiersz_TAB2 = 14;
                        foreach (CZal2_2Pozycja pozycja in cWniosek.Pozycje_Zal2_2) {
                            ExportPozycjaZal2TemplateTab2Excel(ref wiersz_TAB2, pozycja, ref excelWorkSheet);
                        }

                        FillCellData_MultilineWithAutoHeight(excelWorkSheet, 32, 2, cWniosek.Zal2_2_Komentarz);
                        
                        // Sheets 2, 3 and 4 repeat the same pattern for tables 3, 4 and 5: a fixed
                        // start row, one row per item, then the comment in a fixed row at column
                        // 2.
                        excelWorkSheet = WorkBook.Worksheets[2];
                        {
                            int wiersz_TAB3 = 13;
                            foreach (CZal2_3Pozycja pozycja in cWniosek.Pozycje_Zal2_3) {
                                ExportPozycjaZal2TemplateTab3Excel(ref wiersz_TAB3, pozycja, ref excelWorkSheet);
                            }

                            FillCellData_MultilineWithAutoHeight(excelWorkSheet, 16, 2, cWniosek.Zal2_3_Komentarz);

                            excelWorkSheet = WorkBook.Worksheets[3];

                            int wiersz_TAB4 = 13;
                            foreach (CZal2_4Pozycja pozycja in cWniosek.Pozycje_Zal2_4) {
                                ExportPozycjaZal2TemplateTab4Excel(ref wiersz_TAB4, pozycja, ref excelWorkSheet);
                            }

                            FillCellData_MultilineWithAutoHeight(excelWorkSheet, 18, 2, cWniosek.Zal2_4_Komentarz);

                            excelWorkSheet = WorkBook.Worksheets[4];

                            int wiersz_TAB5 = 10;
                            foreach (CZal2_5Pozycja pozycja in cWniosek.Pozycje_Zal2_5) {
                                ExportPozycjaZal2TemplateTab5Excel(ref wiersz_TAB5, pozycja, ref excelWorkSheet);
                            }

                            FillCellData_MultilineWithAutoHeight(excelWorkSheet, 15, 2, cWniosek.Zal2_5_Komentarz);

                            // Table 6 is on sheet index 6 and table 7 on index 5, which is why
                            // sheet 5 is filled only after table 6.
                            excelWorkSheet = WorkBook.Worksheets[6];

                            int wiersz_TAB6 = 17;// pozycje poczatkowe

                            // The first visible item decides which priorytet and działanie get
                            // written. If no item is visible, both stay -1, so only items whose
                            // own values are -1 could match, while the row counter still advances
                            // for every item.
                            int currPriorytet = -1, currDzialanie = -1;
                            if (cWniosek.Pozycje_Zal2_6_TylkoWidoczne.Count>0) {
                                currPriorytet = cWniosek.Pozycje_Zal2_6_TylkoWidoczne[0].Priorytet;
                                currDzialanie = cWniosek.Pozycje_Zal2_6_TylkoWidoczne[0].Dzialanie;
                            }

                            // P and D remember the priorytet and działanie of the previous item.
                            // The loop uses them to count the heading rows that the template puts
                            // between sections.
                            int P = -1;
                            int D = -1;
                            bool nowaKartaT6 = false;
                            // Every item moves the row counter, not just the exported ones,
                            // because the template already holds the rows of all sections in list
                            // order. Trace from 17: a first item (1, 1) differs in both values, so
                            // one section row and one działanie row are added and its data row is
                            // 20. A second (1, 1) item lands on 21. An item (1, 2) differs only in
                            // działanie, adds one heading row and lands on 23.
                            foreach (CZal2_6Pozycja pozycja in cWniosek.Pozycje_Zal2_6) {
                                nowaKartaT6 = false;
                                // The section row is counted only when both priorytet and
                                // działanie differ from the previous item. A change of priorytet
                                // that keeps the same działanie number adds no heading rows at
                                // all.
                                if (P != pozycja.Priorytet && D != pozycja.Dzialanie) {
                                    D = pozycja.Dzialanie;
                                    P = pozycja.Priorytet;
                                    nowaKartaT6 = true;
                                    wiersz_TAB6++;//wplyw na nastepne wiersze
                                }
                                // nowaKartaT6 forces the działanie heading row for a new section,
                                // even though D was already updated in the branch above.
                                if (D != pozycja.Dzialanie || nowaKartaT6) {
                                    D = pozycja.Dzialanie;
                                    wiersz_TAB6++;//wplyw na nastepne wiersze
                                }
                                wiersz_TAB6++;
                                // Items with Wiersz equal to -1 are not written, yet they have
                                // already advanced the counter above.
                                if (pozycja.Priorytet == currPriorytet && pozycja.Dzialanie == currDzialanie && pozycja.Wiersz != -1) {
                                    ExportPozycjaZal2TemplateTab6Excel(ref wiersz_TAB6, pozycja, ref excelWorkSheet);
                                }
                            }
                            wiersz_TAB6 = 273;//rozpoczynaja sie wskazniki uzytkownika 258 + 6 + 8 + 1 (3 na pozniej opisane rzeczy)

                            // User-added indicators are written one per row from 273. The row
                            // writer does not move wiersz itself, so the loop does. Afterwards
                            // wiersz_TAB6 is the first free row: 273 with no extra items, 275 with
                            // two.
                            foreach (var pozycja in cWniosek.Pozycje_Zal2_6_Dodatkowe) {
                                ExportPozycjaZal2TemplateTab6AddExcel(ref wiersz_TAB6, pozycja, ref excelWorkSheet);
                                wiersz_TAB6++;
                            }

                            // The footer occupies rows wiersz_TAB6 + 1 to + 8: the comment label,
                            // four footnotes, a blank row, the date label and the signature label.
                            ExportPozycjaZal2TemplateTab6Footer(wiersz_TAB6 + 1, ref excelWorkSheet);

                            // endRow is the signature row. Inside FormatujStopkeZal2Tab7, endRow −
                            // 7 is the comment row, endRow − 1 the date row, and endRow − 6 to
                            // endRow − 2 the footnote and blank rows that get no borders. With no
                            // extra items the formatted block runs from 273 to 281.
                            FormatujStopkeZal2Tab7(ref excelWorkSheet, 273, wiersz_TAB6 + 8);

                            // The table 6 comment goes into column 2 of the same row as the
                            // Komentarz label, inside the block that FormatujStopkeZal2Tab7 merges
                            // from column 2 to 9.
                            FillCellData_MultilineWithAutoHeight(excelWorkSheet, wiersz_TAB6 + 1, 2, cWniosek.Zal2_6_Komentarz);
                            excelWorkSheet = WorkBook.Worksheets[5];

                            int wiersz_TAB7 = 14;
                            // Table 7 is a single row built from the first item, so Pozycje_Zal2_7
                            // must contain at least one item. The writer does not advance
                            // wiersz_TAB7.
                            ExportPozycjaZal2TemplateTab7Excel(ref wiersz_TAB7, cWniosek.Pozycje_Zal2_7[0], ref excelWorkSheet);

                            FillCellData_MultilineWithAutoHeight(excelWorkSheet, 18, 1, cWniosek.Zal2_7_Komentarz);

                            // Cell (1, 1) of the table 7 sheet gets NIE when Zal2_Dostepne_7 is
                            // false and TAK when it is true. The untyped writer stores it as
                            // right-aligned text.
                            if (!cWniosek.Zal2_Dostepne_7) {
                                FillCellData(ref excelWorkSheet, 1, 1, "NIE");
                            }
                            else {
                                FillCellData(ref excelWorkSheet, 1, 1, "TAK");
                            }

                            // Sheet 7 holds table 8. After it is filled, cell (3, 1) gets NIE when
                            // Zal2_8_NieDotyczy is false and TAK when it is true.
                            excelWorkSheet = WorkBook.Worksheets[7];
                            EksportujZalacznik28(cWniosek, ref excelWorkSheet);
                            if (!cWniosek.Zal2_8_NieDotyczy) {
                                FillCellData(ref excelWorkSheet, 3, 1, "NIE");
                            }
                            else {
                                FillCellData(ref excelWorkSheet, 3, 1, "TAK");
                            }

                            // Sheet 6, holding table 6, becomes the active sheet, so the saved
                            // file opens on it.
                            WorkBook.WindowOptions.SelectedWorksheet = WorkBook.Worksheets[6];
                            WorkBook.Save(fileName);

                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                // A COM error is rethrown as a new COMException carrying only its message. Any
                // other exception passes through unchanged with its stack.
                throw new System.Runtime.InteropServices.COMException(comEx.Message);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Writes table 8 with the same counting idea as table 6. The row counter walks every item
        /// of Pozycje_Zal2_8 in template order, but only items matching the priorytet and działanie
        /// of the first visible item are written. Items with a non-positive priorytet or działanie
        /// neither move the counter nor get written. User indicators follow three rows after the
        /// last counted row, and the table comment goes one row below the last written standard
        /// row.
        /// </summary>
        private static void EksportujZalacznik28 (CWniosek cWniosek, ref Worksheet excelWorksheet) {
                // Counting starts at row 6. Trace: a first item (1, 1) adds one section row, two
                // działanie rows and its own row, so it lands on 10. The next (1, 1) item lands on
                // 11. An item (1, 2) adds two heading rows and lands on 14.
                int wiersz_TAB8 = 6;
                int priorytetZ8 = -1;
                int dzialanieZ8 = -1;
                if (cWniosek.Pozycje_Zal2_8_TylkoWidoczne.Count > 0) {
                    priorytetZ8 = cWniosek.Pozycje_Zal2_8_TylkoWidoczne[0].Priorytet;
                    dzialanieZ8 = cWniosek.Pozycje_Zal2_8_TylkoWidoczne[0].Dzialanie;
                }

                int zachowaneP = -1, zachowaneD = -1;
                bool nowaKarta = false;
                int counterSubPoints = 0;//licznik punktow piątych w celu wstawienia dodatkowego, jako spacji
                // A value of -1 means no standard row was written, and the comment is then not
                // placed at all.
                int ostatniWierszSpo = -1;
                foreach (CZal2_8Pozycja pozycja in cWniosek.Pozycje_Zal2_8) {
                    if (pozycja.Dzialanie > 0 && pozycja.Priorytet > 0) {
                        nowaKarta = false;
                        if (zachowaneP != pozycja.Priorytet && zachowaneD != pozycja.Dzialanie) {//nowy priorytet i nowe działanie
                            zachowaneD = pozycja.Dzialanie;
                            zachowaneP = pozycja.Priorytet;
                            nowaKarta = true;
                            wiersz_TAB8++;//wplyw na numerację wierszy
                        }
                        // Unlike in table 6, each działanie heading here takes two rows.
                        if (zachowaneD != pozycja.Dzialanie || nowaKarta) {
                            zachowaneD = pozycja.Dzialanie;
                            wiersz_TAB8 += 2;
                        }
                        wiersz_TAB8++;

                        // The writer does not move wiersz_TAB8, so ostatniWierszSpo records the
                        // row just below the latest written item.
                        if (pozycja.Priorytet == priorytetZ8 && pozycja.Dzialanie == dzialanieZ8) {
                            ExportPozycjaZal2TemplateTab8Excel(ref wiersz_TAB8, pozycja, ref excelWorksheet);
                            ostatniWierszSpo = wiersz_TAB8 + 1;//ostatni niepusty dla spo
                        }
                        // An item of priorytet 8, działanie 1 is followed by one extra template
                        // row, counted after the item itself.
                        if (pozycja.Priorytet == 8 && pozycja.Dzialanie == 1) {
                            wiersz_TAB8++;
                        }
                        // Every sixth item of priorytet 6, działanie 1 is followed by one spacer
                        // row. Once the counter reaches 6, the row counter grows by one and the
                        // counter restarts from zero.
                        if (pozycja.Priorytet == 6 && pozycja.Dzialanie == 1) {
                            counterSubPoints++;
                        }
                        if (counterSubPoints == 6) {
                            wiersz_TAB8++;
                            counterSubPoints = 0;                            
                        }
                    }
                }

                wiersz_TAB8 += 3; //3 puste wiersze dla wskaznikow uzytkownika
                // pierwszyWierszUzytkownika and the final wiersz_TAB8 − 1 bound the rows that
                // FormatujZal2Tab8 frames. With no user items that range would end above its
                // start, so formatting is skipped.
                int pierwszyWierszUzytkownika = wiersz_TAB8;
                foreach (CZal2_8Pozycja pozycja in cWniosek.Pozycje_Zal2_8_Uzytkownika) {
                    ExportPozycjaUzytkownikaZal2TemplateTab8Excel(ref wiersz_TAB8, pozycja, ref excelWorksheet);
                    wiersz_TAB8++;
                }
                if (cWniosek.Pozycje_Zal2_8_Uzytkownika.Count > 0) {
                    FormatujZal2Tab8 (ref excelWorksheet, pierwszyWierszUzytkownika, wiersz_TAB8 - 1);
                }
                // The comment is set directly as the cell value, without the alignment that
                // FillCellData would apply.
                if (ostatniWierszSpo != -1)
                    excelWorksheet.Rows[ostatniWierszSpo].Cells[2].Value = cWniosek.Zal2_8_Komentarz;
            }
        /// <summary>
        /// Writes the nine table 1a counts of one item from column 2 to column 10 as right-aligned
        /// text, then moves wiersz down one row. Only on row 9 are the parent application's three
        /// continuation totals appended in columns 11 to 13, keeping the template's alignment.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab1AExcel(ref int wiersz,
                                                                CZal2_1aPozycja pozycja,
                                                                ref Worksheet excelWorkSheet)
        {
            int kolumna = 2;

            FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.Rozpoczely_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.Rozpoczely_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.Rozpoczely_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.Zakonczyly_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.Zakonczyly_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.Zakonczyly_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.Przerwaly_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.Przerwaly_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.Przerwaly_O.ToString());


            if (wiersz == 9)
            {
                FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.PARENT.Zal2_1a_Kontynuuja_K.ToString(), false);
                FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.PARENT.Zal2_1a_Kontynuuja_M.ToString(), false);
                FillCellData(ref excelWorkSheet, wiersz, kolumna++, pozycja.PARENT.Zal2_1a_Kontynuuja_O.ToString(), false);
            }

            wiersz = wiersz + 1;
        }

        /// <summary>
        /// Writes one table 1b row as numbers and moves wiersz down one row. Fifteen counts go into
        /// columns 1 to 15. The parent application's three continuation totals go into columns 16
        /// to 18 on every row, without right-alignment. The ToString text of each count is parsed
        /// back by FillCellData&lt;double&gt;, and both steps use the current culture.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab1BExcel(ref int wiersz,
                                                                CZal2_1bPozycja pozycja,
                                                                ref Worksheet excelWorkSheet)
        {
            int kolumna = 1;

            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Rozpoczely_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Rozpoczely_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Rozpoczely_O.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Powrocily_PoZakonczeniu_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Powrocily_PoZakonczeniu_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Powrocily_PoZakonczeniu_O.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Powrocily_PoPrzerwaniu_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Powrocily_PoPrzerwaniu_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Powrocily_PoPrzerwaniu_O.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Zakonczyly_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Zakonczyly_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Zakonczyly_O.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Przerwaly_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Przerwaly_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Przerwaly_O.ToString());

            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.PARENT.Zal2_1b_Kontynuuja_K.ToString(), false);
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.PARENT.Zal2_1b_Kontynuuja_M.ToString(), false);
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.PARENT.Zal2_1b_Kontynuuja_O.ToString(), false);

            wiersz = wiersz + 1;
        }

        /// <summary>
        /// Writes one table 2 row and moves wiersz down one row. The status label goes into column
        /// 1 as text without right-alignment, followed by six numbers in columns 2 to 7: the Mr
        /// group and then the Mp group, each as K, M and O.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab2Excel(ref int wiersz,
                                                               CZal2_2Pozycja pozycja,
                                                               ref Worksheet excelWorkSheet)
        {
            int kolumna = 1;

            FillCellData< string >(ref excelWorkSheet, wiersz, kolumna++, pozycja.Status_Tekst, false);
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_O.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_O.ToString());

            wiersz = wiersz + 1;
        }

        /// <summary>
        /// Same layout as table 2, with Wiek_Tekst as the label in column 1.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab3Excel(ref int wiersz,
                                                                CZal2_3Pozycja pozycja,
                                                                ref Worksheet excelWorkSheet) {
            int kolumna = 1;

            FillCellData< string >(ref excelWorkSheet, wiersz, kolumna++, pozycja.Wiek_Tekst, false);
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_O.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_O.ToString());

            wiersz = wiersz + 1;
        }

        /// <summary>
        /// Same layout as table 2, with Wyksztalcenie_Tekst as the label in column 1.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab4Excel(ref int wiersz,
                                                                CZal2_4Pozycja pozycja,
                                                                ref Worksheet excelWorkSheet) {
            int kolumna = 1;

            FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Wyksztalcenie_Tekst, false);
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_O.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_K.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_M.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_O.ToString());

            wiersz = wiersz + 1;
        }

        /// <summary>
        /// Table 5 row: the Przedsiebiorstwo_Tekst label in column 1 and only two numbers, Mr and
        /// Mp, in columns 2 and 3.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab5Excel(ref int wiersz,
                                                                CZal2_5Pozycja pozycja,
                                                                ref Worksheet excelWorkSheet) {
            int kolumna = 1;

            FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Przedsiebiorstwo_Tekst, false);
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr.ToString());
            FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp.ToString());

            wiersz = wiersz + 1;
        }

        /// <summary>
        /// Writes one table 6 row from column 2 without moving wiersz. Each field is held as text.
        /// Text that Decimal.TryParse accepts is written as a number, anything else as text, so a
        /// value such as "n/d" still appears. Columns are WDW 2, Mr K/M/O 3–5, Mp K/M/O 6–8 and SRW
        /// 9. When TylkoO is set, columns 3, 4, 6 and 7 are skipped and keep their template
        /// content.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab6Excel(ref int wiersz,
                                                                CZal2_6Pozycja pozycja,
                                                                ref Worksheet excelWorkSheet)
        {
            int kolumna = 2;

            decimal tmp;
            if ( Decimal.TryParse( pozycja.WDW , out tmp ) ) {
                // tmp.ToString() normalises the text, for example by dropping surrounding spaces
                // that TryParse accepted, before FillCellData<double> parses it again.
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, tmp.ToString());
            } else {
                FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.WDW);
            }
            if (!pozycja.TylkoO) {
                if (decimal.TryParse(pozycja.Mr_K, out tmp)) {
                    FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, tmp.ToString());
                } else {
                    FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_K);
                }
                if (Decimal.TryParse(pozycja.Mr_M, out tmp)) {
                    FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, tmp.ToString());
                } else {
                    FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_M);
                }
            } else {
                kolumna += 2;
            }
            if (Decimal.TryParse(pozycja.Mr_O, out tmp)) {
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, tmp.ToString());
            } else {
                FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mr_O);
            }
            if (!pozycja.TylkoO) {
                if (Decimal.TryParse(pozycja.Mp_K, out tmp)) {
                    FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, tmp.ToString());
                } else {
                    FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_K);
                }
                if (Decimal.TryParse(pozycja.Mp_M, out tmp)) {
                    FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, tmp.ToString());
                } else {
                    FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_M);
                }
            } else {
                kolumna += 2;
            }
            if (Decimal.TryParse(pozycja.Mp_O, out tmp)) {
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, tmp.ToString());
            } else {
                FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mp_O);
            }
            if (Decimal.TryParse(pozycja.SRW, out tmp)) {
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, tmp.ToString());
            } else {
                FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.SRW);
            }
        }

        /// <summary>
        /// Writes the four MSP totals into columns 0 to 3 of a single row as numbers. wiersz is not
        /// moved.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab7Excel(ref int wiersz,
                                                                CZal2_7Pozycja pozycja,
                                                                ref Worksheet excelWorkSheet)
        {
            int kolumna = 0;

            FillCellData< double >(ref excelWorkSheet, wiersz, kolumna++, pozycja.Ogolem_MSP.ToString());
            FillCellData< double >(ref excelWorkSheet, wiersz, kolumna++, pozycja.Mikro.ToString());
            FillCellData< double >(ref excelWorkSheet, wiersz, kolumna++, pozycja.Male.ToString());
            FillCellData< double >(ref excelWorkSheet, wiersz, kolumna++, pozycja.Srednie.ToString());
        }

        /// <summary>
        /// A user indicator row reuses the standard table 8 writer for columns 2 to 12. It then
        /// adds its Lp as an integer in column 0 and the GrupaDocelowa text in column 1.
        /// </summary>
        private static void ExportPozycjaUzytkownikaZal2TemplateTab8Excel(ref int wiersz,
                                                                          CZal2_8Pozycja pozycja,
                                                                          ref Worksheet excelWorkSheet) {
            ExportPozycjaZal2TemplateTab8Excel(ref wiersz, pozycja, ref excelWorkSheet);
            FillCellData< int >(ref excelWorkSheet, wiersz, 0, pozycja.Lp.ToString());
            FillCellData(ref excelWorkSheet, wiersz, 1, pozycja.GrupaDocelowa);
        }

        /// <summary>
        /// Writes one table 8 row in columns 2 to 12 without moving wiersz. Columns are the target
        /// 2, Zakonczyly 3–5, Kontynuuja 6–8, Efektywnosc 9–11 and the degree of realisation 12.
        /// Percent-like values are divided by 100 before writing, so a target of "85" becomes 0.85;
        /// the same applies to Efektywnosc and to the degree of realisation. This method sets no
        /// percent format itself.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab8Excel(ref int wiersz,
																CZal2_8Pozycja pozycja,
                                                                ref Worksheet excelWorkSheet) {
            int kolumna = 2;

            decimal tmp;
            if (Decimal.TryParse(pozycja.WartoscDocelowaText, out tmp)) {
                // Decimal division keeps the value exact: "85" gives 0.85, whose text is then
                // parsed as a double.
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, (tmp / 100).ToString());
            } else {
                FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.WartoscDocelowaText);
            }

            // A null count leaves the template cell as it was but still steps past its column, so
            // later values keep their positions.
            if (pozycja.Zakonczyly_K != null)
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Zakonczyly_K.Value.ToString());
            else
                kolumna++;

            if (pozycja.Zakonczyly_M != null)
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Zakonczyly_M.Value.ToString());
            else
                kolumna++;

            if (pozycja.Zakonczyly_O != null)
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Zakonczyly_O.Value.ToString());
            else
                kolumna++;

            if (pozycja.Kontynuuja_K != null)
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Kontynuuja_K.Value.ToString());
            else
                kolumna++;

            if (pozycja.Kontynuuja_M != null)
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Kontynuuja_M.Value.ToString());
            else
                kolumna++;

            if (pozycja.Kontynuuja_O != null)
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, pozycja.Kontynuuja_O.Value.ToString());
            else
                kolumna++;

            if (pozycja.Efektywnosc_K != null)
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, (pozycja.Efektywnosc_K.Value / 100).ToString());
            else
                kolumna++;

            if (pozycja.Efektywnosc_M != null)
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, (pozycja.Efektywnosc_M.Value / 100).ToString());
            else
                kolumna++;

            if (pozycja.Efektywnosc_O != null)
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, (pozycja.Efektywnosc_O.Value / 100).ToString());
            else
                kolumna++;

            if (decimal.TryParse(pozycja.StopienRealizacjiWskaznikaText, out tmp)) {
                FillCellData<double>(ref excelWorkSheet, wiersz, kolumna++, (tmp / 100).ToString());
            } else {
                FillCellData<string>(ref excelWorkSheet, wiersz, kolumna++, pozycja.StopienRealizacjiWskaznikaText);
            }
        }

        /// <summary>
        /// A user-added table 6 row: standard values from column 2, then its Nazwa text in column 1
        /// and its Lp as an integer in column 0. The caller advances the row.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab6AddExcel(ref int wiersz,
                                                                  CZal2_6Pozycja pozycja,
                                                                  ref Worksheet excelWorkSheet) {
            ExportPozycjaZal2TemplateTab6Excel(ref wiersz, pozycja, ref excelWorkSheet);
            FillCellData(ref excelWorkSheet, wiersz, 1, pozycja.Nazwa);
            FillCellData<int>(ref excelWorkSheet, wiersz, 0, pozycja.Lp.ToString());//lp
        }
        /// <summary>
        /// Writes the footer below the table 6 user rows, starting at wiersz. The label and four
        /// footnote lines go into column 0, then the date and signature labels six and seven rows
        /// down. FormatujStopkeZal2Tab7 merges and borders these same rows, so the offsets in both
        /// methods must change together.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab6Footer(int wiersz, ref Worksheet excelWorkSheet) {
            FillCellData(ref excelWorkSheet, wiersz, 0, "Komentarz");
            FillCellData(ref excelWorkSheet, wiersz + 1, 0, "* Wskaźnik monitorowany w odniesieniu do projektów, dla których wniosek o dofinansowanie został złożony do dnia 31 grudnia 2011 r.");
            FillCellData(ref excelWorkSheet, wiersz + 2, 0, "** Wskaźnik monitorowany w odniesieniu do projektów, dla których wniosek o dofinansowanie został złożony do dnia 31 grudnia 2010 r.");
            FillCellData(ref excelWorkSheet, wiersz + 3, 0, "*** Wskaźnik monitorowany w odniesieniu do projektów, dla których wniosek o dofinansowanie został złożony do dnia 30 czerwca 2012 r.");
            FillCellData(ref excelWorkSheet, wiersz + 4, 0, "**** Wskaźnik monitorowany w odniesieniu do projektów, dla których wniosek o dofinansowanie został złożony po dniu 30 czerwca 2012 r.");
            FillCellData(ref excelWorkSheet, wiersz + 6, 0, "Data:");
            FillCellData(ref excelWorkSheet, wiersz + 7, 0, "Pieczęć i podpis osoby upoważnionej:");
        }

        /// <summary>
        /// Szuka szablonu
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string NazwaSzablonu(string fileName)
        {
            // Looks for files matching fileName in a Template folder next to the running assembly.
            // fileName may contain the * and ? wildcards that GetFiles accepts. The first match's
            // full path is returned, or an empty string when nothing matches. A missing Template
            // folder makes GetFiles throw DirectoryNotFoundException.
            string strPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            strPath = Path.GetDirectoryName(strPath);

            DirectoryInfo dirTemplate = new DirectoryInfo(Path.Combine(strPath, "Template"));

            FileInfo[] NazwaSzablonuXLS = dirTemplate.GetFiles(fileName);

            // The loop returns on its first pass, so only the first file in GetFiles order is
            // used.
            foreach (FileInfo NazwaSzablonuFile in NazwaSzablonuXLS)
            {
                return NazwaSzablonuFile.FullName;
            }

            return String.Empty;
        }

        /// <summary>
        /// Otwiera dokument w aplikacji skojarzonej z jego rozszerzeniem
        /// </summary>
        /// <param name="fileName"></param>
        public static void OtworzDokument(string fileName)
        {
            // Any failure, such as a missing file or no program for the extension, is shown as a
            // warning box instead of propagating. Callers therefore cannot tell whether the
            // document opened.
            try
            {
                Process.Start(fileName);
            }
            catch
            {
                MessageBox.Show(@"Nie udało się otworzyć dokumentu.", "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        public static void EksportZestawieniaDokumentow(string fileName, CWniosek cWniosek)
        {
            // Fills the szablonPOKL template with the document list, starting at row 1. Each
            // header row, whether a task or an indirect-cost header, is followed by a row holding
            // its NUMER_DOKUMENTU in cell index 2. A task with two documents therefore uses rows 1
            // and 2 for itself and rows 3 and 4 for the documents. An error other than a COM error
            // is rethrown as a plain Exception carrying only its message.
            try
            {
                using (MemoryStream sTemplateXLS = new MemoryStream(GWOPResources.Templates.szablonPOKL))
                {
                    Workbook WorkBook = Workbook.Load(sTemplateXLS);
                    Worksheet Arkusz = WorkBook.Worksheets[0];

                    int wiersz = 1;
                    foreach (CZestawienieDokumentowPozycja pozycja in cWniosek.ZestawienieDokumentow)
                    {
                        ExportPozycja2Excel(ref wiersz, pozycja, ref Arkusz);
                        if (pozycja.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK || pozycja.FLAGA_ZADANIE)
                        {
                            // By this point ExportPozycja2Excel has already moved wiersz past the
                            // header, so this write lands on the row below it, and wiersz++
                            // reserves that row.
                            Arkusz.Rows[wiersz].Cells[KOLUMNA_NUMER_DOKUMENTU].Value = pozycja.NUMER_DOKUMENTU;
                            wiersz++;
                        }
                    }

                    WorkBook.Save(fileName);
                }
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                throw new System.Runtime.InteropServices.COMException(comEx.Message);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static void EksportZestawieniaDokumentowInstytucje(string fileName, CWniosek cWniosek)
        {
            // Builds the document list for institutions from the ZestawienieDokumentowInstytucje
            // template. Only document rows are written, numbered by lp from 1 and starting at row
            // 6; header rows are skipped. Dates use yyyy-MM-dd with the invariant culture, so they
            // look the same under any regional setting. Each payment date takes its own row in
            // columns 4 to 6, while the document's other columns stay on its first row. A document
            // with two payment dates uses rows 6 and 7, and the next document starts at 8.
            try
            {
                using (MemoryStream sTemplateXLS = new MemoryStream(GWOPResources.Templates.ZestawienieDokumentowInstytucje))
                {
                    Workbook WorkBook = Workbook.Load(sTemplateXLS);
                    Worksheet Arkusz = WorkBook.Worksheets[0];

                    int wiersz = 6;
                    int lp = 1;
                    decimal sumaNettoTI = 0;
                    decimal sumaBruttoTI = 0;
                    decimal sumaKwalTI = 0;
                    decimal sumaVatTI = 0;
                    foreach (CZestawienieDokumentowPozycja pozycja in cWniosek.ZestawienieDokumentow)
                    {
                        if (pozycja.FLAGA_ZADANIE_DOKUMENT || pozycja.FLAGA_KOSZTY_POSREDNIE_DOKUMENT)
                        {
                            Arkusz.Rows[wiersz].Cells[0].Value = lp;
                            Arkusz.Rows[wiersz].Cells[1].Value = pozycja.NUMER_DOKUMENTU;
                            Arkusz.Rows[wiersz].Cells[2].Value = pozycja.NUMER_INNY;
                            Arkusz.Rows[wiersz].Cells[3].Value = (pozycja.DOKUMENT_DATA_WYSTAWIENIA.HasValue) ?
                                pozycja.DOKUMENT_DATA_WYSTAWIENIA.Value.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) :
                                String.Empty;
                            Arkusz.Rows[wiersz].Cells[7].Value = pozycja.NAZWA_TOWARU;
                            Arkusz.Rows[wiersz].Cells[8].Value = pozycja.KWOTA_BRUTTO;
                            Arkusz.Rows[wiersz].Cells[9].Value = pozycja.KWOTA_NETTO;
                            Arkusz.Rows[wiersz].Cells[10].Value = pozycja.KWOTA_KWAL;
                            Arkusz.Rows[wiersz].Cells[11].Value = pozycja.KWOTA_VAT;

                            // Null amounts are left out of the totals, so each total sums only the
                            // amounts that are present.
                            if (pozycja.KWOTA_NETTO.HasValue)
                                sumaNettoTI += pozycja.KWOTA_NETTO.Value;
                            if (pozycja.KWOTA_BRUTTO.HasValue)
                                sumaBruttoTI += pozycja.KWOTA_BRUTTO.Value;
                            if (pozycja.KWOTA_KWAL.HasValue)
                                sumaKwalTI += pozycja.KWOTA_KWAL.Value;
                            if (pozycja.KWOTA_VAT.HasValue)
                                sumaVatTI += pozycja.KWOTA_VAT.Value;

                            foreach (CDataPozycja data in pozycja.DataZaplaty)
                            {
                                Arkusz.Rows[wiersz].Cells[4].Value = (data.DATA.HasValue) ?
                                    data.DATA.Value.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) :
                                    String.Empty;
                                Arkusz.Rows[wiersz].Cells[5].Value = (data.DATA_OD.HasValue) ?
                                    data.DATA_OD.Value.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) :
                                    String.Empty;
                                Arkusz.Rows[wiersz].Cells[6].Value = (data.DATA_DO.HasValue) ?
                                    data.DATA_DO.Value.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) :
                                    String.Empty;
                                wiersz++;
                            }
                            lp++;
                            // Without this step, a document with no payment dates would share its
                            // row with the next document.
                            if (pozycja.DataZaplaty.Count < 1)
                                wiersz++;
                        }
                    }

                    // Totals row, directly below the last document: the label goes in column 7 and
                    // the four sums under their columns. FormatujInstytucje then merges columns 0
                    // to 7 of this row and shades columns 8 to 11.
                    Arkusz.Rows[wiersz].Cells[7].Value = "suma ogółem w PLN";
                    Arkusz.Rows[wiersz].Cells[8].Value = sumaBruttoTI;
                    Arkusz.Rows[wiersz].Cells[9].Value = sumaNettoTI;
                    Arkusz.Rows[wiersz].Cells[10].Value = sumaKwalTI;
                    Arkusz.Rows[wiersz].Cells[11].Value = sumaVatTI;

                    FormatujInstytucje(Arkusz, wiersz);

                    WorkBook.Save(fileName);
                }
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                throw new System.Runtime.InteropServices.COMException(comEx.Message);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static void FormatujWierszInstytucje (Worksheet workSheet, int wiersz, string odKolumny, string doKolumny)
        {
        }

        #region trialFormatowanie
        /// <summary>
        /// Formats the table 6 footer block in columns 0 to 9, from startRow down to endRow, the
        /// signature row. Borders go on every row except the one just above the comment row and the
        /// five rows between the comment and the date. Fill is removed, and column 1 gets
        /// top-aligned, left-aligned, wrapped text so long indicator names wrap. The comment, date
        /// and signature rows get a bold label in a merged 0–1 block and a merged 2–9 block for
        /// content; four footnote rows are merged across 0–9 and left-aligned.
        /// </summary>
        private static void FormatujStopkeZal2Tab7(ref Worksheet worksheet, int startRow, int endRow)
        {
            WorksheetRegion regionLinesOnFrame = new WorksheetRegion(worksheet, startRow, 0, endRow, 9);
            int komentarzIndex = endRow - 7, dataIndex = endRow - 1, podpisIndex = endRow;
            int noBordersIndex1 = endRow - 6, noBordersIndex2 = endRow - 5, noBordersIndex3 = endRow - 4, noBordersIndex4 = endRow - 3, noBordersIndex5 = endRow - 2;

            foreach (WorksheetCell wCell in regionLinesOnFrame) {
                if (wCell.RowIndex != komentarzIndex - 1 
                    && wCell.RowIndex != komentarzIndex + 1 
                    && wCell.RowIndex != noBordersIndex1 
                    && wCell.RowIndex != noBordersIndex2 
                    && wCell.RowIndex != noBordersIndex3 
                    && wCell.RowIndex != noBordersIndex4 
                    && wCell.RowIndex != noBordersIndex5) {
                    wCell.CellFormat.BottomBorderStyle = wCell.CellFormat.LeftBorderStyle = wCell.CellFormat.RightBorderStyle = wCell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                    wCell.CellFormat.BottomBorderColor = wCell.CellFormat.LeftBorderColor = wCell.CellFormat.RightBorderColor = wCell.CellFormat.TopBorderColor = Color.Black;
                }
                wCell.CellFormat.FillPattern = FillPatternStyle.None;
                if (wCell.ColumnIndex == 1) {
                    wCell.CellFormat.Alignment = HorizontalCellAlignment.Left;
                    wCell.CellFormat.WrapText = ExcelDefaultableBoolean.True;
                    wCell.CellFormat.VerticalAlignment = VerticalCellAlignment.Top;
                }                
            }

            worksheet.Rows[komentarzIndex].Cells[0].CellFormat.Font.Bold = ExcelDefaultableBoolean.True;
            worksheet.Rows[dataIndex].Cells[0].CellFormat.Font.Bold = ExcelDefaultableBoolean.True;
            worksheet.Rows[podpisIndex].Cells[0].CellFormat.Font.Bold = ExcelDefaultableBoolean.True;

            worksheet.MergedCellsRegions.Add(komentarzIndex, 0, komentarzIndex, 1);
            worksheet.MergedCellsRegions.Add(komentarzIndex, 2, komentarzIndex, 9);
            worksheet.MergedCellsRegions.Add(noBordersIndex1, 0, noBordersIndex1, 9);
            worksheet.Rows[noBordersIndex1].Cells[0].CellFormat.Alignment = HorizontalCellAlignment.Left;

            worksheet.MergedCellsRegions.Add(noBordersIndex2, 0, noBordersIndex2, 9);
            worksheet.Rows[noBordersIndex2].Cells[0].CellFormat.Alignment = HorizontalCellAlignment.Left;

            worksheet.MergedCellsRegions.Add(noBordersIndex3, 0, noBordersIndex3, 9);
            worksheet.Rows[noBordersIndex3].Cells[0].CellFormat.Alignment = HorizontalCellAlignment.Left;

            worksheet.MergedCellsRegions.Add(noBordersIndex4, 0, noBordersIndex4, 9);
            worksheet.Rows[noBordersIndex4].Cells[0].CellFormat.Alignment = HorizontalCellAlignment.Left;

            worksheet.MergedCellsRegions.Add(dataIndex, 0, dataIndex, 1);
            worksheet.MergedCellsRegions.Add(dataIndex, 2, dataIndex, 9);

            worksheet.MergedCellsRegions.Add(podpisIndex, 0, podpisIndex, 1);
            worksheet.MergedCellsRegions.Add(podpisIndex, 2, podpisIndex, 9);
        }

        /// <summary>
        /// Frames the table 8 user rows, startRow to endRow inclusive, in columns 0 to 12 with thin
        /// black borders. Column 0 is centred and column 1 left-aligned, both wrapped and
        /// vertically centred. The fill is first reset to none on every cell, then columns 5 and 8
        /// to 12 get a light gray 6% pattern.
        /// </summary>
        private static void FormatujZal2Tab8(ref Worksheet worksheet, int startRow, int endRow)
        {
            WorksheetRegion regionLinesOnFrame = new WorksheetRegion(worksheet, startRow, 0, endRow, 12);

            foreach (WorksheetCell wCell in regionLinesOnFrame)
            {
                wCell.CellFormat.BottomBorderStyle = wCell.CellFormat.LeftBorderStyle = wCell.CellFormat.RightBorderStyle = wCell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                wCell.CellFormat.BottomBorderColor = wCell.CellFormat.LeftBorderColor = wCell.CellFormat.RightBorderColor = wCell.CellFormat.TopBorderColor = Color.Black;
                wCell.CellFormat.FillPattern = FillPatternStyle.None;
                if (wCell.ColumnIndex == 0) {
                    wCell.CellFormat.Alignment = HorizontalCellAlignment.Center;
                    wCell.CellFormat.WrapText = ExcelDefaultableBoolean.True;
                    wCell.CellFormat.VerticalAlignment = VerticalCellAlignment.Center;
                }
                if (wCell.ColumnIndex == 1) {
                    wCell.CellFormat.Alignment = HorizontalCellAlignment.Left;
                    wCell.CellFormat.WrapText = ExcelDefaultableBoolean.True;
                    wCell.CellFormat.VerticalAlignment = VerticalCellAlignment.Center;
                }
                if (wCell.ColumnIndex == 5 || wCell.ColumnIndex == 8 || wCell.ColumnIndex == 9 || wCell.ColumnIndex == 10 || wCell.ColumnIndex == 11 || wCell.ColumnIndex == 12) {
                    wCell.CellFormat.FillPattern = FillPatternStyle.Gray6percent;
                    wCell.CellFormat.FillPatternBackgroundColor = Color.LightGray;
                }                
            }
        }
        #endregion
        
        /// <summary>
        /// Formats the list written by EksportZestawieniaDokumentowInstytucje; wiersz is its totals
        /// row. Later regions overwrite earlier settings, so the order matters. The totals are
        /// merged and shaded first, then fonts and wrapping are set for rows 3 to wiersz. Next come
        /// the number format and alignment for the amount area from row 6, and last the yellow fill
        /// and borders applied by the two helpers.
        /// </summary>
        public static void FormatujInstytucje(Worksheet workSheet, int wiersz)
        {
            // Columns 0 to 7 of the totals row become one right-aligned block holding the label.
            WorksheetMergedCellsRegion mergeCells = workSheet.MergedCellsRegions.Add(wiersz, 0, wiersz, 7);
            mergeCells.CellFormat.Alignment = HorizontalCellAlignment.Right;

            WorksheetRegion backgroundArea = new WorksheetRegion(workSheet, wiersz, 8, wiersz, 11);
            foreach (WorksheetCell wCell in backgroundArea)
            {
                wCell.CellFormat.FillPattern = FillPatternStyle.Solid;
                wCell.CellFormat.FillPatternBackgroundColor = System.Drawing.Color.FromArgb(192, 192, 192);
                wCell.CellFormat.FillPatternForegroundColor = System.Drawing.Color.FromArgb(192, 192, 192);
            }

            // Rows 3 to wiersz in columns 0 to 9 get Arial at height 200 with wrapping. Columns 3
            // to 6, which hold the dates, are centred.
            backgroundArea = new WorksheetRegion(workSheet, 3, 0, wiersz, 9);
            foreach (WorksheetCell wCell in backgroundArea)
            {
                wCell.CellFormat.Font.Name = "Arial";
                wCell.CellFormat.Font.Height = 200;
                wCell.CellFormat.WrapText = ExcelDefaultableBoolean.True;
                if (wCell.ColumnIndex == 3 || wCell.ColumnIndex == 4 || wCell.ColumnIndex == 5 || wCell.ColumnIndex == 6)
                {
                    wCell.CellFormat.Alignment = HorizontalCellAlignment.Center;
                }
                else if (wCell.ColumnIndex == 1 || wCell.ColumnIndex == 7)
                {
                    wCell.CellFormat.WrapText = ExcelDefaultableBoolean.True;
                }
            }

            // From row 6, column 7 holds the goods name and is left-aligned, except on the totals
            // row where the merged label sits. Columns 8 to 11 are right-aligned amounts with the
            // #,##0.00 format, which also reaches column 7 but does not change text.
            backgroundArea = new WorksheetRegion(workSheet, 6, 7, wiersz, 11);
            foreach (WorksheetCell wCell in backgroundArea)
            {
                if (wCell.ColumnIndex == 7 && wCell.RowIndex != wiersz)
                {
                    wCell.CellFormat.Alignment = HorizontalCellAlignment.Left;
                }
                else
                {
                    wCell.CellFormat.Alignment = HorizontalCellAlignment.Right;
                }

                wCell.CellFormat.FormatString = "#,##0.00";
            }

            // DodajWypelnienie adds 3 to the start row, so the yellow fill begins at row 6 and
            // covers only document rows.
            DodajWypelnienie(workSheet, 3, wiersz, 0, 11);
            DodajObramowanieKomorek(workSheet, 6, wiersz, 0, 11);
        }

        /// <summary>
        /// Fills document rows with light yellow: from row startRow + 3 to endRow − 1, in columns
        /// startColumn + 1 to + 4 and startColumn + 7 to + 11. Called with 3, wiersz and 0, it
        /// shades rows 6 to wiersz − 1 in columns 1–4 and 7–11. The lp column, the payment-period
        /// columns 5 and 6, and the totals row stay unfilled.
        /// </summary>
        public static void DodajWypelnienie(Worksheet worksheet, int startRow, int endRow, int startColumn, int endColumn)
        {
            WorksheetRegion backgroundArea = new WorksheetRegion(worksheet, startRow + 3, startColumn + 1, endRow - 1, startColumn + 4);
            foreach (WorksheetCell wCell in backgroundArea)
            {
                wCell.CellFormat.FillPattern = FillPatternStyle.Solid;
                wCell.CellFormat.FillPatternBackgroundColor = System.Drawing.Color.LightYellow;
                wCell.CellFormat.FillPatternForegroundColor = System.Drawing.Color.LightYellow;
            }

            backgroundArea = new WorksheetRegion(worksheet, startRow + 3, startColumn + 7, endRow - 1, startColumn + 11);
            foreach (WorksheetCell wCell in backgroundArea)
            {
                wCell.CellFormat.FillPattern = FillPatternStyle.Solid;
                wCell.CellFormat.FillPatternBackgroundColor = System.Drawing.Color.LightYellow;
                wCell.CellFormat.FillPatternForegroundColor = System.Drawing.Color.LightYellow;
            }
        }

        /// <summary>
        /// Draws borders in four passes, each overwriting the previous on shared cells. Every cell
        /// of the data block gets thin borders, the fixed header rows 3 to 5 get medium borders,
        /// and column 0 gets medium borders from row 3 down to the row above the totals. The totals
        /// amounts in columns 8 to 11 get thick borders. Any exception raised in these passes is
        /// caught and ignored.
        /// </summary>
        public static void DodajObramowanieKomorek(Worksheet workSheet, int startRow, int endRow, int startColumn, int endColumn)
        {
            try {
                WorksheetRegion dataRegion = new WorksheetRegion(workSheet, startRow, startColumn, endRow, endColumn);

                foreach (WorksheetCell wCell in dataRegion) {
                    wCell.CellFormat.BottomBorderStyle = wCell.CellFormat.LeftBorderStyle = wCell.CellFormat.RightBorderStyle = wCell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                    wCell.CellFormat.BottomBorderColor = wCell.CellFormat.LeftBorderColor = wCell.CellFormat.RightBorderColor = wCell.CellFormat.TopBorderColor = Color.Black;
                }

                dataRegion = new WorksheetRegion(workSheet, 3, startColumn, 5, endColumn);
                foreach (WorksheetCell wCell in dataRegion) {
                    wCell.CellFormat.BottomBorderStyle = wCell.CellFormat.LeftBorderStyle = wCell.CellFormat.RightBorderStyle = wCell.CellFormat.TopBorderStyle = CellBorderLineStyle.Medium;
                    wCell.CellFormat.BottomBorderColor = wCell.CellFormat.LeftBorderColor = wCell.CellFormat.RightBorderColor = wCell.CellFormat.TopBorderColor = Color.Black;
                }

                dataRegion = new WorksheetRegion(workSheet, 3, 0, endRow - 1, 0);
                foreach (WorksheetCell wCell in dataRegion) {
                    wCell.CellFormat.BottomBorderStyle = wCell.CellFormat.LeftBorderStyle = wCell.CellFormat.RightBorderStyle = wCell.CellFormat.TopBorderStyle = CellBorderLineStyle.Medium;
                    wCell.CellFormat.BottomBorderColor = wCell.CellFormat.LeftBorderColor = wCell.CellFormat.RightBorderColor = wCell.CellFormat.TopBorderColor = Color.Black;
                }
                dataRegion = new WorksheetRegion(workSheet, endRow, 8, endRow, 11);
                foreach (WorksheetCell wCell in dataRegion) {
                    wCell.CellFormat.BottomBorderStyle = wCell.CellFormat.LeftBorderStyle = wCell.CellFormat.RightBorderStyle = wCell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thick;
                    wCell.CellFormat.BottomBorderColor = wCell.CellFormat.LeftBorderColor = wCell.CellFormat.RightBorderColor = wCell.CellFormat.TopBorderColor = Color.Black;
                }
            } catch {
            }
        }

        /// <summary>
        /// Writes one document-list entry at wiersz and moves to the next row. Entries whose
        /// EksportujDoExcela returns false are skipped without using a row. Task and indirect-cost
        /// headers become a shaded row with the task text in column 0: aqua for the
        /// commissioned-tasks summary, gray otherwise. Document rows get wrapped, top-aligned text,
        /// with every field placed at its KOLUMNA_* position minus one.
        /// </summary>
        private static void ExportPozycja2Excel(ref int wiersz, CZestawienieDokumentowPozycja pozycja, ref Worksheet excelWorkSheet)
        {
            if (!pozycja.EksportujDoExcela())
                return;

            if (pozycja.FLAGA_ZADANIE || pozycja.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK)
            {
                WorksheetRow row = excelWorkSheet.Rows[wiersz];
                row.CellFormat.FillPattern = FillPatternStyle.Solid;
                if (pozycja.FLAGA_ZADANIA_ZLECONE_PODSUMOWANIE)
                {
                    row.CellFormat.FillPatternBackgroundColor = System.Drawing.Color.Aqua;
                }
                else
                {
                    row.CellFormat.FillPatternBackgroundColor = System.Drawing.Color.FromArgb(192, 192, 192);
                    row.CellFormat.FillPatternForegroundColor = System.Drawing.Color.FromArgb(192, 192, 192);
                }
                row.CellFormat.Alignment = HorizontalCellAlignment.Left;
                row.Cells[KOLUMNA_ZADANIE - 1].Value = pozycja.ZADANIE_TEKST;                
            }
            else
            {
                excelWorkSheet.Rows[wiersz].CellFormat.WrapText = ExcelDefaultableBoolean.True;
                excelWorkSheet.Rows[wiersz].CellFormat.VerticalAlignment = VerticalCellAlignment.Top;

                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_CROSS - 1].Value = pozycja.CROSS_FINANCING_2_XLS;
                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_ZADANIA_ZLECONE - 1].Value = pozycja.ZADANIA_ZLECONE_2_XLS;
                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_NUMER_DOKUMENTU - 1].Value = pozycja.NUMER_DOKUMENTU;
                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_NUMER_INNY - 1].Value = pozycja.NUMER_INNY;
                // When the issue date is absent, the cell is left empty instead of receiving the
                // formatted text property.
                if (pozycja.DOKUMENT_DATA_WYSTAWIENIA.HasValue)
                    excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_DATA_WYSTAWIENIA - 1].Value = pozycja.DOKUMENT_DATA_WYSTAWIENIA_2_XML;
                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_DATA_ZAPLATY - 1].Value = pozycja.DATA_ZAPLATY_TEKST_2_XLS;
                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_NAZWA_TOWARU - 1].Value = pozycja.NAZWA_TOWARU;
                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_BRUTTO - 1].Value = pozycja.KWOTA_BRUTTO;
                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_NETTO - 1].Value = pozycja.KWOTA_NETTO;
                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_WYD_KWAL - 1].Value = pozycja.KWOTA_KWAL;
                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_VAT - 1].Value = pozycja.KWOTA_VAT;
                excelWorkSheet.Rows[wiersz].Cells[KOLUMNA_ZRODLA - 1].Value = pozycja.ZRODLA_FINANSOWANIA;
            }
            wiersz++;
        }
        #endregion

        #region Import

        public void LoadFileAsync(object sender,DoWorkEventArgs e) {

        }

        public static bool CheckDecimal(string str) { 
            int commaIndex=str.LastIndexOf(",");
            if (commaIndex==-1 && commaIndex+3>str.Length)
                return false;
            return true;
        }

        /// <summary>
        /// Reads one worksheet row of the document list into cWniosek. A non-empty task cell makes
        /// that task current and ends the row; biezaceZadanie is passed by ref, so the choice
        /// carries over to the following calls. A row with no document number is skipped without an
        /// error. Otherwise a new document is added under the current task and filled even when
        /// some cells produce errors. The error list, not the data, then shows whether the row was
        /// valid.
        /// </summary>
        public static void ImportSingleRow(ref CWniosek cWniosek,
            WorksheetRow row,
            ref CZestawienieDokumentowPozycja biezaceZadanie,
            ref ImportErrorContainer errList, int zadanieIndex, CSlownik zrodlaFinansowaniaDict, int colMove) {
                // Text columns are read at fixed positions. Columns from the gross amount onward
                // are read colMove positions further right.
                string zadanieTmp = Convert.ToString(row.Cells[KOLUMNA_ZADANIE - 1].Value);

                if (!String.IsNullOrEmpty(zadanieTmp)) {
                    // The task is looked up by the cell text, and the entry found becomes the
                    // parent of the document rows below it.
                    biezaceZadanie = cWniosek.DajWierszZadanieZestawienieDokumentow(zadanieTmp);
                    zadanieIndex = row.Index;
                    return;
                }
                
                // A document row that comes before any task row cannot be placed, so it is
                // reported against the task column.
                if (biezaceZadanie == null) {
					errList.AddError(row.Index, KOLUMNA_ZADANIE - 1, String.Empty);
                    return;
                }

                string numerDoTmp = String.Empty;
                string numerInnyTmp = String.Empty;
                string nazwaTmp = String.Empty;
                decimal? kwotaBruttoTmp = null;
                decimal? kwotaNettoTmp = null;
                decimal? kwotaWydKwalTmp = null;
                decimal? kwotaVAT = null;
                string zrodloTmp = String.Empty;
                if (row.Cells[KOLUMNA_NUMER_DOKUMENTU - 1].Value != null) {
                    // A document number longer than 200 characters is reported but still stored.
                    if (row.Cells[KOLUMNA_NUMER_DOKUMENTU - 1].Value.ToString().Length > 200)
                        errList.AddError(row.Index, KOLUMNA_NUMER_DOKUMENTU - 1, "Zbyt długi numer dokumentu. Maksymalna liczba znaków to 200.");
                    numerDoTmp = Convert.ToString(row.Cells[KOLUMNA_NUMER_DOKUMENTU - 1].Value);
                }

                // A row without a document number is treated as not being a document and produces
                // no error.
                if (String.IsNullOrEmpty(numerDoTmp))
                    return;

                CZestawienieDokumentowPozycja pozycja = null;
                // ZaimportowanePozycje counts each row that produces a document, whatever errors
                // follow.
                errList.ZaimportowanePozycje++;
                // The kind of the current task decides which list the new document joins: regular
                // task documents or indirect costs.
                if (biezaceZadanie.FLAGA_ZADANIE)
                    pozycja = cWniosek.DodajDokumentDoZestawienia(biezaceZadanie);

                if (biezaceZadanie.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK)
                    pozycja = cWniosek.DodajDokumentDoKosztowPosrednich(biezaceZadanie);
                pozycja.NUMER_DOKUMENTU = numerDoTmp;

                if (row.Cells[KOLUMNA_NUMER_INNY - 1]
                    != null) {
                    numerInnyTmp = Convert.ToString(row.Cells[KOLUMNA_NUMER_INNY - 1].Value);
                }
                else {
                    errList.AddError(row.Index, KOLUMNA_NUMER_INNY - 1, "Brak wartości.");
                }

                if (row.Cells[KOLUMNA_NAZWA_TOWARU - 1].Value
                     != null) {
                    nazwaTmp = Convert.ToString(row.Cells[KOLUMNA_NAZWA_TOWARU - 1].Value);
                    // A name longer than 500 characters is reported but kept.
                    if (nazwaTmp.Length > 500) {
                        errList.AddError(row.Index, KOLUMNA_NAZWA_TOWARU - 1, "Zbyt długa nazwa towaru. Maksymalna liczba znaków wynosi 500.");
                    }
                }
                else {
                    errList.AddError(row.Index, KOLUMNA_NAZWA_TOWARU - 1, "Brak wartości. ");
                }


                // The gross amount must parse as a decimal and have at most two decimal places; a
                // value with three places is reported and left null. An empty cell is only a
                // warning and also leaves the amount null.
                if (row.Cells[KOLUMNA_BRUTTO + colMove - 1].Value != null) {
                    string cell = row.Cells[KOLUMNA_BRUTTO + colMove - 1].Value.ToString();
                    decimal tmp = 0;
                    if (Decimal.TryParse(cell, out tmp)) {
                        if (Utils.CzyDwaZnakiPoPrzecinku(cell))
                            kwotaBruttoTmp = Convert.ToDecimal(cell);
                        else
                            errList.AddError(row.Index, KOLUMNA_BRUTTO - 1, "Liczba w komórce posiada więcej niż 2 znaki po przecinku.");
                    }
                    else
                        errList.AddError(row.Index, KOLUMNA_BRUTTO - 1, "Nieprawidłowy format wprowadzonej wartości.");
                }
                else {
                    errList.AddWarning(row.Index, KOLUMNA_BRUTTO - 1, string.Empty);
                }

                // Net, eligible and VAT amounts are checked only by CzyDwaZnakiPoPrzecinku before
                // Convert.ToDecimal, which throws on text it cannot read.
                if (row.Cells[KOLUMNA_NETTO + colMove - 1].Value
                    != null) {
                    string cell = row.Cells[KOLUMNA_NETTO + colMove - 1].Value.ToString();
                    if (Utils.CzyDwaZnakiPoPrzecinku(cell))
                        kwotaNettoTmp = Convert.ToDecimal(cell);
                    else
                        errList.AddError(row.Index, KOLUMNA_NETTO - 1, "Liczba w komórce posiada więcej niż 2 znaki po przecinku.");
                }
                else {
                    errList.AddWarning(row.Index, KOLUMNA_NETTO - 1, "");
                }
                if (row.Cells[KOLUMNA_WYD_KWAL + colMove - 1].Value
                    != null) {
                    string cell = row.Cells[KOLUMNA_WYD_KWAL + colMove - 1].Value.ToString();
                    if (Utils.CzyDwaZnakiPoPrzecinku(cell))
                        kwotaWydKwalTmp = Convert.ToDecimal(cell);
                    else
                        errList.AddError(row.Index, KOLUMNA_WYD_KWAL - 1, "Liczba w komórce posiada więcej niż 2 znaki po przecinku.");
                }
                else {
                    errList.AddWarning(row.Index, KOLUMNA_WYD_KWAL - 1, "");
                }
                if (row.Cells[KOLUMNA_VAT + colMove - 1].Value
                    != null) {
                    string cell = row.Cells[KOLUMNA_VAT + colMove - 1].Value.ToString();
                    if (Utils.CzyDwaZnakiPoPrzecinku(cell))
                        kwotaVAT = Convert.ToDecimal(cell);
                    else
                        errList.AddError(row.Index, KOLUMNA_VAT - 1, "Liczba w komórce posiada więcej niż 2 znaki po przecinku.");
                }
                else {
                    errList.AddWarning(row.Index, KOLUMNA_VAT - 1, "");
                }

                // The funding source must be a key the dictionary knows. An unknown source is
                // reported as an error yet still stored on the document.
                if (row.Cells[KOLUMNA_ZRODLA + colMove - 1].Value != null) {
                    zrodloTmp = Convert.ToString(row.Cells[KOLUMNA_ZRODLA + colMove - 1].Value);
                    if (zrodlaFinansowaniaDict.ELEM(zrodloTmp, false) == null) {
                        errList.AddError(row.Index, KOLUMNA_ZRODLA - 1, "");
                    }
                }
                else {
                    errList.AddWarning(row.Index, KOLUMNA_ZRODLA - 1, "");
                }

                // Values are stored only here, after every check. Amounts whose check failed stay
                // null, while text fields are stored whatever their checks reported.
                pozycja.NUMER_INNY = numerInnyTmp;
                pozycja.NAZWA_TOWARU = nazwaTmp;
                pozycja.KWOTA_BRUTTO = kwotaBruttoTmp;
                pozycja.KWOTA_NETTO = kwotaNettoTmp;
                pozycja.KWOTA_VAT = kwotaVAT;
                pozycja.ZRODLA_FINANSOWANIA = zrodloTmp;
                pozycja.KWOTA_KWAL = kwotaWydKwalTmp;
        }

        /// <summary>
        /// Entry point for the background import of the document list. ImportController does the
        /// reading with the given worker, and this method returns its error container once Import
        /// has finished.
        /// </summary>
        public static ImportErrorContainer ImportZestawieniaDokumentow(string fileName,
            CWniosek cWniosek, CSlownik zrodlaFinansowaniaDict, BackgroundWorker worker) {
            var controller = new ImportController(fileName, ref cWniosek, zrodlaFinansowaniaDict);
            controller.Import(worker);
            return controller.Errors;
        }

        public static void ImportZestawieniaDokumentowStronicowanie(int StartIndex, ref int pageSize, string FileName,
            ref int RowsCount, ref string nazwaZadania, CWniosek cWniosek, CSlownik zrodlaFinansowaniaDict) {
            // Imports one page of the document list through the Jet OLE DB provider. The caller
            // passes the one-based first row, the page size and the task name left from the
            // previous page. On return, RowsCount holds the data row count and pageSize has grown
            // by every task, blank or rejected row met. nazwaZadania then holds the last task
            // seen, so the next page can continue under it.
            bool first = true;
            if (cWniosek.SprawdzCzyIsniejaPozycjeZestawieniaDokumentow()) {
                DialogResult result = MessageBox.Show("Na zestawieniu dokumentów znajdują się już pozycje. Zostaną one nadpisane. Kontynuować?", "Import z Excela", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.No) {
                    return;
                }
            }

            ImportErrorContainer errors = new ImportErrorContainer();

            OleDbConnection con = null;
            DataTable dt = null;

            // Jet 4.0 with Excel 8.0 reads .xls workbooks. The provider is 32-bit only, so the
            // running process must be 32-bit to use it.
            OleDbConnectionStringBuilder connBuilder = new OleDbConnectionStringBuilder();
            connBuilder.Provider = "Microsoft.Jet.OLEDB.4.0";
            connBuilder.DataSource = FileName;
            connBuilder["Extended Properties"] = "Excel 8.0";
            String connString = connBuilder.ConnectionString;

            // The using block closes the connection even when a conversion outside the per-cell
            // try blocks throws.
            using (con = new OleDbConnection(connString)) {
                con.Open();
                // The schema table lists the workbook's sheets, and the first entry is taken as
                // the data sheet.
                dt = con.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (dt != null) {

                    var tblName = dt.Rows[0]["TABLE_NAME"].ToString();
                    // select 0, * puts a constant column at index 0, so sheet column A lands at
                    // index 1 and lines up with KOLUMNA_ZADANIE = 1. With the provider's default
                    // header setting, the first sheet row supplies column names and is not a data
                    // row.
                    var query = String.Format("select 0, * from [{0}]", tblName);

                    var cmd = new OleDbCommand(query, con);
                    var daExcel = new OleDbDataAdapter(cmd);
                    dt = new DataTable();
                    daExcel.Fill(dt);

                    // row is the one-based row number used in error reports and stays equal to i +
                    // 1.
                    int row = StartIndex;
                    int zadanieIndex = -1;

                    CZestawienieDokumentowPozycja biezaceZadanie = null;

                    // RowsCount reports the total number of data rows, header excluded.
                    RowsCount = dt.Rows.Count;
                    // The upper bound is re-read on every pass, so each pageSize++ below lets the
                    // page take one more row. A page of 10 that meets one task row and one blank
                    // row reads 12 rows and still yields up to 10 documents.
                    for (int i = StartIndex - 1; i < pageSize + StartIndex; i++) {

                        if (i >= dt.Rows.Count)
                            break;

                        var row1 = dt.Rows[i];
                        bool noCountAdd = true;

                        string zadanieTmp = Convert.ToString(row1[KOLUMNA_ZADANIE]);
                        // While first is set, an empty task cell takes the task name carried from
                        // the previous page, and this row does not enlarge the page.
                        if (first && zadanieTmp == "") {
                            zadanieTmp = nazwaZadania;
                            first = false;
                            noCountAdd = false;
                        }
                        if (zadanieTmp != "") {
                            biezaceZadanie = cWniosek.DajWierszZadanieZestawienieDokumentow(zadanieTmp);
                            nazwaZadania = zadanieTmp;
                            zadanieIndex = row;
                            // A task row read from the sheet does not count toward the page, so
                            // pageSize grows by one.
                            if (noCountAdd) {
                                pageSize++;
                                noCountAdd = true;
                            }
                        }
                        else {

                            // A document row before any task is reported and does not count toward
                            // the page.
                            if (biezaceZadanie == null) {
                                errors.AddError(row, KOLUMNA_ZADANIE, "");
                                pageSize++;
                            }
                            else {

                                string numerDoTmp = "";
                                if (row1[KOLUMNA_NUMER_DOKUMENTU] != System.DBNull.Value)
                                    numerDoTmp = Convert.ToString(row1[KOLUMNA_NUMER_DOKUMENTU]);

                                if (numerDoTmp != "") {

                                    CZestawienieDokumentowPozycja pozycja = null;
                                    if (biezaceZadanie.FLAGA_ZADANIE)
                                        pozycja = cWniosek.DodajDokumentDoZestawienia(biezaceZadanie);

                                    if (biezaceZadanie.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK)
                                        pozycja = cWniosek.DodajDokumentDoKosztowPosrednich(biezaceZadanie);

                                    pozycja.NUMER_DOKUMENTU = numerDoTmp;

                                    /*inny Numer dokumentu*/
                                    if (row1[KOLUMNA_NUMER_INNY] != System.DBNull.Value) {
                                        string numerInnyTmp = Convert.ToString(row1[KOLUMNA_NUMER_INNY]);
                                        pozycja.NUMER_INNY = numerInnyTmp;
                                    }

                                    if (row1[KOLUMNA_NAZWA_TOWARU] != System.DBNull.Value) {
                                        string nazwaTmp = Convert.ToString(row1[KOLUMNA_NAZWA_TOWARU]);
                                        pozycja.NAZWA_TOWARU = nazwaTmp;
                                    }
                                    /*wartosc brutto PLN*/
                                    try {
                                        // Each amount is converted with Convert.ToDecimal inside
                                        // its own try. A bad cell is reported with the exception
                                        // message, and the remaining columns are still read.
                                        if (row1[KOLUMNA_BRUTTO] != System.DBNull.Value) {
                                            decimal kwotaBruttoTmp = Convert.ToDecimal(row1[KOLUMNA_BRUTTO]);
                                            pozycja.KWOTA_BRUTTO = kwotaBruttoTmp;
                                        }
                                        else {
                                            errors.AddWarning(row, KOLUMNA_BRUTTO, "");
                                        }
                                    }
                                    catch (Exception e) {
                                        errors.AddError(row, KOLUMNA_BRUTTO, e.Message);
                                    }
                                    /*wartosc netto PLN*/
                                    try {
                                        if (row1[KOLUMNA_NETTO] != System.DBNull.Value) {
                                            decimal kwotaNettoTmp = Convert.ToDecimal(row1[KOLUMNA_NETTO]);
                                            pozycja.KWOTA_NETTO = kwotaNettoTmp;
                                        }
                                        else {
                                            errors.AddWarning(row, KOLUMNA_NETTO, "");
                                        }
                                    }
                                    catch (Exception e) {
                                        errors.AddError(row, KOLUMNA_NETTO, e.Message);
                                    }
                                    /*wartosc wydatkow kwalifikowalnych*/
                                    try {
                                        if (row1[KOLUMNA_WYD_KWAL] != System.DBNull.Value) {
                                            decimal kwotaWydKwalTmp = Convert.ToDecimal(row1[KOLUMNA_WYD_KWAL]);
                                            pozycja.KWOTA_KWAL = kwotaWydKwalTmp;
                                        }
                                        else {
                                            errors.AddWarning(row, KOLUMNA_WYD_KWAL, "");
                                        }
                                    }
                                    catch (Exception e) {
                                        errors.AddError(row, KOLUMNA_WYD_KWAL, e.Message);
                                    }

                                    /*wartosc VAT*/
                                    try {
                                        if (row1[KOLUMNA_VAT] != System.DBNull.Value) {
                                            decimal kwotaVAT = Convert.ToDecimal(row1[KOLUMNA_VAT]);
                                            pozycja.KWOTA_VAT = kwotaVAT;
                                        }
                                        else {
                                            errors.AddWarning(row, KOLUMNA_VAT, "");
                                        }
                                    }
                                    catch (Exception e) {
                                        errors.AddError(row, KOLUMNA_VAT, e.Message);
                                    }

                                    if (row1[KOLUMNA_ZRODLA] != System.DBNull.Value) {
                                        string zrodloTmp = Convert.ToString(row1[KOLUMNA_ZRODLA]);
                                        // Here an unknown funding source is reported and not
                                        // stored.
                                        if (zrodlaFinansowaniaDict.ELEM(zrodloTmp, false) == null)
                                            errors.AddError(row, KOLUMNA_ZRODLA, "", true);
                                        else
                                            pozycja.ZRODLA_FINANSOWANIA = zrodloTmp;
                                    }
                                    /*data wystawienia dokumentu*/
                                    try {
                                        if (row1[KOLUMNA_DATA_WYSTAWIENIA] != System.DBNull.Value) {
                                            String dataWTmp = Convert.ToString(row1[KOLUMNA_DATA_WYSTAWIENIA]);
                                            // StringToDate errors are caught and reported against
                                            // the issue-date column.
                                            pozycja.DOKUMENT_DATA_WYSTAWIENIA = GWOPConversion.CConvert.StringToDate(dataWTmp);
                                        }
                                    }
                                    catch (Exception e) {
                                        errors.AddError(row, KOLUMNA_DATA_WYSTAWIENIA, e.Message);
                                    }
                                    /*data zaplaty*/
                                    try {
                                        if (row1[KOLUMNA_DATA_ZAPLATY] != System.DBNull.Value) {
                                            string dataZTmp = Convert.ToString(row1[KOLUMNA_DATA_ZAPLATY]);
                                            // The payment date is kept as raw text through
                                            // DATA_ZAPLATY_TEKST_2_XLS, without date conversion.
                                            pozycja.DATA_ZAPLATY_TEKST_2_XLS = dataZTmp;
                                        }
                                    }
                                    catch (Exception e) {
                                        errors.AddError(row, KOLUMNA_DATA_ZAPLATY, e.Message);
                                    }



                                    // Cross-financing must be exactly N or T. An empty cell reads
                                    // as DBNull, whose text is empty, so it is reported as invalid
                                    // too.
                                    if (row1[KOLUMNA_CROSS].ToString() != "N" && row1[KOLUMNA_CROSS].ToString() != "T") {
                                        errors.AddError(row, KOLUMNA_CROSS, "Nieprawidłowa wartość");
                                    }
                                    else if (row1[KOLUMNA_CROSS] != System.DBNull.Value) {
                                        string CC = Convert.ToString(row1[KOLUMNA_CROSS]);
                                        pozycja.CROSS_FINANCING_2_XLS = CC;
                                    }
                                }
                                else {
                                    // A row without a document number does not count toward the
                                    // page. isEmpty is set when any cell holds something other
                                    // than empty text or "0". The "0" is ignored because the
                                    // constant column added by the query always holds 0. Such a
                                    // row is reported as missing its number.
                                    pageSize++;
                                    bool isEmpty = false;
                                    foreach (var item in row1.ItemArray) {
                                        if (item.ToString()!="" && item.ToString()!="0") {
                                            isEmpty = true;
                                            break;
                                        }
                                    }
                                    if (zadanieIndex!=row) {
                                        if (isEmpty) {
                                            errors.AddError(row, KOLUMNA_NUMER_DOKUMENTU, "Brak wartości");
                                        }
                                    }
                                }
                            }
                        }
                        row++;
                    }
                }
            }
        }

        /// <summary>
        /// Imports tables 1 to 5 of attachment 2. CreateAttachement2Copy runs before reading, and
        /// true is passed to the controller's ImportTable1To5.
        /// </summary>
        public static ImportErrorContainer ImportTable1To5(string fileName, CWniosek cWniosek, BackgroundWorker worker) {
            var controller = new ImportController(fileName, ref cWniosek);
            cWniosek.CreateAttachement2Copy();
            controller.ImportTable1To5(worker, true);
            return controller.Errors;
        }

        /// <summary>
        /// Imports the whole of attachment 2 through the controller and returns the errors it
        /// collected.
        /// </summary>
        public static ImportErrorContainer ImportAttachement2(string fileName, CWniosek cWniosek, BackgroundWorker worker) {
            var controller = new ImportController(fileName, ref cWniosek);
            controller.ImportAttachment2(worker);
            return controller.Errors;
        }

        #region New Helpers For Import Attachemnet 2 funcitons
        /// <summary>
        /// Sets the displayed text of a Value6. If the Text setter throws, the failure becomes an
        /// import error for the given TAB, with the column as text and a message that the value
        /// must be at least 0. The row is stored as passed; the Set* callers pass the zero-based
        /// row plus one.
        /// </summary>
        public static void AssignDecimalText(CWniosek.Value6 value, int row, int column, string textToAssign, int tabNumber, ImportErrorContainer errorContainer) {
            try {
                value.Text = textToAssign;

            } catch (Exception) {
                errorContainer.errorList.Add(new ImportError(row, 0, "Niepoprawna wartość w TAB" + tabNumber + ".",
                    "Wartość musi być większa bądź równa 0.", column.ToString()));
            }
        }

        /// <summary>
        /// Same as AssignDecimalText, but the error message says the value type is not determined.
        /// </summary>
        public static void AssignText(CWniosek.Value6 value, int row, int column, string txt, int tabNumber, ImportErrorContainer errorContainer) {
            try {
                value.Text = txt;

            } catch (Exception) {
                errorContainer.errorList.Add(new ImportError(row, 0, "Niepoprawna wartość w TAB" + tabNumber + ".",
                    "Nie określony typ wartości.", column.ToString()));
            }
        }

        /// <summary>
        /// Stores a parsed number in a Value6 and reads its type from the sheet. When the number
        /// format of cell colIndex − 1 contains %, the value is a percent and its text is val × 100
        /// plus a percent sign. So 0.25 gives Number 0.25 and, under a culture with a decimal
        /// point, the text "25.00%", because decimal multiplication keeps the scale. colIndex is
        /// expected one past the cell read, as ParseTabDecimalValue leaves it. Number is set before
        /// Text, so it is kept even if the text assignment fails.
        /// </summary>
        public static void SetTabDecimalValue(int wiersz, WorksheetRow row, int colIndex, GWOPObj.CWniosek.Value6 pozycja, decimal val, int tabNumber, ImportErrorContainer errors) {
            if (row.Cells[colIndex - 1].CellFormat.FormatString.Contains("%")) {
                pozycja.Type = CWniosek.Type6.Percent;
                pozycja.Number = val;
                AssignDecimalText(pozycja, wiersz + 1, colIndex, (val * 100) + "%", tabNumber, errors);
            } else {
                pozycja.Type = CWniosek.Type6.Numeric;
                pozycja.Number = val;
                AssignDecimalText(pozycja, wiersz + 1, colIndex, val.ToString(), tabNumber, errors);
            }
        }

        /// <summary>
        /// A text value involves no type decision; only the text is assigned.
        /// </summary>
        public static void SetTabTextValue(int wiersz, WorksheetRow row, int colIndex, GWOPObj.CWniosek.Value6 pozycja, string txt, int tabNumber, ImportErrorContainer errors) {
            AssignText(pozycja, wiersz + 1, colIndex, txt, tabNumber, errors);
        }

        /// <summary>
        /// Reads the cell at colIndex as an unsigned integer and advances colIndex before parsing.
        /// On failure the error therefore names the original index plus one, the one-based column
        /// of the bad cell. An empty cell gives null without an error, while text such as "-3" or
        /// "2.5" fails.
        /// </summary>
        public static uint? SetTabIntValue(WorksheetRow row, ref int colIndex, int rowNumber, int tabNumber, ImportErrorContainer errors) {
            try {
                return Parse<uint?>(Convert.ToString(row.Cells[colIndex++].Value));
            } catch (Exception) {
                errors.errorList.Add(new ImportError(rowNumber, 0, "Niepoprawna wartość w TAB" + tabNumber + ".",
                    "Wartość musi być liczbą całkowitą.", colIndex.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Decimal counterpart of SetTabIntValue. Parse&lt;decimal&gt; returns 0 for empty text, so
        /// an empty cell yields 0 rather than null.
        /// </summary>
        public static decimal? ParseTabDecimalValue(WorksheetRow row, ref int colIndex, int rowNumber, int tabNumber, ImportErrorContainer errors) {
            try {
                return Parse<decimal>(Convert.ToString(row.Cells[colIndex++].Value));
            } catch (Exception) {
                errors.errorList.Add(new ImportError(rowNumber, 0, "Niepoprawna wartość w TAB" + tabNumber + ".",
                    "Wartość musi być liczbą dziesiętną.", colIndex.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Array variant for rows read as separate text fields. Double quotes are removed before
        /// parsing, so a quoted field "12" reads as 12.
        /// </summary>
        public static uint? SetTabIntValue(string[] values, ref int colIndex, int rowNumber, int tabNumber, ImportErrorContainer errorContainer){            
            try {
                return Parse<uint?>((values[colIndex] != null) ? values[colIndex++].Replace("\"", "") : "");
            } catch (Exception) {
                errorContainer.errorList.Add(new ImportError(rowNumber, 0, "Niepoprawna wartość w TAB" + tabNumber + ".",
                    "Wartość musi być liczbą całkowitą.", colIndex.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Decimal array variant. colIndex is passed by value, so the caller advances it, and a
        /// null or empty field gives 0.
        /// </summary>
        public static decimal? ParseTabDecimalValue(string[] values, int colIndex, int rowNumber, int tabNumber, ImportErrorContainer errorContainer){
            try {
                return Parse<decimal>((values[colIndex] != null) ? values[colIndex++].Replace("\"", "") : "");
            } catch (Exception) {
                errorContainer.errorList.Add(new ImportError(rowNumber, 0, "Niepoprawna wartość w TAB" + tabNumber + ".",
                    "Wartość musi być liczbą dziesiętną.", colIndex.ToString()));
                return null;
            }
        }
        /// <summary>
        /// Array variant of SetTabDecimalValue. The percent decision looks for % in the raw field
        /// text at colIndex − 1 instead of in a cell format.
        /// </summary>
        public static void SetTabDecimalValue(int rowNumber, string[] values, int colIndex, GWOPObj.CWniosek.Value6 pozycja, decimal val , int tabNumber, ImportErrorContainer errorContainer){
            if (values[colIndex-1].Contains("%")){
                pozycja.Type=CWniosek.Type6.Percent;
                pozycja.Number=val;
                AssignDecimalText(pozycja, rowNumber+1, colIndex, (val*100)+"%", tabNumber, errorContainer);
            } else {
                pozycja.Type = CWniosek.Type6.Numeric;
                pozycja.Number = val;
                AssignDecimalText(pozycja, rowNumber + 1, colIndex, val.ToString(), tabNumber, errorContainer);
            }
        }
        public static void SetTabTextValue(int rowNumber, string[] values, int colIndex, GWOPObj.CWniosek.Value6 pozycja, string txt, int tabNumber, ImportErrorContainer errorContainer){
            AssignText(pozycja, rowNumber+1, colIndex, txt, tabNumber, errorContainer);
        }
        #endregion

        #region Helpers For Import Attachemnet 2 funcitons Monolith
        /// <summary>
        /// Prepares a scratch application for an attachment-2 import. It sets the project's
        /// działanie and priorytet first, then initialises attachment 2, then sets the visibility
        /// of table 6 rows and table 8 rows, in that order.
        /// </summary>
        public static void PrepareTempWniosek(CWniosek tmpWniosek, string dzialanie, string priorytet) {
            tmpWniosek.PROJEKT_DZIALANIE = dzialanie;
            tmpWniosek.PROJEKT_PRIORYTET = priorytet;
            tmpWniosek.InicjujZalacznik2();
            tmpWniosek.Zalacznik2_6_UstawWidocznoscWierszy(dzialanie);
            tmpWniosek.Zalacznik2_8_UstawWidoczneWiersze();
        }

        /// <summary>
        /// Moves imported data from the scratch application into the working one. Tables 1 to 5 and
        /// their comments are always copied. Tables 6 to 8, with their visible-row lists, extra and
        /// user rows, the two flags and their comments, are copied only when tab1To5 is false. The
        /// lists receive the same item objects, not copies.
        /// </summary>
        public static void CopyImportedValuesToWorkingCopy(CWniosek tmpWniosek, CWniosek workingCopy, bool tab1To5) {
            ListCopier<CZal2_1bPozycja>(workingCopy.Pozycje_Zal2_1b, tmpWniosek.Pozycje_Zal2_1b);
            ListCopier<CZal2_2Pozycja>(workingCopy.Pozycje_Zal2_2, tmpWniosek.Pozycje_Zal2_2);
            ListCopier<CZal2_3Pozycja>(workingCopy.Pozycje_Zal2_3, tmpWniosek.Pozycje_Zal2_3);
            ListCopier<CZal2_4Pozycja>(workingCopy.Pozycje_Zal2_4, tmpWniosek.Pozycje_Zal2_4);
            ListCopier<CZal2_5Pozycja>(workingCopy.Pozycje_Zal2_5, tmpWniosek.Pozycje_Zal2_5);

            workingCopy.Zal2_1b_Komentarz = tmpWniosek.Zal2_1b_Komentarz;
            workingCopy.Zal2_2_Komentarz = tmpWniosek.Zal2_2_Komentarz;
            workingCopy.Zal2_3_Komentarz = tmpWniosek.Zal2_3_Komentarz;
            workingCopy.Zal2_4_Komentarz = tmpWniosek.Zal2_4_Komentarz;
            workingCopy.Zal2_5_Komentarz = tmpWniosek.Zal2_5_Komentarz;
            if (!tab1To5) {
                ListCopier<CZal2_6Pozycja>(workingCopy.Pozycje_Zal2_6, tmpWniosek.Pozycje_Zal2_6);
                ListCopier<CZal2_6Pozycja>(workingCopy.Pozycje_Zal2_6_TylkoWidoczne, tmpWniosek.Pozycje_Zal2_6_TylkoWidoczne);
                // The extra and user rows are replaced with Clear and AddRange, which has the same
                // effect as ListCopier.
                workingCopy.Pozycje_Zal2_6_Dodatkowe.Clear();
                workingCopy.Pozycje_Zal2_6_Dodatkowe.AddRange(tmpWniosek.Pozycje_Zal2_6_Dodatkowe);
                ListCopier<CZal2_7Pozycja>(workingCopy.Pozycje_Zal2_7, tmpWniosek.Pozycje_Zal2_7);
                ListCopier<CZal2_8Pozycja>(workingCopy.Pozycje_Zal2_8, tmpWniosek.Pozycje_Zal2_8);
                ListCopier<CZal2_8Pozycja>(workingCopy.Pozycje_Zal2_8_TylkoWidoczne, tmpWniosek.Pozycje_Zal2_8_TylkoWidoczne);
                workingCopy.Pozycje_Zal2_8_Uzytkownika.Clear();
                workingCopy.Pozycje_Zal2_8_Uzytkownika.AddRange(tmpWniosek.Pozycje_Zal2_8_Uzytkownika);
                workingCopy.Zal2_Dostepne_7 = tmpWniosek.Zal2_Dostepne_7;
                workingCopy.Zal2_8_NieDotyczy = tmpWniosek.Zal2_8_NieDotyczy;
                workingCopy.Zal2_6_Komentarz = tmpWniosek.Zal2_6_Komentarz;
                workingCopy.Zal2_7_Komentarz = tmpWniosek.Zal2_7_Komentarz;
                workingCopy.Zal2_8_Komentarz = tmpWniosek.Zal2_8_Komentarz;
            }
        }
        #endregion

        /// <summary>
        /// Replaces the whole content of dest with the items of src, in order. dest is cleared
        /// first, so passing the same collection for both leaves it empty.
        /// </summary>
        public static void ListCopier<T>(ICollection<T> dest, IEnumerable<T> src) {
            dest.Clear();
            foreach (var item in src) {
                dest.Add(item);
            }
        }
        #endregion
    }
}
