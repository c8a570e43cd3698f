/*
 * Tests the import of a document list from a spreadsheet into a CWniosek, and its export back out.
 * Each test builds a sheet from the Tytuly header and Wiersze rows through Pliki.Arkusz, or from a
 * filled CWniosek. It then runs a Helper import or export and checks either the
 * ImportErrorContainer or the rows placed under the task and indirect-cost headers. The export
 * tests reopen the file, either with the importer for a round trip or with NPOI to read cells and
 * styles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GWOPObj;
using Infragistics.Documents.Excel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using OMDictionaries;
using Xunit;

namespace GWOP2Excel.Tests
{
    public class ZestawienieDokumentowTests
    {
        /// <summary>
        /// Header row of 13 columns; the tests address cells by position in this order, e.g. 0 task
        /// name, 3 issue date, 4 payment dates, 6 cross-financing, 8 to 11 amounts, 12 source.
        /// </summary>
        static readonly object[] Tytuly = { "Zadanie", "Numer dokumentu", "Numer księgowy lub ewidencyjny", "Data wystawienia", "Data zapłaty",
            "Nazwa towaru/usługi", "Cross-financing", "Zadania zlecone", "Kwota brutto dokumentu", "Kwota netto dokumentu",
            "Kwota wydatków kwalifikowanych", "w tym VAT", "Źródła finansowania" };

        /// <summary>
        /// Builds a new array on each call, so a test can overwrite one cell without affecting the
        /// others. Row 0 is the header, rows 1 and 4 name a header already in Wniosek, and rows 2,
        /// 3 and 5 are documents. Row 3 uses dashes in its issue date, and row 2 joins two payment
        /// dates with a semicolon.
        /// </summary>
        static object[][] Wiersze()
        {
            return new object[][]
            {
                Tytuly,
                new object[] { "Zadanie 1" },
                new object[] { null, "FV/1/2012", "KS/1", "2012.03.15", "2012.03.20;2012.04.20", "Szkolenie", "N", "T", 1230.45, 1000.37, 1000.37, 230.08, "EFS" },
                new object[] { null, "FV/2/2012", "KS/2", "2012-04-01", "2012.04.05", "Catering", "T", "N", 500, 406.5, 406.5, 93.5, "BP" },
                new object[] { "Koszty pośrednie" },
                new object[] { null, "FV/3/2012", "KS/3", "2012.05.10", "2012.05.12", "Czynsz", "N", "N", 300, 300, 300, 0, "EFS" },
            };
        }

        /// <summary>
        /// Three headers and no documents: two task headers and one indirect-cost header. The sheet
        /// refers only to "Zadanie 1" and "Koszty pośrednie", so "Zadanie 2" stays empty after
        /// import.
        /// </summary>
        internal static CWniosek Wniosek()
        {
            CWniosek wniosek = new CWniosek();
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_ZADANIE = true, ZADANIE_TEKST = "Zadanie 1" });
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_ZADANIE = true, ZADANIE_TEKST = "Zadanie 2" });
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_KOSZTY_POSREDNIE_NAGLOWEK = true, ZADANIE_TEKST = "Koszty pośrednie" });
            return wniosek;
        }

        /// <summary>
        /// Funding-source dictionary with only EFS and BP; the theory's "XYZ" is not in it.
        /// </summary>
        internal static CSlownik Zrodla()
        {
            CSlownik slownik = new CSlownik();
            slownik.Add("EFS", "Europejski Fundusz Społeczny");
            slownik.Add("BP", "Budżet państwa");
            return slownik;
        }

        /// <summary>
        /// Keeps only document rows, dropping the task and indirect-cost headers.
        /// </summary>
        static List<CZestawienieDokumentowPozycja> Dokumenty(CWniosek wniosek)
        {
            return wniosek.ZestawienieDokumentow.Where(p => p.FLAGA_ZADANIE_DOKUMENT || p.FLAGA_KOSZTY_POSREDNIE_DOKUMENT).ToList();
        }

        [Fact]
        public void ImportPutsEachDocumentUnderItsHeaderWithEveryField()
        {
            CWniosek wniosek = Wniosek();

            ImportErrorContainer wynik = Helper.ImportZestawieniaDokumentow(Pliki.Arkusz(Wiersze()), wniosek, Zrodla(), Pliki.Worker());

            Assert.False(wynik.UnexpectedError, wynik.ErrorMessage);
            Assert.Empty(wynik.errorList);
            Assert.Equal(3, wynik.ZaimportowanePozycje);
            List<CZestawienieDokumentowPozycja> lista = wniosek.ZestawienieDokumentow;
            // After import the list holds six entries: each imported document sits directly after
            // its header, in sheet order, and documents carry no ZADANIE_TEKST.
            Assert.Equal(new[] { "Zadanie 1", null, null, "Zadanie 2", "Koszty pośrednie", null }, lista.Select(p => p.ZADANIE_TEKST));
            CZestawienieDokumentowPozycja dokument = lista[1];
            Assert.True(dokument.FLAGA_ZADANIE_DOKUMENT);
            Assert.Equal("FV/1/2012", dokument.NUMER_DOKUMENTU);
            Assert.Equal("KS/1", dokument.NUMER_INNY);
            Assert.Equal("Szkolenie", dokument.NAZWA_TOWARU);
            Assert.Equal(new decimal?[] { 1230.45m, 1000.37m, 1000.37m, 230.08m },
                new[] { dokument.KWOTA_BRUTTO, dokument.KWOTA_NETTO, dokument.KWOTA_KWAL, dokument.KWOTA_VAT });
            Assert.Equal(new DateTime(2012, 3, 15), dokument.DOKUMENT_DATA_WYSTAWIENIA);
            // The semicolon-joined cell becomes two DataZaplaty entries, in the order written.
            Assert.Equal(new DateTime?[] { new DateTime(2012, 3, 20), new DateTime(2012, 4, 20) }, dokument.DataZaplaty.Select(d => d.DATA));
            Assert.Equal("N", dokument.CROSS_FINANCING_2_XLS);
            Assert.Equal("T", dokument.ZADANIA_ZLECONE_2_XLS);
            Assert.Equal("EFS", dokument.ZRODLA_FINANSOWANIA);
            Assert.Equal("FV/2/2012", lista[2].NUMER_DOKUMENTU);
            // The dash-separated date is read the same as the dotted form.
            Assert.Equal(new DateTime(2012, 4, 1), lista[2].DOKUMENT_DATA_WYSTAWIENIA);
            Assert.True(lista[5].FLAGA_KOSZTY_POSREDNIE_DOKUMENT);
            Assert.Equal("FV/3/2012", lista[5].NUMER_DOKUMENTU);
        }

        /// <summary>
        /// Each case corrupts one cell: wiersz indexes the Wiersze array and kolumna indexes
        /// Tytuly. The cases are an unknown task name, a gross amount with three decimals, a source
        /// missing from Zrodla, a flag other than T/N, a slash date, and a payment list with one
        /// unreadable part.
        /// </summary>
        [Theory]
        [InlineData(4, 0, "Zadanie 9", Zalacznik1Kolumna.NazwaZadania)]
        [InlineData(2, 8, 1230.456, Zalacznik1Kolumna.KwotaBrutto)]
        [InlineData(2, 12, "XYZ", Zalacznik1Kolumna.ZrodlaFinansowania)]
        [InlineData(2, 6, "X", Zalacznik1Kolumna.CrossFinancing)]
        [InlineData(2, 3, "15/03/2012", Zalacznik1Kolumna.DataWystawienia)]
        [InlineData(3, 4, "2012.04.05;jutro", Zalacznik1Kolumna.DataZaplaty)]
        public void ImportReportsAWrongCellOnItsColumnAndTakesTheDocumentsOut(int wiersz, int kolumna, object wartosc, Zalacznik1Kolumna blad)
        {
            object[][] wiersze = Wiersze();
            wiersze[wiersz][kolumna] = wartosc;
            CWniosek wniosek = Wniosek();

            ImportErrorContainer wynik = Helper.ImportZestawieniaDokumentow(Pliki.Arkusz(wiersze), wniosek, Zrodla(), Pliki.Worker());

            ImportError error = Assert.Single(wynik.errorList);
            Assert.Equal(blad, error.Column);
            // The advice text is whatever the container returns for that column's enum value.
            Assert.Equal(wynik.getError((int)blad), error.Advice);
            // One bad cell leaves no document added at all, not only the faulty one; the three
            // headers stay, as the next line checks.
            Assert.Empty(Dokumenty(wniosek));
            Assert.Equal(3, wniosek.ZestawienieDokumentow.Count);
        }

        [Fact]
        public void ColumnsCountedFromOneAndTheCrossFinancingColumnAreNamed()
        {
            ImportErrorContainer bledy = new ImportErrorContainer();

            // The error is given a column counted from one, so KwotaBrutto + 1 must map back to
            // KwotaBrutto. The warning is given the CrossFinancing enum value as it stands.
            bledy.AddError(2, (int)Zalacznik1Kolumna.KwotaBrutto + 1, "Nieprawidłowa wartość", true);
            bledy.AddWarning(2, (int)Zalacznik1Kolumna.CrossFinancing, string.Empty);

            // ColumnName matches the header text in Tytuly.
            Assert.Equal(new object[] { Zalacznik1Kolumna.KwotaBrutto, "Kwota brutto dokumentu", bledy.getError((int)Zalacznik1Kolumna.KwotaBrutto) },
                new object[] { bledy.errorList[0].Column, bledy.errorList[0].ColumnName, bledy.errorList[0].Advice });
            Assert.Equal("Cross-financing", Assert.Single(bledy.warningList).ColumnName);
        }

        [Fact]
        public void ImportWarnsOfAnEmptyAmountAndKeepsTheDocument()
        {
            object[][] wiersze = Wiersze();
            // Cell 9 of row 2 is the net amount of the first document, which lands at index 1 of
            // ZestawienieDokumentow.
            wiersze[2][9] = null;
            CWniosek wniosek = Wniosek();

            ImportErrorContainer wynik = Helper.ImportZestawieniaDokumentow(Pliki.Arkusz(wiersze), wniosek, Zrodla(), Pliki.Worker());

            Assert.Empty(wynik.errorList);
            // An empty amount raises a warning rather than an error, and the document is still
            // imported with a null net amount.
            Assert.Equal(Zalacznik1Kolumna.KwotaNetto, Assert.Single(wynik.warningList).Column);
            Assert.Null(wniosek.ZestawienieDokumentow[1].KWOTA_NETTO);
            Assert.Equal(3, Dokumenty(wniosek).Count);
        }

        [Fact]
        public void ImportOfTheOlderLayoutReadsAmountsAndSourceOneColumnToTheLeft()
        {
            // Drops the "Zadania zlecone" title, leaving 12 columns, so the gross amount sits at
            // index 7 and the source at 11. The assertions check that the values are still read
            // into the right fields.
            object[] tytuly = Tytuly.Where(t => (string)t != "Zadania zlecone").ToArray();
            string plik = Pliki.Arkusz(tytuly, new object[] { "Zadanie 1" },
                new object[] { null, "FV/1/2012", "KS/1", "2012.03.15", "2012.03.20", "Szkolenie", "N", 1230.45, 1000.37, 1000.37, 230.08, "BP" });
            CWniosek wniosek = Wniosek();

            ImportErrorContainer wynik = Helper.ImportZestawieniaDokumentow(plik, wniosek, Zrodla(), Pliki.Worker());

            Assert.Empty(wynik.errorList);
            CZestawienieDokumentowPozycja dokument = Assert.Single(Dokumenty(wniosek));
            Assert.Equal(new decimal?[] { 1230.45m, 1000.37m, 1000.37m, 230.08m },
                new[] { dokument.KWOTA_BRUTTO, dokument.KWOTA_NETTO, dokument.KWOTA_KWAL, dokument.KWOTA_VAT });
            Assert.Equal("BP", dokument.ZRODLA_FINANSOWANIA);
        }

        [Fact]
        public void ImportSingleRowAddsTheDocumentUnderTheCurrentTask()
        {
            // Loads the sheet with Infragistics and feeds rows to ImportSingleRow one at a time.
            Worksheet arkusz = Workbook.Load(Pliki.Arkusz(Wiersze())).Worksheets[0];
            CWniosek wniosek = Wniosek();
            CZestawienieDokumentowPozycja zadanie = null;
            ImportErrorContainer bledy = new ImportErrorContainer();

            // The header row goes in first; the ref zadanie carries it to the next call, so row 2
            // is placed under "Zadanie 1".
            Helper.ImportSingleRow(ref wniosek, arkusz.Rows[1], ref zadanie, ref bledy, -1, Zrodla(), 0);
            Helper.ImportSingleRow(ref wniosek, arkusz.Rows[2], ref zadanie, ref bledy, -1, Zrodla(), 0);

            Assert.Empty(bledy.errorList);
            // Only the document row is counted, not the header row.
            Assert.Equal(1, bledy.ZaimportowanePozycje);
            CZestawienieDokumentowPozycja dokument = wniosek.ZestawienieDokumentow[1];
            Assert.True(dokument.FLAGA_ZADANIE_DOKUMENT);
            Assert.Equal(new object[] { "FV/1/2012", "KS/1", "Szkolenie", "EFS", 1230.45m, 230.08m },
                new object[] { dokument.NUMER_DOKUMENTU, dokument.NUMER_INNY, dokument.NAZWA_TOWARU, dokument.ZRODLA_FINANSOWANIA, dokument.KWOTA_BRUTTO, dokument.KWOTA_VAT });
        }

        /// <summary>
        /// Builds the same content as the sheet fixture through the object model. Payment dates are
        /// given as text, which makes it a source for both round-trip and institution export.
        /// </summary>
        internal static CWniosek WniosekZDokumentami()
        {
            CWniosek wniosek = Wniosek();
            CZestawienieDokumentowPozycja dokument = wniosek.DodajDokumentDoZestawienia(wniosek.ZestawienieDokumentow[0]);
            dokument.NUMER_DOKUMENTU = "FV/1/2012";
            dokument.NUMER_INNY = "KS/1";
            dokument.NAZWA_TOWARU = "Szkolenie";
            dokument.DOKUMENT_DATA_WYSTAWIENIA = new DateTime(2012, 3, 15);
            dokument.DATA_ZAPLATY_TEKST_2_XLS = "2012-03-20;2012-04-20";
            dokument.KWOTA_BRUTTO = 1230.45m; dokument.KWOTA_NETTO = 1000.37m; dokument.KWOTA_KWAL = 1000.37m; dokument.KWOTA_VAT = 230.08m;
            dokument.ZADANIA_ZLECONE_2_XLS = "T";
            dokument.ZRODLA_FINANSOWANIA = "EFS";
            // Index 3 is the indirect-cost header, because the first document was inserted at 1
            // and moved the headers down: [Zadanie 1, document, Zadanie 2, Koszty pośrednie].
            dokument = wniosek.DodajDokumentDoKosztowPosrednich(wniosek.ZestawienieDokumentow[3]);
            dokument.NUMER_DOKUMENTU = "FV/3/2012";
            dokument.NUMER_INNY = "KS/3";
            dokument.NAZWA_TOWARU = "Czynsz";
            dokument.DOKUMENT_DATA_WYSTAWIENIA = new DateTime(2012, 5, 10);
            dokument.DATA_ZAPLATY_TEKST_2_XLS = "2012-05-12";
            // KWOTA_KWAL of 250.5 differs from net, so the sum row can be checked per column.
            dokument.KWOTA_BRUTTO = 300m; dokument.KWOTA_NETTO = 300m; dokument.KWOTA_KWAL = 250.5m; dokument.KWOTA_VAT = 0m;
            dokument.CROSS_FINANCING_2_XLS = "T";
            dokument.ZRODLA_FINANSOWANIA = "BP";
            return wniosek;
        }

        [Fact]
        public void ExportedListImportsBackTheSame()
        {
            CWniosek wniosek = WniosekZDokumentami();
            string plik = Pliki.Nowy();
            Helper.EksportZestawieniaDokumentow(plik, wniosek);
            CWniosek nowy = Wniosek();

            ImportErrorContainer wynik = Helper.ImportZestawieniaDokumentow(plik, nowy, Zrodla(), Pliki.Worker());

            Assert.Empty(wynik.errorList);
            // Joins every field, headers included, into one string per row, so the comparison
            // catches changes in order, flags and each value.
            Func<CZestawienieDokumentowPozycja, string> opis = p => string.Join("|", p.FLAGA_ZADANIE_DOKUMENT, p.FLAGA_KOSZTY_POSREDNIE_DOKUMENT, p.ZADANIE_TEKST,
                p.NUMER_DOKUMENTU, p.NUMER_INNY, p.NAZWA_TOWARU, p.DOKUMENT_DATA_WYSTAWIENIA_2_XML, p.DATA_ZAPLATY_TEKST_2_XLS, p.KWOTA_BRUTTO,
                p.KWOTA_NETTO, p.KWOTA_KWAL, p.KWOTA_VAT, p.CROSS_FINANCING_2_XLS, p.ZADANIA_ZLECONE_2_XLS, p.ZRODLA_FINANSOWANIA);
            Assert.Equal(wniosek.ZestawienieDokumentow.Select(opis), nowy.ZestawienieDokumentow.Select(opis));
        }

        [Fact]
        public void ExportForInstitutionsWritesRowsSumsAndFormats()
        {
            string plik = Pliki.Nowy();

            Helper.EksportZestawieniaDokumentowInstytucje(plik, WniosekZDokumentami());

            ISheet arkusz = Pliki.Otworz(plik).GetSheetAt(0);
            // Row 6 is the first document (rows count from 0). Column 0 holds its ordinal as a
            // number and column 7 its goods name; only the first payment date appears here.
            Assert.Equal(new object[] { 1d, "FV/1/2012", "KS/1", "2012-03-15", "2012-03-20", "Szkolenie", 1230.45, 1000.37, 1000.37, 230.08 },
                new[] { 0, 1, 2, 3, 4, 7, 8, 9, 10, 11 }.Select(k => Pliki.Wartosc(arkusz, 6, k)));
            // The second payment date of the first document goes to the next row, in the payment
            // column.
            Assert.Equal("2012-04-20", Pliki.Wartosc(arkusz, 7, 4));
            // Row 8 is the indirect-cost document, numbered 2.
            Assert.Equal(new object[] { 2d, "FV/3/2012", "2012-05-12", 250.5 }, new[] { 0, 1, 4, 10 }.Select(k => Pliki.Wartosc(arkusz, 8, k)));
            // The sums cover both documents: gross 1230.45 + 300 = 1530.45, net 1000.37 + 300 =
            // 1300.37, eligible 1000.37 + 250.5 = 1250.87, VAT 230.08 + 0 = 230.08.
            Assert.Equal(new object[] { "suma ogółem w PLN", 1530.45, 1300.37, 1250.87, 230.08 },
                new[] { 0, 8, 9, 10, 11 }.Select(k => Pliki.Wartosc(arkusz, 9, k)));
            Assert.Null(Pliki.Wartosc(arkusz, 9, 7));

            ICellStyle suma = arkusz.GetRow(9).GetCell(9).CellStyle;
            Assert.Equal(FillPattern.SolidForeground, suma.FillPattern);
            // The sum row is filled grey (192, 192, 192) with a thick top border and a two-decimal
            // thousands format.
            Assert.Equal(new byte[] { 192, 192, 192 }, ((NPOI.HSSF.Util.HSSFColor)suma.FillForegroundColorColor).GetTriplet());
            Assert.Equal(BorderStyle.Thick, suma.BorderTop);
            Assert.Equal("#,##0.00", suma.GetDataFormatString());
            Assert.Equal("#,##0.00", arkusz.GetRow(6).GetCell(8).CellStyle.GetDataFormatString());
            Assert.Equal(BorderStyle.Thin, arkusz.GetRow(7).GetCell(2).CellStyle.BorderLeft);
            Assert.Equal(FillPattern.SolidForeground, arkusz.GetRow(6).GetCell(1).CellStyle.FillPattern);
            // Row 4 lies above the data rows, which start at row 6.
            Assert.Equal(BorderStyle.Medium, arkusz.GetRow(4).GetCell(5).CellStyle.BorderBottom);
            CellRangeAddress scalone = arkusz.GetMergedRegion(0);
            // The first merged region covers row 9, columns 0 to 7, so the right-aligned label
            // fills the width left of the amount columns.
            Assert.Equal(new[] { 9, 9, 0, 7 }, new[] { scalone.FirstRow, scalone.LastRow, scalone.FirstColumn, scalone.LastColumn });
            Assert.Equal(HorizontalAlignment.Right, arkusz.GetRow(9).GetCell(0).CellStyle.Alignment);
        }
    }
}
