/*
 * Tests the import of an indicator history sheet into a CWniosek. A built .xls is read against a
 * dictionary of codes; it has a contract number line, a header row and data rows grouped by
 * application. The tests check the resulting indicator list and the per-application progress list.
 * Other cases check that blank value cells become null, and that a wrong contract number, too many
 * decimals or an unknown yes/no text stops the import with a message.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using GWOPObj;
using Xunit;

namespace GWOP2Excel.Tests
{
    public class KSI_WskaznikiPOKLImportTests
    {
        const string NumerUmowy = "UDA-POKL.06.02.00-10-001/12";
        /// <summary>
        /// Periods are stored as OLE Automation dates, the numeric form Excel uses for dates, and
        /// come back as DateTime.
        /// </summary>
        static readonly double Okres1 = new DateTime(2012, 6, 30).ToOADate(), Okres2 = new DateTime(2012, 12, 31).ToOADate();

        /// <summary>
        /// Array indexes are sheet rows, and null rows stay empty. The application number is given
        /// only on the first row of each group, and K9 is listed under 7.1 in the dictionary while
        /// the project is 6.2.
        /// </summary>
        static object[][] Wiersze()
        {
            return new object[][]
            {
                new object[] { "Historia wskaźników POKL" },
                null,
                new object[] { "Numer umowy/decyzji:" + NumerUmowy },
                null,
                new object[] { "Numer wniosku", "Okres", "Płatność końcowa", "Nazwa", "Wartość bazowa", "Wartość docelowa", "Wartość osiągnięta", "Kod" },
                new object[] { "WNP-POKL.06.02.00-10-001/12-01", Okres1, "NIE", "Liczba osób", 0, 100, 40, "K1" },
                new object[] { null, Okres1, "NIE", "Liczba firm", 1.5, 50, 10, "K2" },
                new object[] { null, Okres1, "NIE", "Liczba instytucji", 0, 10, 5, "K9" },
                new object[] { "WNP-POKL.06.02.00-10-001/12-02", Okres2, "TAK", "Liczba osób", 0, 100, 80.25, "K1" },
                new object[] { null, Okres2, "TAK", "Liczba firm", 1.5, 50, 30, "K2" },
            };
        }

        static CWniosek Wniosek()
        {
            return new CWniosek { PROJEKT_PRIORYTET = "6", PROJEKT_DZIALANIE = "2", NumerUmowy = NumerUmowy, NumerWnioskuPart1 = "WNP-POKL.06.02.00-10-001/12" };
        }

        static DataTable SlownikPOKL()
        {
            DataTable slownik = new DataTable();
            foreach (string kolumna in new[] { "kod", "priorytet", "dzialanie", "jednostka", "name" })
                slownik.Columns.Add(kolumna);
            slownik.Rows.Add("K1", "6", "2", "osoba", "Liczba osób, które zakończyły udział w projekcie");
            slownik.Rows.Add("K2", "6", "2", "szt.", "Liczba przedsiębiorstw objętych wsparciem");
            slownik.Rows.Add("K9", "7", "1", "szt.", "Liczba instytucji ekonomii społecznej");
            return slownik;
        }

        /// <summary>
        /// Invariant culture keeps the decimal point a dot whatever the thread culture. A null
        /// value gives an empty string, as the application header entries expect.
        /// </summary>
        static string Liczba(decimal? liczba)
        {
            return Convert.ToString(liczba, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void ImportAddsTheMeasuresIndicatorsAndEachApplicationsProgressOnceOnly()
        {
            string plik = Pliki.Arkusz(Wiersze());
            CWniosek wniosek = Wniosek();

            new KSI_WskaznikiPOKLImport(plik, wniosek, SlownikPOKL()).ImportHistoriiWskaznikiPOKL();
            // The second import of the same file must add nothing: the expected lists below are
            // what a single import gives.
            new KSI_WskaznikiPOKLImport(plik, wniosek, SlownikPOKL()).ImportHistoriiWskaznikiPOKL();

            // Only K1 and K2 appear, because K9 belongs to another measure. Unit and name come
            // from the dictionary, not from the sheet's Nazwa column.
            Assert.Equal(new[] { "K1|osoba|Liczba osób, które zakończyły udział w projekcie|0|100|True", "K2|szt.|Liczba przedsiębiorstw objętych wsparciem|1.5|50|True" },
                wniosek.Wskazniki_POKL.Select(w => string.Join("|", w.Kod, w.JednostkaMiary, w.Nazwa, Liczba(w.WartoscBazowa), Liczba(w.WartoscDocelowa), w.Visible)));
            // Each application gives one entry with no code, then one entry per accepted
            // indicator. The suffix 01 or 02 appears only where the row itself holds the
            // application number, and TAK becomes True.
            Assert.Equal(new[]
            {
                "1|01|2012-06-30|False||", "1|01|2012-06-30|False|K1|40", "1||2012-06-30|False|K2|10",
                "2|02|2012-12-31|True||", "2|02|2012-12-31|True|K1|80.25", "2||2012-12-31|True|K2|30",
            }, wniosek.Wskazniki_POKLPostepRzeczowy.Select(w => string.Join("|", w.WniosekId, w.NumerWnioskuPart2,
                w.WniosekZaOkresDo.Value.ToString("yyyy-MM-dd"), w.WniosekOPlatnoscKoncowa, w.Kod, Liczba(w.WartoscOsiagnieta))));
            Assert.Equal("szt.", wniosek.Wskazniki_POKLPostepRzeczowy[2].JednostkaMiary);
            Assert.Equal("WNP-POKL.06.02.00-10-001/12", wniosek.Wskazniki_POKLPostepRzeczowy[4].NumerWnioskuPart1);
        }

        [Fact]
        public void EmptyValueCellsAreImportedAsNoValue()
        {
            object[][] wiersze = Wiersze();
            // Blanks the base, target and achieved value of the first K1 row.
            wiersze[5][4] = wiersze[5][5] = wiersze[5][6] = null;
            CWniosek wniosek = Wniosek();

            new KSI_WskaznikiPOKLImport(Pliki.Arkusz(wiersze), wniosek, SlownikPOKL()).ImportHistoriiWskaznikiPOKL();

            CWskaznikPOKL wskaznik = wniosek.Wskazniki_POKL[0];
            Assert.Equal(new decimal?[] { null, null, null }, new[] { wskaznik.WartoscBazowa, wskaznik.WartoscDocelowa, wniosek.Wskazniki_POKLPostepRzeczowy[1].WartoscOsiagnieta });
        }

        [Theory]
        [InlineData(2, 0, "Numer umowy/decyzji:UDA-POKL.07.01.00-10-002/12", "Numer umowy/decyzji w importowanym pliku, nie zgadza się z numerem bieżacego wniosku.")]
        [InlineData(5, 6, 40.125, "Liczba w wierszu 5 i komórce 6, posiada więcej niż 2 znaki po przecinku.")]
        [InlineData(8, 2, "MOŻE", "Nieprawidłowa wartość w wierszu 8, kolumnie 2.")]
        public void ImportStopsOnAWrongCell(int wiersz, int kolumna, object wartosc, string komunikat)
        {
            object[][] wiersze = Wiersze();
            // Indexes are the zero-based sheet row and column, the same numbers the expected
            // messages quote. 80.25 in the data passes, so two decimals are allowed.
            wiersze[wiersz][kolumna] = wartosc;
            KSI_WskaznikiPOKLImport import = new KSI_WskaznikiPOKLImport(Pliki.Arkusz(wiersze), Wniosek(), SlownikPOKL());

            Assert.Equal(komunikat, Assert.Throws<Exception>(() => import.ImportHistoriiWskaznikiPOKL()).Message);
        }
    }
}
