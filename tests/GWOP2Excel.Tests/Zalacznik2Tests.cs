/*
 * Tests export of attachment 2 of a CWniosek to the eight-sheet template, and its import back. A
 * project of measure 6.2 is filled with counts, Tab 7 indicators, user rows and comments, then
 * exported and read cell by cell or imported into a fresh object. Failure cases edit one exported
 * cell, or pass a one-sheet file, and check the error list. Other cases cover the backup copy,
 * visible Tab 8 rows and importing tables 1 to 5 alone. Sheet index 5 (Tab 6) holds the Zal2_7
 * data and index 6 (Tab 7) the Zal2_6 data.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GWOPObj;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace GWOP2Excel.Tests
{
    public class Zalacznik2Tests
    {
        /// <summary>Projekt z działania 6.2, drugiego na listach wskaźników</summary>
        static CWniosek Przygotowany()
        {
            CWniosek wniosek = new CWniosek { PROJEKT_PRIORYTET = "6", PROJEKT_DZIALANIE = "2" };
            // PrepareTempWniosek takes the measure before the priority.
            Helper.PrepareTempWniosek(wniosek, wniosek.PROJEKT_DZIALANIE, wniosek.PROJEKT_PRIORYTET);
            wniosek.Zal2_Dostepne_1B = true;
            wniosek.Zal2_Dostepne_2345 = true;
            return wniosek;
        }

        static void Liczba(CWniosek.Value6 wartosc, decimal liczba)
        {
            wartosc.Type = CWniosek.Type6.Numeric;
            wartosc.Number = liczba;
            // Text mirrors Number in the current culture; every value used is a whole number, so
            // no decimal separator appears.
            wartosc.Text = liczba.ToString();
        }

        static CWniosek Wypelniony()
        {
            CWniosek w = Przygotowany();
            CZal2_1bPozycja t1 = w.Pozycje_Zal2_1b[0];
            // Tab 1 totals the sexes: started 10 + 5 = 15, finished 8 + 4 = 12 and continuing 2 +
            // 1 = 3, as checked on sheet 0, row 20.
            t1.Rozpoczely_K = 10; t1.Rozpoczely_M = 5; t1.Zakonczyly_K = 8; t1.Zakonczyly_M = 4; t1.Przerwaly_K = 1;
            t1.Powrocily_PoZakonczeniu_M = 2; t1.Powrocily_PoPrzerwaniu_K = 1;
            w.Pozycje_Zal2_1b[1].Rozpoczely_K = 3;
            w.Zal2_1b_Kontynuuja_K = 2; w.Zal2_1b_Kontynuuja_M = 1;
            w.Pozycje_Zal2_2[0].Mr_K = 4; w.Pozycje_Zal2_2[0].Mr_M = 3; w.Pozycje_Zal2_2[0].Mp_K = 7; w.Pozycje_Zal2_2[0].Mp_M = 6;
            w.Pozycje_Zal2_2[4].Mr_M = 2;
            w.Pozycje_Zal2_3[1].Mr_K = 5; w.Pozycje_Zal2_3[1].Mp_M = 9;
            w.Pozycje_Zal2_4[3].Mr_K = 6; w.Pozycje_Zal2_4[3].Mp_K = 11;
            w.Pozycje_Zal2_5[0].Mr = 2; w.Pozycje_Zal2_5[1].Mr = 3; w.Pozycje_Zal2_5[2].Mp = 4; w.Pozycje_Zal2_5[3].Mr = 1;
            CZal2_7Pozycja t6 = w.Pozycje_Zal2_7[0];
            // Zal2_7 is exported to sheet 5 (Tab 6), where its total is 2 + 1.5 + 3 = 6.5.
            t6.Mikro = 2; t6.Male = 1.5m; t6.Srednie = 3;

            CZal2_6Pozycja wskaznik = w.Pozycje_Zal2_6_TylkoWidoczne[0];
            Liczba(wskaznik.Row.WDW, 20); Liczba(wskaznik.Row.MrMp.Mr.K, 3); Liczba(wskaznik.Row.MrMp.Mr.M, 2);
            Liczba(wskaznik.Row.MrMp.Mp.K, 6); Liczba(wskaznik.Row.MrMp.Mp.M, 4);
            // The expected export has SRW equal to Mp_O over WDW in percent: 10 of 20 gives 50, 2
            // of 8 gives 25, and 10 of 40 for the user indicator gives 25.
            wskaznik.WyliczSRW();
            CZal2_6Pozycja miejsca = w.Pozycje_Zal2_6_TylkoWidoczne[1];
            Liczba(miejsca.Row.WDW, 8); Liczba(miejsca.Row.MrMp.Mr.O, 1); Liczba(miejsca.Row.MrMp.Mp.O, 2);
            miejsca.WyliczSRW();
            // An extra Tab 7 indicator, exported on sheet 6 as the first user row, ahead of the
            // Komentarz label.
            CZal2_6Pozycja dodatkowy = w.Zal2_6_Dodatkowe_Dodaj();
            dodatkowy.Nazwa = "Liczba doradztw";
            Liczba(dodatkowy.Row.WDW, 40); Liczba(dodatkowy.Row.MrMp.Mr.K, 1); Liczba(dodatkowy.Row.MrMp.Mr.M, 1);
            Liczba(dodatkowy.Row.MrMp.Mp.K, 5); Liczba(dodatkowy.Row.MrMp.Mp.M, 5);
            dodatkowy.WyliczSRW();

            CZal2_8Pozycja ogolem = w.Pozycje_Zal2_8_TylkoWidoczne[0];
            // Tab 8 totals are 6 + 4 = 10 finished and 2 + 2 = 4 continuing for the first row, and
            // 2 + 2 = 4 finished for the user row.
            ogolem.WartoscDocelowaText = "50"; ogolem.Zakonczyly_K = 6; ogolem.Zakonczyly_M = 4; ogolem.Kontynuuja_K = 2; ogolem.Kontynuuja_M = 2;
            w.Pozycje_Zal2_8_TylkoWidoczne[1].Zakonczyly_K = 3; w.Pozycje_Zal2_8_TylkoWidoczne[1].Kontynuuja_M = 1;
            CZal2_8Pozycja uzytkownika = w.Zal2_8_Uzytkownika_Dodaj();
            uzytkownika.GrupaDocelowa = "osoby po 50 roku życia"; uzytkownika.Zakonczyly_K = 2; uzytkownika.Zakonczyly_M = 2; uzytkownika.Kontynuuja_K = 1;

            // The Tab 3 comment stays unset and is exported as an empty string.
            w.Zal2_1b_Komentarz = "k1"; w.Zal2_2_Komentarz = "k2"; w.Zal2_4_Komentarz = "k4";
            w.Zal2_5_Komentarz = "k5"; w.Zal2_7_Komentarz = "k6"; w.Zal2_6_Komentarz = "k7"; w.Zal2_8_Komentarz = "k8";
            return w;
        }

        static string Eksport(CWniosek wniosek)
        {
            string plik = Pliki.Nowy();
            Helper.EksportZalacznik2ToTemplate(plik, wniosek);
            return plik;
        }

        static object[] Komorki(HSSFWorkbook skoroszyt, params int[] arkuszWierszKolumna)
        {
            // Takes (sheet, row, column) triples, all zero-based, and returns one value per
            // triple; integer division drops a trailing incomplete triple.
            object[] wartosci = new object[arkuszWierszKolumna.Length / 3];
            for (int i = 0; i < wartosci.Length; i++)
                wartosci[i] = Pliki.Wartosc(skoroszyt.GetSheetAt(arkuszWierszKolumna[3 * i]), arkuszWierszKolumna[3 * i + 1], arkuszWierszKolumna[3 * i + 2]);
            return wartosci;
        }

        /// <summary>
        /// One pipe-joined field per count. The first 13 fields cover tables 1 to 5 (nine from
        /// table 1b, then one string each for tables 2 to 5), and
        /// ImportOfTables1To5LeavesTables6To8 relies on this order.
        /// </summary>
        static string Liczby(CWniosek w)
        {
            CZal2_1bPozycja t1 = w.Pozycje_Zal2_1b[0];
            CZal2_6Pozycja t7 = w.Pozycje_Zal2_6_TylkoWidoczne[0];
            CZal2_8Pozycja t8 = w.Pozycje_Zal2_8_TylkoWidoczne[0];
            return string.Join("|", t1.Rozpoczely_K, t1.Rozpoczely_M, t1.Zakonczyly_K, t1.Przerwaly_K, t1.Powrocily_PoZakonczeniu_M, t1.Powrocily_PoPrzerwaniu_K,
                w.Pozycje_Zal2_1b[1].Rozpoczely_K, t1.PARENT.Zal2_1b_Kontynuuja_K, t1.PARENT.Zal2_1b_Kontynuuja_M,
                string.Join(",", w.Pozycje_Zal2_2.Select(p => string.Join("/", p.Mr_K, p.Mr_M, p.Mp_K, p.Mp_M))),
                string.Join(",", w.Pozycje_Zal2_3.Select(p => string.Join("/", p.Mr_K, p.Mr_M, p.Mp_K, p.Mp_M))),
                string.Join(",", w.Pozycje_Zal2_4.Select(p => string.Join("/", p.Mr_K, p.Mr_M, p.Mp_K, p.Mp_M))),
                string.Join(",", w.Pozycje_Zal2_5.Select(p => p.Mr + "/" + p.Mp)),
                w.Pozycje_Zal2_7[0].Mikro, w.Pozycje_Zal2_7[0].Male, w.Pozycje_Zal2_7[0].Srednie,
                t7.WDW, t7.Mr_K, t7.Mr_M, t7.Mp_K, t7.Mp_M, t7.Mp_O, t7.SRW, w.Pozycje_Zal2_6_TylkoWidoczne[1].Mp_O,
                t8.Zakonczyly_K, t8.Zakonczyly_M, t8.Kontynuuja_K, t8.Kontynuuja_M, w.Pozycje_Zal2_8_TylkoWidoczne[1].Zakonczyly_K);
        }

        /// <summary>
        /// Eight fields in table order; the first five belong to tables 1b to 5.
        /// </summary>
        static string Komentarze(CWniosek w)
        {
            return string.Join("|", w.Zal2_1b_Komentarz, w.Zal2_2_Komentarz, w.Zal2_3_Komentarz, w.Zal2_4_Komentarz, w.Zal2_5_Komentarz,
                w.Zal2_6_Komentarz, w.Zal2_7_Komentarz, w.Zal2_8_Komentarz);
        }

        [Fact]
        public void ExportWritesEveryTableAtItsRowsWithTotals()
        {
            HSSFWorkbook plik = Pliki.Otworz(Eksport(Wypelniony()));

            Assert.Equal(8, plik.NumberOfSheets);
            // Tab 1: Rozpoczęli K, M, O, Zakończyli O, Kontynuują K, O
            Assert.Equal(new object[] { 10d, 5d, 15d, 12d, 2d, 3d, "k1" }, Komorki(plik, 0, 20, 1, 0, 20, 2, 0, 20, 3, 0, 20, 12, 0, 20, 16, 0, 20, 18, 0, 22, 1));
            // Tab 2-5: tekst wiersza, liczby i ogółem
            Assert.Equal(new object[] { "Bezrobotni", 4d, 7d, 13d, "Nie dotyczy", "k2" }, Komorki(plik, 1, 14, 1, 1, 14, 2, 1, 14, 4, 1, 14, 7, 1, 21, 1, 1, 32, 2));
            Assert.Equal(new object[] { "25-54 lata", 5d, 9d, "" }, Komorki(plik, 2, 14, 1, 2, 14, 4, 2, 14, 7, 2, 16, 2));
            Assert.Equal(new object[] { "Ponadgimnazjalne", 6d, 11d, "k4" }, Komorki(plik, 3, 16, 1, 3, 16, 4, 3, 16, 7, 3, 18, 2));
            Assert.Equal(new object[] { "MSP ogółem", 5d, 4d, "k5" }, Komorki(plik, 4, 14, 1, 4, 14, 2, 4, 14, 3, 4, 15, 2));
            // Tab 6: ogółem MSP, mikro, "NIE" (tabela dotyczy projektu)
            Assert.Equal(new object[] { 6.5, 2d, "NIE", "k6" }, Komorki(plik, 5, 14, 0, 5, 14, 1, 5, 1, 1, 5, 18, 1));
            // Tab 7: wiersze działania 6.2 (24, 25), wskaźnik użytkownika od 273, komentarz w stopce
            Assert.Equal(new object[] { 20d, 3d, 2d, 5d, 6d, 4d, 10d, 50d, 8d, 1d, 2d, 25d },
                Komorki(plik, 6, 24, 2, 6, 24, 3, 6, 24, 4, 6, 24, 5, 6, 24, 6, 6, 24, 7, 6, 24, 8, 6, 24, 9, 6, 25, 2, 6, 25, 5, 6, 25, 8, 6, 25, 9));
            // A cell outside the 6.2 rows stays blank.
            Assert.Null(Pliki.Wartosc(plik.GetSheetAt(6), 20, 3));
            Assert.Equal(new object[] { 1d, "Liczba doradztw", 10d, 25d, "Komentarz", "k7" }, Komorki(plik, 6, 273, 0, 6, 273, 1, 6, 273, 8, 6, 273, 9, 6, 275, 0, 6, 275, 2));
            // Tab 8: wiersze działania 6.2 (15, 16): WDW, zakończyli, kontynuują, efektywność i stopień realizacji jako ułamki
            Assert.Equal(new object[] { "NIE", 0.5, 6d, 4d, 10d, 4d, 0.4, 0.8, 3d, "k8" },
                Komorki(plik, 7, 3, 1, 7, 15, 2, 7, 15, 3, 7, 15, 4, 7, 15, 5, 7, 15, 8, 7, 15, 11, 7, 15, 12, 7, 16, 3, 7, 17, 2));
            Assert.Equal(new object[] { 1d, "osoby po 50 roku życia", 4d, 0.25 }, Komorki(plik, 7, 23, 0, 7, 23, 1, 7, 23, 5, 7, 23, 11));
        }

        [Fact]
        public void ImportOfAllSheetsGivesBackTheExportedAttachment()
        {
            CWniosek wniosek = Wypelniony();
            CWniosek nowy = Przygotowany();

            ImportErrorContainer wynik = Helper.ImportAttachement2(Eksport(wniosek), nowy, Pliki.Worker());

            Assert.False(wynik.UnexpectedError, wynik.ErrorMessage);
            Assert.Empty(wynik.errorList);
            // The fresh object must end with the same counts and comments as the filled one it was
            // exported from.
            Assert.Equal(Liczby(wniosek), Liczby(nowy));
            Assert.Equal(Komentarze(wniosek), Komentarze(nowy));
            CZal2_6Pozycja dodatkowy = Assert.Single(nowy.Pozycje_Zal2_6_Dodatkowe);
            // Mp_O comes back as the text 10, the 5 + 5 of the extra indicator, which is the first
            // extra row with Lp 1.
            Assert.Equal(new object[] { 1, "Liczba doradztw", "10", wniosek.Pozycje_Zal2_6_Dodatkowe[0].SRW },
                new object[] { dodatkowy.Lp, dodatkowy.Nazwa, dodatkowy.Mp_O, dodatkowy.SRW });
            CZal2_8Pozycja uzytkownika = Assert.Single(nowy.Pozycje_Zal2_8_Uzytkownika);
            // Zakonczyly_O is the 2 + 2 of the exported user row, read back as uint.
            Assert.Equal(new object[] { "osoby po 50 roku życia", 4u, 1u }, new object[] { uzytkownika.GrupaDocelowa, uzytkownika.Zakonczyly_O, uzytkownika.Kontynuuja_K });
            Assert.False(nowy.Zal2_Dostepne_7);
            Assert.False(nowy.Zal2_8_NieDotyczy);
        }

        /// <summary>
        /// Exports the filled attachment, overwrites one cell and saves the result to a new file.
        /// Null blanks the cell and a string sets text; anything else must be a boxed double,
        /// because the cast throws for other numeric types. The cell must exist in the export.
        /// </summary>
        static string Zmieniony(int arkusz, int wiersz, int kolumna, object wartosc)
        {
            HSSFWorkbook skoroszyt = Pliki.Otworz(Eksport(Wypelniony()));
            ICell komorka = skoroszyt.GetSheetAt(arkusz).GetRow(wiersz).GetCell(kolumna);
            if (wartosc == null)
                komorka.SetBlank();
            else if (wartosc is string)
                komorka.SetCellValue((string)wartosc);
            else
                komorka.SetCellValue((double)wartosc);
            return Pliki.Zapisz(skoroszyt);
        }

        [Fact]
        public void TextInATab2CountIsAnErrorAndTheAttachmentStaysAsItWas()
        {
            CWniosek wniosek = Wypelniony();
            string przed = Liczby(wniosek) + Komentarze(wniosek);

            // Sheet 1, row 14, column 2 holds the count 4 from the first row of Tab 2.
            ImportErrorContainer wynik = Helper.ImportAttachement2(Zmieniony(1, 14, 2, "dużo"), wniosek, Pliki.Worker());

            Assert.Contains(wynik.errorList, e => e.Message == "Niepoprawna wartość w TAB2.");
            // A failed import leaves the filled object as it was, with its one extra Tab 7 row
            // neither cleared nor doubled.
            Assert.Equal(przed, Liczby(wniosek) + Komentarze(wniosek));
            Assert.Single(wniosek.Pozycje_Zal2_6_Dodatkowe);
        }

        [Fact]
        public void NegativeTab7ValueIsAnError()
        {
            // Sheet 6, row 24, column 3 is Mr_K of the first 6.2 row of Tab 7.
            ImportErrorContainer wynik = Helper.ImportAttachement2(Zmieniony(6, 24, 3, -3d), Przygotowany(), Pliki.Worker());

            Assert.Contains(wynik.errorList, e => e.Message == "Niepoprawna wartość w TAB7." && e.Advice == "Wartość musi być większa bądź równa 0.");
        }

        [Fact]
        public void Tab7UserRowsEndAlsoWhereTheKomentarzLabelIsGone()
        {
            CWniosek nowy = Przygotowany();
            // Blanks the Komentarz label at row 275. The import runs on a task with a time limit,
            // so an import that never finds the end of the user rows fails the test instead of
            // hanging it.
            Task<ImportErrorContainer> import = Task.Run(() => Helper.ImportAttachement2(Zmieniony(6, 275, 0, null), nowy, Pliki.Worker()));

            Assert.True(import.Wait(TimeSpan.FromSeconds(60)), "import tabeli 7 się nie kończy");
            Assert.Empty(import.Result.errorList);
            Assert.Equal("Liczba doradztw", Assert.Single(nowy.Pozycje_Zal2_6_Dodatkowe).Nazwa);
        }

        [Fact]
        public void RecoveringFromTheCopyUndoesEditsOfRowsAndCountsEveryTime()
        {
            CWniosek wniosek = Wypelniony();
            wniosek.Zal2_1a_Kontynuuja_K = 1;
            string przed = Liczby(wniosek);
            // The copy is taken after Zal2_1a_Kontynuuja_K is set to 1, so recovery must bring
            // back 1.
            wniosek.CreateAttachement2Copy();

            // Runs twice, to show that one recovery leaves the copy usable for the next.
            for (int raz = 0; raz < 2; raz++)
            {
                wniosek.Pozycje_Zal2_1b[0].Rozpoczely_K = 99;
                Liczba(wniosek.Pozycje_Zal2_6_TylkoWidoczne[0].Row.MrMp.Mr.K, 7);
                wniosek.Zal2_1a_Kontynuuja_K = 5;
                wniosek.RecoverAttachement2FromCopy();

                Assert.Equal(przed, Liczby(wniosek));
                Assert.Equal(1u, wniosek.Zal2_1a_Kontynuuja_K);
                // After recovery, the visible row must be one of the objects in the full Zal2_6
                // list.
                Assert.Contains(wniosek.Pozycje_Zal2_6_TylkoWidoczne[0], wniosek.Pozycje_Zal2_6);
            }
        }

        [Fact]
        public void Tab8UserRowsStayVisibleWhenTheVisibleRowsAreSetAgain()
        {
            CWniosek wniosek = Przygotowany();
            CZal2_8Pozycja uzytkownika = wniosek.Zal2_8_Uzytkownika_Dodaj();

            // Resetting the visible rows must keep the user row, not only the predefined ones.
            wniosek.Zalacznik2_8_UstawWidoczneWiersze();

            Assert.Contains(uzytkownika, wniosek.Pozycje_Zal2_8_TylkoWidoczne);
        }

        [Fact]
        public void WorkbookWithAnotherNumberOfSheetsIsRejected()
        {
            // The export has eight sheets; a one-sheet file is rejected with a single error.
            ImportErrorContainer wynik = Helper.ImportAttachement2(Pliki.Arkusz(new object[] { "Tabela 1" }), Przygotowany(), Pliki.Worker());

            Assert.Equal("Niepoprawny format pliku XLS!", Assert.Single(wynik.errorList).Message);
        }

        [Fact]
        public void ImportOfTables1To5LeavesTables6To8()
        {
            CWniosek wniosek = Wypelniony();
            string plik = Eksport(wniosek);
            CWniosek nowy = Przygotowany();
            // Zal2_7 and Zal2_6 data, whether set here or left as prepared, must survive the
            // import of tables 1 to 5.
            nowy.Pozycje_Zal2_7[0].Mikro = 99;
            nowy.Zal2_6_Komentarz = "bez zmian";

            ImportErrorContainer wynik = Helper.ImportTable1To5(plik, nowy, Pliki.Worker());

            Assert.Empty(wynik.errorList);
            Assert.Equal(Liczby(wniosek).Split('|').Take(13), Liczby(nowy).Split('|').Take(13));
            Assert.Equal(Komentarze(wniosek).Split('|').Take(5), Komentarze(nowy).Split('|').Take(5));
            Assert.Equal(99, nowy.Pozycje_Zal2_7[0].Mikro);
            Assert.Equal("bez zmian", nowy.Zal2_6_Komentarz);
            Assert.Null(nowy.Pozycje_Zal2_6_TylkoWidoczne[0].Mr_K);
        }
    }
}
