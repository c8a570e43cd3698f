/*
 * Holds a payment application in memory. The document list is one flat list in which every header
 * row is followed by its documents, and the physical-progress list works the same way, with a row
 * without a code heading each application. The insert methods find their position by scanning
 * forward from a header past rows of the same group, so the order of the lists carries the
 * grouping. PRIORYTET and DZIALANIE parse the text properties on every read.
 */
using System;
using System.Collections.Generic;

namespace GWOPObj
{
    /// <summary>
    /// Wniosek o płatność: zestawienie dokumentów (Załącznik 1), Załącznik 2 i wskaźniki POKL.
    /// Model w pamięci; listy wypełnia ten, kto tworzy wniosek.
    /// </summary>
    public partial class CWniosek
    {
        private List<CZestawienieDokumentowPozycja> m_ZestawienieDokumentow = new List<CZestawienieDokumentowPozycja>();
        /// <summary>
        /// Stays null until UtworzKopieZestawieniaDokumentow is called.
        /// </summary>
        private List<CZestawienieDokumentowPozycja> m_KopiaZestawieniaDokumentow;
        private List<CWskaznikPOKL> m_Wskazniki_POKL = new List<CWskaznikPOKL>();
        private List<CWskaznikPOKLPostepRzeczowy> m_Wskazniki_POKLPostepRzeczowy = new List<CWskaznikPOKLPostepRzeczowy>();

        /// <summary>Priorytet projektu jako tekst, np. "6"</summary>
        public string PROJEKT_PRIORYTET { get; set; }

        /// <summary>Działanie projektu jako tekst, np. "1"</summary>
        public string PROJEKT_DZIALANIE { get; set; }

        public int PRIORYTET
        {
            // Convert.ToInt32 gives 0 for a null text and throws FormatException for non-numeric
            // text.
            get { return Convert.ToInt32(PROJEKT_PRIORYTET); }
        }

        public int DZIALANIE
        {
            get { return Convert.ToInt32(PROJEKT_DZIALANIE); }
        }

        /// <summary>Numer umowy/decyzji o dofinansowanie</summary>
        public string NumerUmowy { get; set; }

        /// <summary>Pierwsza część numeru wniosku o płatność (bez numeru kolejnego)</summary>
        public string NumerWnioskuPart1 { get; set; }

        public string GetNumerWnioskuLabelText()
        {
            return NumerUmowy;
        }

        public string GetNumerWniosku()
        {
            return NumerWnioskuPart1;
        }

        #region Zestawienie dokumentów

        /// <summary>
        /// Wiersze w kolejności wyświetlania: nagłówek zadania (albo kosztów pośrednich), po nim jego dokumenty
        /// </summary>
        public List<CZestawienieDokumentowPozycja> ZestawienieDokumentow
        {
            get { return m_ZestawienieDokumentow; }
        }

        /// <summary>Zestawienie w stanie z chwili UtworzKopieZestawieniaDokumentow</summary>
        public List<CZestawienieDokumentowPozycja> KopiaZestawieniaDokumentow
        {
            get { return m_KopiaZestawieniaDokumentow; }
        }

        /// <summary>
        /// Only task and indirect-costs headers are considered, matched by exact text; document
        /// rows never match even with equal text. Returns null when nothing matches.
        /// </summary>
        public CZestawienieDokumentowPozycja DajWierszZadanieZestawienieDokumentow(string tekst)
        {
            return m_ZestawienieDokumentow.Find(delegate(CZestawienieDokumentowPozycja p)
            {
                return (p.FLAGA_ZADANIE || p.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK) && p.ZADANIE_TEKST == tekst;
            });
        }

        public CZestawienieDokumentowPozycja DodajDokumentDoZestawienia(CZestawienieDokumentowPozycja naglowek)
        {
            return WstawDokument(naglowek, new CZestawienieDokumentowPozycja { FLAGA_ZADANIE_DOKUMENT = true });
        }

        public CZestawienieDokumentowPozycja DodajDokumentDoKosztowPosrednich(CZestawienieDokumentowPozycja naglowek)
        {
            return WstawDokument(naglowek, new CZestawienieDokumentowPozycja { FLAGA_KOSZTY_POSREDNIE_DOKUMENT = true });
        }

        private CZestawienieDokumentowPozycja WstawDokument(CZestawienieDokumentowPozycja naglowek, CZestawienieDokumentowPozycja dokument)
        {
            // A header that is not in the list gives IndexOf -1, so the scan starts at index 0.
            int indeks = m_ZestawienieDokumentow.IndexOf(naglowek) + 1;
            // Skips the header's existing documents, so a new document lands after the last one
            // and documents keep the order they were added in. Example: in [T1, D1, T2], adding
            // under T1 starts at 1, passes D1 and inserts at 2, before T2. Any non-document row,
            // including a summary row, stops the scan.
            while (indeks < m_ZestawienieDokumentow.Count && m_ZestawienieDokumentow[indeks].CzyDokument())
                indeks++;
            m_ZestawienieDokumentow.Insert(indeks, dokument);
            return dokument;
        }

        public void UsunDokumentyZZestawienia()
        {
            // Header rows stay; only rows flagged as task or indirect-costs documents are removed.
            m_ZestawienieDokumentow.RemoveAll(delegate(CZestawienieDokumentowPozycja p) { return p.CzyDokument(); });
        }

        public void UtworzKopieZestawieniaDokumentow()
        {
            // The new list holds the same row objects. Later edits to a row show in the copy, and
            // only adding or removing rows leaves the copy unchanged.
            m_KopiaZestawieniaDokumentow = new List<CZestawienieDokumentowPozycja>(m_ZestawienieDokumentow);
        }

        public bool SprawdzCzyIsniejaPozycjeZestawieniaDokumentow()
        {
            return m_ZestawienieDokumentow.Exists(delegate(CZestawienieDokumentowPozycja p) { return p.CzyDokument(); });
        }

        #endregion

        #region Wskaźniki POKL

        public List<CWskaznikPOKL> Wskazniki_POKL
        {
            get { return m_Wskazniki_POKL; }
        }

        /// <summary>
        /// Nagłówek każdego wniosku o płatność (wiersz bez kodu), po nim wiersze jego wskaźników
        /// </summary>
        public List<CWskaznikPOKLPostepRzeczowy> Wskazniki_POKLPostepRzeczowy
        {
            get { return m_Wskazniki_POKLPostepRzeczowy; }
        }

        public void DodajWskaznikiPOKLLubZaktualizuj(List<CWskaznikPOKL> wskazniki)
        {
            foreach (CWskaznikPOKL wskaznik in wskazniki)
            {
                // Matching is by Kod with ==. An input code already present replaces that entry in
                // place, and a repeated code within the input replaces the entry added moments
                // earlier.
                int indeks = m_Wskazniki_POKL.FindIndex(delegate(CWskaznikPOKL w) { return w.Kod == wskaznik.Kod; });
                if (indeks >= 0)
                    m_Wskazniki_POKL[indeks] = wskaznik;
                else
                    m_Wskazniki_POKL.Add(wskaznik);
            }
        }

        public void DodajWniosekPOKL_PostepRzeczowy()
        {
            // The new header gets the highest existing WniosekId plus one, which is 1 for an empty
            // list. It has no Kod, so CzyNaglowek treats it as a header, and NumerWnioskuPart2
            // stays unset.
            int wniosekId = 0;
            foreach (CWskaznikPOKLPostepRzeczowy wiersz in m_Wskazniki_POKLPostepRzeczowy)
                wniosekId = Math.Max(wniosekId, wiersz.WniosekId);

            CWskaznikPOKLPostepRzeczowy naglowek = new CWskaznikPOKLPostepRzeczowy();
            naglowek.WniosekId = wniosekId + 1;
            naglowek.NumerWnioskuPart1 = GetNumerWniosku();
            m_Wskazniki_POKLPostepRzeczowy.Add(naglowek);
        }

        /// <summary>
        /// Nagłówek wniosku o płatność o tym numerze (porównywany numer kolejny, po ostatnim '-'), okresie i rodzaju płatności
        /// </summary>
        public CWskaznikPOKLPostepRzeczowy SprawdzCzyIstniejeWniosek(string numerWniosku, DateTime okresDo, bool platnoscKoncowa)
        {
            // Keeps the text after the last '-', e.g. "X-Y-7" gives "7". Without a '-',
            // LastIndexOf gives -1 and the whole text is used. A null number throws.
            string numerKolejny = numerWniosku.Substring(numerWniosku.LastIndexOf("-") + 1);
            return m_Wskazniki_POKLPostepRzeczowy.Find(delegate(CWskaznikPOKLPostepRzeczowy w)
            {
                // WniosekZaOkresDo is nullable, so a header without a period date never matches.
                return w.CzyNaglowek() && w.NumerWnioskuPart2 == numerKolejny
                    && w.WniosekZaOkresDo == okresDo && w.WniosekOPlatnoscKoncowa == platnoscKoncowa;
            });
        }

        /// <summary>
        /// Wstawia wiersze wskaźników pod nagłówek: wiersz o tym samym kodzie (w wierszach nagłówka) jest zastępowany,
        /// pozostałe trafiają za ostatni wiersz nagłówka. Dla nowego wniosku wiersze są tylko dopisywane.
        /// </summary>
        public void DodajWskaznikiPOKLPostepRzeczowyLubZaktualizuj(List<CWskaznikPOKLPostepRzeczowy> wskazniki,
            int indeksNaglowka, int indeksWstawienia, bool nowyWniosek, int wniosekId)
        {
            foreach (CWskaznikPOKLPostepRzeczowy wskaznik in wskazniki)
            {
                // The caller's rows are changed: each gets the given WniosekId.
                wskaznik.WniosekId = wniosekId;
                // Recomputed for every row, because each insert shifts the end of the group. The
                // scan starts after the header or the insertion index, whichever is later, and
                // stops at the next header or the list end. Example: for [H, a, b, H2] with both
                // indexes 0, the end is 3.
                int koniec = Math.Max(indeksNaglowka, indeksWstawienia) + 1;
                while (koniec < m_Wskazniki_POKLPostepRzeczowy.Count && !m_Wskazniki_POKLPostepRzeczowy[koniec].CzyNaglowek())
                    koniec++;

                // Searches only the rows between the header and the end, e.g. indexes 1 and 2 in
                // the example above. A new application skips the search, so its rows are always
                // inserted.
                int indeks = nowyWniosek ? -1 : m_Wskazniki_POKLPostepRzeczowy.FindIndex(indeksNaglowka + 1, koniec - indeksNaglowka - 1,
                    delegate(CWskaznikPOKLPostepRzeczowy w) { return w.Kod == wskaznik.Kod; });
                if (indeks >= 0)
                    m_Wskazniki_POKLPostepRzeczowy[indeks] = wskaznik;
                else
                    m_Wskazniki_POKLPostepRzeczowy.Insert(koniec, wskaznik);
            }
        }

        #endregion
    }
}
