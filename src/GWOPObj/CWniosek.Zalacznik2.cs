/*
 * Holds the tables of attachment 2 as lists of row objects, plus the comments and counts that go
 * with them. InicjujZalacznik2 clears the lists and fills them with fixed rows. The two visibility
 * methods rebuild the visible subsets of lists 6 and 8 from this wniosek's PRIORYTET and
 * DZIALANIE, so they belong after initialisation. Rows added by the user go at the same time into
 * the full list, the visible list and the user list, and those lists share the same objects.
 * CreateAttachement2Copy takes a deep snapshot through reflection that keeps this sharing, and
 * RecoverAttachement2FromCopy copies it back into this instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GWOPObj
{
    /// <summary>
    /// Załącznik 2 do wniosku o płatność: uczestnicy projektu i wskaźniki
    /// </summary>
    public partial class CWniosek
    {
        public enum Zal2_Okres { _0, _1 }

        public enum Zal2_Status { Bezrobotni, DlugotrwaleBezrobotni, Nieaktywni, Uczacy, Zatrudnieni, Rolnicy, Samozatrudnieni, NotConcerning }

        public enum Zal2_Przedsiebiorstwo { Mikro, Male, Srednie, Duze, _MSP }

        public enum Type6 { Numeric, Percent, Text }

        /// <summary>
        /// Wartość komórki tabeli 7: liczba, procent albo tekst
        /// </summary>
        public class Value6
        {
            /// <summary>
            /// Written only through the Text setter, so the checks there cover every value stored
            /// here.
            /// </summary>
            private string m_Text;

            public Type6? Type { get; set; }
            public decimal? Number { get; set; }

            /// <summary>Wymaga ustalonego typu; liczba i procent nie mogą być ujemne</summary>
            public string Text
            {
                get { return m_Text; }
                set
                {
                    // Text can only be set once Type is set, so in an object initializer Type has
                    // to come before Text.
                    if (!Type.HasValue)
                        throw new InvalidOperationException("Nie określono typu wartości.");
                    // The test reads Number, not the text, and runs only when Text is assigned, so
                    // Number has to be set first for the check to see it. Type=Percent with
                    // Number=-1 throws, while Type=Text with Number=-1 passes.
                    if (Type != Type6.Text && Number.HasValue && Number.Value < 0)
                        throw new ArgumentOutOfRangeException("value", "Wartość musi być większa bądź równa 0.");
                    m_Text = value;
                }
            }

            internal bool CzyLiczba()
            {
                // A Percent cell holding a number still gives false, because only Numeric counts.
                return Type == Type6.Numeric && Number.HasValue;
            }
        }

        /// <summary>
        /// The full list of list 1b: InicjujZalacznik2 rebuilds it with exactly two rows, one for
        /// each Zal2_Okres value.
        /// </summary>
        private List<CZal2_1bPozycja> m_Pozycje_Zal2_1b = new List<CZal2_1bPozycja>();
        private List<CZal2_2Pozycja> m_Pozycje_Zal2_2 = new List<CZal2_2Pozycja>();
        private List<CZal2_3Pozycja> m_Pozycje_Zal2_3 = new List<CZal2_3Pozycja>();
        private List<CZal2_4Pozycja> m_Pozycje_Zal2_4 = new List<CZal2_4Pozycja>();
        private List<CZal2_5Pozycja> m_Pozycje_Zal2_5 = new List<CZal2_5Pozycja>();
        /// <summary>
        /// Holds the fixed rows and any user rows, and the visible and additional lists hold
        /// subsets of these same objects.
        /// </summary>
        private List<CZal2_6Pozycja> m_Pozycje_Zal2_6 = new List<CZal2_6Pozycja>();
        /// <summary>
        /// Rebuilt by Zalacznik2_6_UstawWidocznoscWierszy, while Zal2_6_Dodatkowe_Dodaj appends to
        /// it directly.
        /// </summary>
        private List<CZal2_6Pozycja> m_Pozycje_Zal2_6_TylkoWidoczne = new List<CZal2_6Pozycja>();
        /// <summary>
        /// Holds only user-added rows, and each one's Lp is its 1-based position in this list at
        /// the time it was added.
        /// </summary>
        private List<CZal2_6Pozycja> m_Pozycje_Zal2_6_Dodatkowe = new List<CZal2_6Pozycja>();
        private List<CZal2_7Pozycja> m_Pozycje_Zal2_7 = new List<CZal2_7Pozycja>();
        private List<CZal2_8Pozycja> m_Pozycje_Zal2_8 = new List<CZal2_8Pozycja>();
        private List<CZal2_8Pozycja> m_Pozycje_Zal2_8_TylkoWidoczne = new List<CZal2_8Pozycja>();
        /// <summary>
        /// Rows from Zal2_8_Uzytkownika_Dodaj, and membership here is what keeps them visible in
        /// Zalacznik2_8_UstawWidoczneWiersze.
        /// </summary>
        private List<CZal2_8Pozycja> m_Pozycje_Zal2_8_Uzytkownika = new List<CZal2_8Pozycja>();
        /// <summary>
        /// Snapshot container that holds only copies of the attachment 2 state, and is null until
        /// CreateAttachement2Copy runs.
        /// </summary>
        private CWniosek m_KopiaZalacznika2;

        /// <summary>
        /// The getters hand out the live lists, so rows added straight into them skip the Lp
        /// numbering and the multi-list bookkeeping of the Dodaj methods.
        /// </summary>
        public List<CZal2_1bPozycja> Pozycje_Zal2_1b { get { return m_Pozycje_Zal2_1b; } }
        public List<CZal2_2Pozycja> Pozycje_Zal2_2 { get { return m_Pozycje_Zal2_2; } }
        public List<CZal2_3Pozycja> Pozycje_Zal2_3 { get { return m_Pozycje_Zal2_3; } }
        public List<CZal2_4Pozycja> Pozycje_Zal2_4 { get { return m_Pozycje_Zal2_4; } }
        public List<CZal2_5Pozycja> Pozycje_Zal2_5 { get { return m_Pozycje_Zal2_5; } }
        public List<CZal2_6Pozycja> Pozycje_Zal2_6 { get { return m_Pozycje_Zal2_6; } }
        public List<CZal2_6Pozycja> Pozycje_Zal2_6_TylkoWidoczne { get { return m_Pozycje_Zal2_6_TylkoWidoczne; } }
        public List<CZal2_6Pozycja> Pozycje_Zal2_6_Dodatkowe { get { return m_Pozycje_Zal2_6_Dodatkowe; } }
        public List<CZal2_7Pozycja> Pozycje_Zal2_7 { get { return m_Pozycje_Zal2_7; } }
        public List<CZal2_8Pozycja> Pozycje_Zal2_8 { get { return m_Pozycje_Zal2_8; } }
        public List<CZal2_8Pozycja> Pozycje_Zal2_8_TylkoWidoczne { get { return m_Pozycje_Zal2_8_TylkoWidoczne; } }
        public List<CZal2_8Pozycja> Pozycje_Zal2_8_Uzytkownika { get { return m_Pozycje_Zal2_8_Uzytkownika; } }

        /// <summary>Czy importować tabelę 1</summary>
        public bool Zal2_Dostepne_1B { get; set; }

        /// <summary>Czy importować tabele 2-5</summary>
        public bool Zal2_Dostepne_2345 { get; set; }

        /// <summary>Tabela 6 nie dotyczy projektu (w pliku "TAK")</summary>
        public bool Zal2_Dostepne_7 { get; set; }

        /// <summary>Tabela 8 nie dotyczy projektu (w pliku "TAK")</summary>
        public bool Zal2_8_NieDotyczy { get; set; }

        public string Zal2_1b_Komentarz { get; set; }
        public string Zal2_2_Komentarz { get; set; }
        public string Zal2_3_Komentarz { get; set; }
        public string Zal2_4_Komentarz { get; set; }
        public string Zal2_5_Komentarz { get; set; }
        public string Zal2_6_Komentarz { get; set; }
        public string Zal2_7_Komentarz { get; set; }
        public string Zal2_8_Komentarz { get; set; }

        /// <summary>Uczestnicy kontynuujący udział w projekcie (tabela 1)</summary>
        public uint? Zal2_1b_Kontynuuja_K { get; set; }
        public uint? Zal2_1b_Kontynuuja_M { get; set; }
        /// <summary>
        /// Example: K=3 and M=null give 3, and both null give null.
        /// </summary>
        public uint? Zal2_1b_Kontynuuja_O { get { return Suma(Zal2_1b_Kontynuuja_K, Zal2_1b_Kontynuuja_M); } }

        /// <summary>Uczestnicy kontynuujący udział w projekcie (tabela 1a)</summary>
        public uint? Zal2_1a_Kontynuuja_K { get; set; }
        public uint? Zal2_1a_Kontynuuja_M { get; set; }
        /// <summary>
        /// Same rule as Zal2_1b_Kontynuuja_O, computed on each read and never stored.
        /// </summary>
        public uint? Zal2_1a_Kontynuuja_O { get { return Suma(Zal2_1a_Kontynuuja_K, Zal2_1a_Kontynuuja_M); } }

        /// <summary>Komentarze tabel są puste, nie null: eksport zapisuje każdy z nich</summary>
        public CWniosek()
        {
            Zal2_1b_Komentarz = Zal2_2_Komentarz = Zal2_3_Komentarz = Zal2_4_Komentarz = String.Empty;
            Zal2_5_Komentarz = Zal2_6_Komentarz = Zal2_7_Komentarz = Zal2_8_Komentarz = String.Empty;
        }

        /// <summary>K + M; null, gdy obie są puste</summary>
        internal static uint? Suma(uint? k, uint? m)
        {
            if (!k.HasValue && !m.HasValue)
                return null;
            // A missing side counts as 0. Uint addition in the default unchecked context wraps
            // when the sum goes above uint.MaxValue.
            return k.GetValueOrDefault() + m.GetValueOrDefault();
        }

        /// <summary>
        /// Wypełnia tabele Załącznika 2 ich stałymi wierszami
        /// </summary>
        public void InicjujZalacznik2()
        {
            // Each list is cleared before it is refilled, so calling this again discards any
            // values and user rows already entered.
            m_Pozycje_Zal2_1b.Clear();
            // PARENT is set only on rows of lists 1b and 5, which link back to this wniosek.
            m_Pozycje_Zal2_1b.Add(new CZal2_1bPozycja { PARENT = this, Okres = Zal2_Okres._0 });
            m_Pozycje_Zal2_1b.Add(new CZal2_1bPozycja { PARENT = this, Okres = Zal2_Okres._1 });

            m_Pozycje_Zal2_2.Clear();
            m_Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status = Zal2_Status.Bezrobotni, Status_Tekst = "Bezrobotni" });
            m_Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status = Zal2_Status.DlugotrwaleBezrobotni, Status_Tekst = "w tym osoby długotrwale bezrobotne" });
            m_Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status = Zal2_Status.Nieaktywni, Status_Tekst = "Osoby nieaktywne zawodowo" });
            m_Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status = Zal2_Status.Uczacy, Status_Tekst = "w tym osoby uczące się lub kształcące się" });
            m_Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status = Zal2_Status.Zatrudnieni, Status_Tekst = "Zatrudnieni" });
            m_Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status = Zal2_Status.Rolnicy, Status_Tekst = "w tym rolnicy" });
            m_Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status = Zal2_Status.Samozatrudnieni, Status_Tekst = "w tym samozatrudnieni" });
            // The list holds eight rows in enum order, and each "w tym" row comes after the row it
            // is part of.
            m_Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status = Zal2_Status.NotConcerning, Status_Tekst = "Nie dotyczy" });

            m_Pozycje_Zal2_3.Clear();
            // One row per age band, identified only by its text.
            foreach (string wiek in new string[] { "15-24 lata", "25-54 lata", "55-64 lata" })
                m_Pozycje_Zal2_3.Add(new CZal2_3Pozycja { Wiek_Tekst = wiek });

            m_Pozycje_Zal2_4.Clear();
            foreach (string wyksztalcenie in new string[] { "Niższe niż podstawowe", "Podstawowe", "Gimnazjalne", "Ponadgimnazjalne", "Wyższe" })
                m_Pozycje_Zal2_4.Add(new CZal2_4Pozycja { Wyksztalcenie_Tekst = wyksztalcenie });

            m_Pozycje_Zal2_5.Clear();
            m_Pozycje_Zal2_5.Add(new CZal2_5Pozycja { PARENT = this, Przedsiebiorstwo = Zal2_Przedsiebiorstwo.Mikro, Przedsiebiorstwo_Tekst = "Mikroprzedsiębiorstwa" });
            m_Pozycje_Zal2_5.Add(new CZal2_5Pozycja { PARENT = this, Przedsiebiorstwo = Zal2_Przedsiebiorstwo.Male, Przedsiebiorstwo_Tekst = "Małe przedsiębiorstwa" });
            m_Pozycje_Zal2_5.Add(new CZal2_5Pozycja { PARENT = this, Przedsiebiorstwo = Zal2_Przedsiebiorstwo.Srednie, Przedsiebiorstwo_Tekst = "Średnie przedsiębiorstwa" });
            m_Pozycje_Zal2_5.Add(new CZal2_5Pozycja { PARENT = this, Przedsiebiorstwo = Zal2_Przedsiebiorstwo.Duze, Przedsiebiorstwo_Tekst = "Duże przedsiębiorstwa" });
            m_Pozycje_Zal2_5.Add(new CZal2_5Pozycja { PARENT = this, Przedsiebiorstwo = Zal2_Przedsiebiorstwo._MSP, Przedsiebiorstwo_Tekst = "MSP ogółem" });

            m_Pozycje_Zal2_6.Clear();
            m_Pozycje_Zal2_6_TylkoWidoczne.Clear();
            m_Pozycje_Zal2_6_Dodatkowe.Clear();
            // Fixed rows of list 6 cover priorities 6 and 7, and Lp restarts at 1 in each
            // priority/action group. Only rows 6.2.2 and 7.1.2 pass tylkoO=true.
            DodajZal2_6(6, 1, 1, "Liczba osób, które zakończyły udział w projekcie", false);
            DodajZal2_6(6, 1, 2, "w tym liczba osób w wieku 15-24 lata", false);
            DodajZal2_6(6, 1, 3, "w tym liczba osób długotrwale bezrobotnych", false);
            DodajZal2_6(6, 2, 1, "Liczba osób, które otrzymały środki na podjęcie działalności gospodarczej", false);
            DodajZal2_6(6, 2, 2, "Liczba utworzonych miejsc pracy", true);
            DodajZal2_6(7, 1, 1, "Liczba osób zagrożonych wykluczeniem społecznym, które zakończyły udział w projekcie", false);
            DodajZal2_6(7, 1, 2, "Liczba instytucji ekonomii społecznej, które otrzymały wsparcie", true);

            m_Pozycje_Zal2_7.Clear();
            // List 7 always starts with a single empty row.
            m_Pozycje_Zal2_7.Add(new CZal2_7Pozycja());

            m_Pozycje_Zal2_8.Clear();
            m_Pozycje_Zal2_8_TylkoWidoczne.Clear();
            // Clearing the user list also drops user rows from the visibility test of list 8.
            m_Pozycje_Zal2_8_Uzytkownika.Clear();
            // Six fixed rows for the groups 6.1, 6.2 and 7.1, with target-group text in place of a
            // name.
            DodajZal2_8(6, 1, 1, "Ogółem");
            DodajZal2_8(6, 1, 2, "osoby w wieku 15-24 lata");
            DodajZal2_8(6, 1, 3, "osoby długotrwale bezrobotne");
            DodajZal2_8(6, 2, 1, "Ogółem");
            DodajZal2_8(6, 2, 2, "osoby bezrobotne");
            DodajZal2_8(7, 1, 1, "Ogółem");
        }

        private void DodajZal2_6(int priorytet, int dzialanie, int lp, string nazwa, bool tylkoO)
        {
            // For fixed rows Wiersz equals Lp, whereas user rows get Wiersz=-1 from
            // Zal2_6_Dodatkowe_Dodaj.
            m_Pozycje_Zal2_6.Add(new CZal2_6Pozycja { Priorytet = priorytet, Dzialanie = dzialanie, Lp = lp, Wiersz = lp, Nazwa = nazwa, TylkoO = tylkoO });
        }

        private void DodajZal2_8(int priorytet, int dzialanie, int lp, string grupaDocelowa)
        {
            // Fixed rows of list 8 get no Wiersz, and their Lp restarts in each group like list 6.
            m_Pozycje_Zal2_8.Add(new CZal2_8Pozycja { Priorytet = priorytet, Dzialanie = dzialanie, Lp = lp, GrupaDocelowa = grupaDocelowa });
        }

        /// <summary>
        /// Widoczne wskaźniki tabeli 7: te z priorytetu projektu i podanego działania
        /// </summary>
        public void Zalacznik2_6_UstawWidocznoscWierszy(string dzialanie)
        {
            // Convert.ToInt32 throws FormatException for non-numeric text. A null string gives 0,
            // which matches no fixed row.
            int numerDzialania = Convert.ToInt32(dzialanie);
            m_Pozycje_Zal2_6_TylkoWidoczne.Clear();
            // The filter also applies to user rows, so they stay visible only when their Priorytet
            // and Dzialanie match as well. Example: with PRIORYTET 6 and "2", rows 6.2.1 and 6.2.2
            // remain.
            m_Pozycje_Zal2_6_TylkoWidoczne.AddRange(m_Pozycje_Zal2_6.FindAll(delegate(CZal2_6Pozycja p)
            {
                return p.Priorytet == PRIORYTET && p.Dzialanie == numerDzialania;
            }));
        }

        /// <summary>
        /// Widoczne wiersze tabeli 8: te z priorytetu i działania projektu oraz wiersze użytkownika
        /// </summary>
        public void Zalacznik2_8_UstawWidoczneWiersze()
        {
            m_Pozycje_Zal2_8_TylkoWidoczne.Clear();
            m_Pozycje_Zal2_8_TylkoWidoczne.AddRange(m_Pozycje_Zal2_8.FindAll(delegate(CZal2_8Pozycja p)
            {
                // User rows of list 8 have no Priorytet or Dzialanie set, so the first test cannot
                // keep them. The Contains test over m_Pozycje_Zal2_8_Uzytkownika keeps them
                // instead.
                return (p.Priorytet == PRIORYTET && p.Dzialanie == DZIALANIE) || m_Pozycje_Zal2_8_Uzytkownika.Contains(p);
            }));
        }

        /// <summary>
        /// Nowy wskaźnik użytkownika w tabeli 7 (działanie projektu, zapisywany od wiersza użytkownika, nie w wierszach działania)
        /// </summary>
        public CZal2_6Pozycja Zal2_6_Dodatkowe_Dodaj()
        {
            // Wiersz=-1 marks a row that is not one of the fixed rows.
            CZal2_6Pozycja pozycja = new CZal2_6Pozycja { Priorytet = PRIORYTET, Dzialanie = DZIALANIE, Dodatkowe = true, Wiersz = -1 };
            m_Pozycje_Zal2_6_Dodatkowe.Add(pozycja);
            // Lp is set after Add, so the first user row gets 1 and the second 2. Nothing here
            // renumbers rows when one is removed.
            pozycja.Lp = m_Pozycje_Zal2_6_Dodatkowe.Count;
            m_Pozycje_Zal2_6.Add(pozycja);
            // Appended directly, so the new row shows without rebuilding visibility.
            m_Pozycje_Zal2_6_TylkoWidoczne.Add(pozycja);
            return pozycja;
        }

        /// <summary>
        /// Nowy wiersz użytkownika w tabeli 8; bez priorytetu i działania, bo eksport i import
        /// liczą wiersze tabeli tylko dla wierszy z priorytetem i działaniem
        /// </summary>
        public CZal2_8Pozycja Zal2_8_Uzytkownika_Dodaj()
        {
            CZal2_8Pozycja pozycja = new CZal2_8Pozycja();
            m_Pozycje_Zal2_8_Uzytkownika.Add(pozycja);
            // Numbered the same way as in Zal2_6_Dodatkowe_Dodaj, counting only user rows of list
            // 8.
            pozycja.Lp = m_Pozycje_Zal2_8_Uzytkownika.Count;
            m_Pozycje_Zal2_8.Add(pozycja);
            // Added to the visible list directly, and it stays visible after a rebuild through its
            // membership in the user list.
            m_Pozycje_Zal2_8_TylkoWidoczne.Add(pozycja);
            return pozycja;
        }

        /// <summary>
        /// Zapamiętuje Załącznik 2 w obecnym stanie
        /// </summary>
        public void CreateAttachement2Copy()
        {
            // Each call replaces the earlier snapshot. The new container's own lists are cleared
            // by Kopiuj before they are filled.
            m_KopiaZalacznika2 = new CWniosek();
            KopiujZalacznik2(this, m_KopiaZalacznika2);
        }

        /// <summary>
        /// Przywraca Załącznik 2 zapamiętany przez CreateAttachement2Copy (bez kopii nie ma czego przywracać)
        /// </summary>
        public void RecoverAttachement2FromCopy()
        {
            // The copy goes through fresh clones of the snapshot's rows, so the snapshot stays
            // unchanged and can be restored again.
            if (m_KopiaZalacznika2 != null)
                KopiujZalacznik2(m_KopiaZalacznika2, this);
        }

        /// <summary>
        /// Kopiuje wiersze (nie tylko odwołania do nich, więc zmiany wierszy też są cofane) i wartości Załącznika 2;
        /// wiersz z kilku list (np. widoczny) jest w każdej z nich tą samą kopią
        /// </summary>
        private static void KopiujZalacznik2(CWniosek zrodlo, CWniosek cel)
        {
            // One map is shared across every list, so a row held in both m_Pozycje_Zal2_6 and
            // m_Pozycje_Zal2_6_TylkoWidoczne maps to one copy. Editing that copy then shows in
            // both lists.
            Dictionary<object, object> kopie = new Dictionary<object, object>();
            Kopiuj(zrodlo.m_Pozycje_Zal2_1b, cel.m_Pozycje_Zal2_1b, kopie);
            Kopiuj(zrodlo.m_Pozycje_Zal2_2, cel.m_Pozycje_Zal2_2, kopie);
            Kopiuj(zrodlo.m_Pozycje_Zal2_3, cel.m_Pozycje_Zal2_3, kopie);
            Kopiuj(zrodlo.m_Pozycje_Zal2_4, cel.m_Pozycje_Zal2_4, kopie);
            Kopiuj(zrodlo.m_Pozycje_Zal2_5, cel.m_Pozycje_Zal2_5, kopie);
            // The full lists are copied before their subsets, but since the map is shared, the
            // order does not change which object a row maps to.
            Kopiuj(zrodlo.m_Pozycje_Zal2_6, cel.m_Pozycje_Zal2_6, kopie);
            Kopiuj(zrodlo.m_Pozycje_Zal2_6_TylkoWidoczne, cel.m_Pozycje_Zal2_6_TylkoWidoczne, kopie);
            Kopiuj(zrodlo.m_Pozycje_Zal2_6_Dodatkowe, cel.m_Pozycje_Zal2_6_Dodatkowe, kopie);
            Kopiuj(zrodlo.m_Pozycje_Zal2_7, cel.m_Pozycje_Zal2_7, kopie);
            Kopiuj(zrodlo.m_Pozycje_Zal2_8, cel.m_Pozycje_Zal2_8, kopie);
            Kopiuj(zrodlo.m_Pozycje_Zal2_8_TylkoWidoczne, cel.m_Pozycje_Zal2_8_TylkoWidoczne, kopie);
            Kopiuj(zrodlo.m_Pozycje_Zal2_8_Uzytkownika, cel.m_Pozycje_Zal2_8_Uzytkownika, kopie);
            // Only these scalar values are copied. Zal2_Dostepne_1B and Zal2_Dostepne_2345 are
            // left as they are in the target.
            cel.Zal2_Dostepne_7 = zrodlo.Zal2_Dostepne_7;
            cel.Zal2_8_NieDotyczy = zrodlo.Zal2_8_NieDotyczy;
            cel.Zal2_1b_Kontynuuja_K = zrodlo.Zal2_1b_Kontynuuja_K;
            cel.Zal2_1b_Kontynuuja_M = zrodlo.Zal2_1b_Kontynuuja_M;
            cel.Zal2_1a_Kontynuuja_K = zrodlo.Zal2_1a_Kontynuuja_K;
            cel.Zal2_1a_Kontynuuja_M = zrodlo.Zal2_1a_Kontynuuja_M;
            cel.Zal2_1b_Komentarz = zrodlo.Zal2_1b_Komentarz;
            cel.Zal2_2_Komentarz = zrodlo.Zal2_2_Komentarz;
            cel.Zal2_3_Komentarz = zrodlo.Zal2_3_Komentarz;
            cel.Zal2_4_Komentarz = zrodlo.Zal2_4_Komentarz;
            cel.Zal2_5_Komentarz = zrodlo.Zal2_5_Komentarz;
            cel.Zal2_6_Komentarz = zrodlo.Zal2_6_Komentarz;
            cel.Zal2_7_Komentarz = zrodlo.Zal2_7_Komentarz;
            cel.Zal2_8_Komentarz = zrodlo.Zal2_8_Komentarz;
        }

        private static void Kopiuj<T>(List<T> zrodlo, List<T> cel, Dictionary<object, object> kopie)
        {
            // The target's previous rows are dropped, not merged.
            cel.Clear();
            foreach (T pozycja in zrodlo)
            {
                object kopia;
                // A row's first occurrence is cloned, and later occurrences in other lists reuse
                // that clone.
                if (!kopie.TryGetValue(pozycja, out kopia))
                    kopie[pozycja] = kopia = KopiaObiektu(pozycja);
                cel.Add((T)kopia);
            }
        }

        /// <summary>Kopia obiektu z kopiami jego wartości (np. Row tabeli 7); wniosek-rodzic pozostaje ten sam</summary>
        private static object KopiaObiektu(object obiekt)
        {
            // MemberwiseClone is protected, so it is called through reflection. It gives a shallow
            // copy, and the loop below then replaces the reference fields.
            object kopia = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(obiekt, null);
            // GetFields with NonPublic returns only non-public fields, including private ones of
            // the runtime type itself such as auto-property backing fields, but not private fields
            // declared in base classes. Public fields stay shared with the original.
            foreach (FieldInfo pole in obiekt.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                object wartosc = pole.GetValue(obiekt);
                // Class-typed fields are cloned recursively, but not strings or fields declared as
                // CWniosek, so PARENT keeps pointing at the original wniosek. These nested clones
                // do not go through the shared map, so two references to one object inside a row
                // become two separate copies.
                if (wartosc != null && pole.FieldType.IsClass && pole.FieldType != typeof(string) && pole.FieldType != typeof(CWniosek))
                    pole.SetValue(kopia, KopiaObiektu(wartosc));
            }
            return kopia;
        }
    }
}
