/*
 * Builds a payment application in memory with two task headers and an indirect-costs header, adds
 * three documents and some Attachment 2 figures, and exports them to .xls files. It then imports
 * the document list and Attachment 2 into a second application and prints the counts, the errors
 * and the values read back. The target folder is the first argument, or the current folder when
 * none is given. All export and import calls run inside one ExcelUILanguageHelper scope. The
 * second application is built by the same NowyWniosek, so it starts from the same header rows as
 * the exported one.
 */
using System;
using System.ComponentModel;
using System.IO;
using GWOP2Excel;
using GWOPObj;
using OMDictionaries;

namespace GWOP2Excel.Example
{
    /// <summary>
    /// Część wywołującego: wniosek, eksport zestawienia dokumentów i Załącznika 2 do folderu z wiersza poleceń, import z powrotem
    /// </summary>
    class Program
    {
        /// <summary>
        /// Adds only header rows, in display order; documents are inserted under them later. Main
        /// indexes Pozycje_Zal2_1b, Pozycje_Zal2_2 and Pozycje_Zal2_8_TylkoWidoczne at [0] right
        /// after this returns, so those lists must hold at least one row by then.
        /// </summary>
        static CWniosek NowyWniosek()
        {
            CWniosek wniosek = new CWniosek { PROJEKT_PRIORYTET = "6", PROJEKT_DZIALANIE = "2" };
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_ZADANIE = true, ZADANIE_TEKST = "Zadanie 1. Szkolenia" });
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_ZADANIE = true, ZADANIE_TEKST = "Zadanie 2. Doradztwo" });
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_KOSZTY_POSREDNIE_NAGLOWEK = true, ZADANIE_TEKST = "Koszty pośrednie" });
            Helper.PrepareTempWniosek(wniosek, wniosek.PROJEKT_DZIALANIE, wniosek.PROJEKT_PRIORYTET);
            wniosek.Zal2_Dostepne_1B = true;
            wniosek.Zal2_Dostepne_2345 = true;
            return wniosek;
        }

        /// <summary>
        /// The net and eligible amounts are both gross minus VAT, e.g. 1230 and 230 give 1000.
        /// </summary>
        static void Dokument(CZestawienieDokumentowPozycja dokument, string numer, string towar, decimal brutto, decimal vat, string zaplata)
        {
            dokument.NUMER_DOKUMENTU = numer;
            dokument.NUMER_INNY = "KS/" + numer;
            dokument.NAZWA_TOWARU = towar;
            dokument.DOKUMENT_DATA_WYSTAWIENIA = new DateTime(2012, 3, 15);
            // The setter parses the text, so each ';'-separated part must be a yyyy-MM-dd or
            // yyyy.MM.dd date, or a FormatException is thrown.
            dokument.DATA_ZAPLATY_TEKST_2_XLS = zaplata;
            dokument.KWOTA_BRUTTO = brutto;
            dokument.KWOTA_NETTO = brutto - vat;
            dokument.KWOTA_KWAL = brutto - vat;
            dokument.KWOTA_VAT = vat;
            dokument.ZRODLA_FINANSOWANIA = "EFS";
        }

        /// <summary>
        /// The error message is appended only when UnexpectedError is set; each entry of errorList
        /// gets its own line, while warnings are only counted.
        /// </summary>
        static void Wypisz(string co, ImportErrorContainer wynik)
        {
            Console.WriteLine("{0}: zaimportowano {1}, błędów {2}, ostrzeżeń {3}{4}", co, wynik.ZaimportowanePozycje,
                wynik.errorList.Count, wynik.warningList.Count, wynik.UnexpectedError ? ", " + wynik.ErrorMessage : "");
            foreach (ImportError blad in wynik.errorList)
                Console.WriteLine("  wiersz {0}, {1}: {2} {3}", blad.RowNumber, blad.ColumnName, blad.Message, blad.Advice);
        }

        static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : ".";
            Directory.CreateDirectory(folder);
            // The imported documents carry the code "EFS", which is a key here; the dictionary
            // goes to the document-list import.
            CSlownik zrodla = new CSlownik();
            zrodla.Add("EFS", "Europejski Fundusz Społeczny");
            zrodla.Add("BP", "Budżet państwa");

            CWniosek wniosek = NowyWniosek();
            // Each insert shifts the later indexes. After NowyWniosek the list is [task 1, task 2,
            // indirect]. Here a document goes in after index 0, giving [task 1, doc, task 2,
            // indirect]. Index 2 is then task 2, giving [task 1, doc, task 2, doc, indirect], so
            // index 4 is the indirect-costs header.
            Dokument(wniosek.DodajDokumentDoZestawienia(wniosek.ZestawienieDokumentow[0]), "FV/1/2012", "Sala szkoleniowa", 1230m, 230m, "2012-03-20");
            // This text holds two payment dates, which the setter stores as two CDataPozycja
            // entries.
            Dokument(wniosek.DodajDokumentDoZestawienia(wniosek.ZestawienieDokumentow[2]), "FV/7/2012", "Usługa doradcza", 2460m, 460m, "2012-04-02;2012-05-02");
            Dokument(wniosek.DodajDokumentDoKosztowPosrednich(wniosek.ZestawienieDokumentow[4]), "FV/9/2012", "Czynsz", 600m, 0m, "2012-03-31");
            wniosek.Pozycje_Zal2_1b[0].Rozpoczely_K = 12;
            wniosek.Pozycje_Zal2_1b[0].Rozpoczely_M = 8;
            wniosek.Pozycje_Zal2_2[0].Mr_K = 5;
            wniosek.Pozycje_Zal2_8_TylkoWidoczne[0].Zakonczyly_K = 4;
            wniosek.Zal2_1b_Komentarz = "Rekrutacja zakończona w marcu.";

            using (new ExcelUILanguageHelper())
            {
                string zestawienie = Path.Combine(folder, "zestawienie.xls");
                string zalacznik2 = Path.Combine(folder, "zalacznik2.xls");
                Helper.EksportZestawieniaDokumentow(zestawienie, wniosek);
                Helper.EksportZestawieniaDokumentowInstytucje(Path.Combine(folder, "zestawienie_instytucje.xls"), wniosek);
                Helper.EksportZalacznik2ToTemplate(zalacznik2, wniosek);

                // The worker is never started here; the imports receive it directly and run on
                // this thread.
                BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
                CWniosek nowy = NowyWniosek();
                Wypisz("Zestawienie dokumentów", Helper.ImportZestawieniaDokumentow(zestawienie, nowy, zrodla, worker));
                // Header rows print their task text. Documents never get ZADANIE_TEKST, so it is
                // null for them and they print the formatted detail line.
                foreach (CZestawienieDokumentowPozycja pozycja in nowy.ZestawienieDokumentow)
                    Console.WriteLine(pozycja.ZADANIE_TEKST ?? String.Format("  {0} {1} {2} zapłata {3}", pozycja.NUMER_DOKUMENTU, pozycja.NAZWA_TOWARU, pozycja.KWOTA_BRUTTO, pozycja.DATA_ZAPLATY_TEKST_2_XLS));

                // Attachment 2 is read into the same application that already holds the imported
                // document list.
                Wypisz("Załącznik 2", Helper.ImportAttachement2(zalacznik2, nowy, worker));
                // Rozpoczely_O is not stored; it is computed from the K and M values that were
                // read back.
                Console.WriteLine("Tabela 1: rozpoczęli K {0}, M {1}, ogółem {2}; komentarz: {3}", nowy.Pozycje_Zal2_1b[0].Rozpoczely_K,
                    nowy.Pozycje_Zal2_1b[0].Rozpoczely_M, nowy.Pozycje_Zal2_1b[0].Rozpoczely_O, nowy.Zal2_1b_Komentarz);
                Console.WriteLine("Tabela 8: zakończyli K {0}", nowy.Pozycje_Zal2_8_TylkoWidoczne[0].Zakonczyly_K);
            }
        }
    }
}
