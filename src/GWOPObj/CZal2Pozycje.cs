/*
 * Row classes for the tables of Attachment 2. Counts are nullable uint pairs for women and men,
 * and every _O total is a read-only property computed through CWniosek.Suma, so totals are never
 * stored. The MSP row of table 5 sums the micro, small and medium rows of its parent application.
 * The table 7 row holds text cells nested as row, Mr/Mp, then K/M/O; Sumuj writes their totals,
 * and SRW is derived from the Mp total and WDW. Table 8 derives efficiency and the realisation
 * degree from its counts.
 */
using System;

namespace GWOPObj
{
    /// <summary>
    /// Tabela 1a: przepływ uczestników projektu (K - kobiety, M - mężczyźni, O - ogółem)
    /// </summary>
    public class CZal2_1aPozycja
    {
        public CWniosek PARENT { get; set; }

        public uint? Rozpoczely_K { get; set; }
        public uint? Rozpoczely_M { get; set; }
        public uint? Rozpoczely_O { get { return CWniosek.Suma(Rozpoczely_K, Rozpoczely_M); } }
        public uint? Zakonczyly_K { get; set; }
        public uint? Zakonczyly_M { get; set; }
        public uint? Zakonczyly_O { get { return CWniosek.Suma(Zakonczyly_K, Zakonczyly_M); } }
        public uint? Przerwaly_K { get; set; }
        public uint? Przerwaly_M { get; set; }
        public uint? Przerwaly_O { get { return CWniosek.Suma(Przerwaly_K, Przerwaly_M); } }
    }

    /// <summary>
    /// Tabela 1: przepływ uczestników projektu w okresie
    /// </summary>
    public class CZal2_1bPozycja : CZal2_1aPozycja
    {
        public CWniosek.Zal2_Okres Okres { get; set; }

        public uint? Powrocily_PoZakonczeniu_K { get; set; }
        public uint? Powrocily_PoZakonczeniu_M { get; set; }
        public uint? Powrocily_PoZakonczeniu_O { get { return CWniosek.Suma(Powrocily_PoZakonczeniu_K, Powrocily_PoZakonczeniu_M); } }
        public uint? Powrocily_PoPrzerwaniu_K { get; set; }
        public uint? Powrocily_PoPrzerwaniu_M { get; set; }
        public uint? Powrocily_PoPrzerwaniu_O { get { return CWniosek.Suma(Powrocily_PoPrzerwaniu_K, Powrocily_PoPrzerwaniu_M); } }
    }

    /// <summary>
    /// Wiersz tabel 2-4: Mr - w okresie rozliczeniowym, Mp - od początku realizacji projektu
    /// </summary>
    public class CZal2_MrMpPozycja
    {
        public uint? Mr_K { get; set; }
        public uint? Mr_M { get; set; }
        public uint? Mr_O { get { return CWniosek.Suma(Mr_K, Mr_M); } }
        public uint? Mp_K { get; set; }
        public uint? Mp_M { get; set; }
        public uint? Mp_O { get { return CWniosek.Suma(Mp_K, Mp_M); } }
    }

    /// <summary>Tabela 2: status uczestników na rynku pracy</summary>
    public class CZal2_2Pozycja : CZal2_MrMpPozycja
    {
        public CWniosek.Zal2_Status Status { get; set; }
        public string Status_Tekst { get; set; }
    }

    /// <summary>Tabela 3: wiek uczestników</summary>
    public class CZal2_3Pozycja : CZal2_MrMpPozycja
    {
        public string Wiek_Tekst { get; set; }
    }

    /// <summary>Tabela 4: wykształcenie uczestników</summary>
    public class CZal2_4Pozycja : CZal2_MrMpPozycja
    {
        public string Wyksztalcenie_Tekst { get; set; }
    }

    /// <summary>
    /// Tabela 5: przedsiębiorstwa objęte wsparciem; wiersz MSP to suma mikro, małych i średnich
    /// </summary>
    public class CZal2_5Pozycja
    {
        private uint? m_Mr;
        private uint? m_Mp;

        public CWniosek PARENT { get; set; }
        public CWniosek.Zal2_Przedsiebiorstwo Przedsiebiorstwo { get; set; }
        public string Przedsiebiorstwo_Tekst { get; set; }

        /// <summary>
        /// For the MSP row a set value is kept in m_Mr, but the getter ignores it and returns the
        /// sum.
        /// </summary>
        public uint? Mr
        {
            get { return Przedsiebiorstwo == CWniosek.Zal2_Przedsiebiorstwo._MSP ? SumaMSP(true) : m_Mr; }
            set { m_Mr = value; }
        }

        public uint? Mp
        {
            get { return Przedsiebiorstwo == CWniosek.Zal2_Przedsiebiorstwo._MSP ? SumaMSP(false) : m_Mp; }
            set { m_Mp = value; }
        }

        /// <summary>
        /// PARENT must be set before an MSP row is read. The MSP row itself is not among the three
        /// summed kinds, so the getters of the summed rows return their stored values and never
        /// call back here. With no such rows the result is null.
        /// </summary>
        private uint? SumaMSP(bool mr)
        {
            uint? suma = null;
            foreach (CZal2_5Pozycja pozycja in PARENT.Pozycje_Zal2_5)
            {
                if (pozycja.Przedsiebiorstwo == CWniosek.Zal2_Przedsiebiorstwo.Mikro
                    || pozycja.Przedsiebiorstwo == CWniosek.Zal2_Przedsiebiorstwo.Male
                    || pozycja.Przedsiebiorstwo == CWniosek.Zal2_Przedsiebiorstwo.Srednie)
                {
                    suma = CWniosek.Suma(suma, mr ? pozycja.Mr : pozycja.Mp);
                }
            }
            return suma;
        }
    }

    /// <summary>
    /// Tabela 7: wskaźnik działania (WDW - wartość docelowa wskaźnika, SRW - stopień realizacji wskaźnika w %)
    /// </summary>
    public class CZal2_6Pozycja
    {
        /// <summary>
        /// Created once with the row, so WDW and the Mr/Mp text properties always read the same
        /// cells.
        /// </summary>
        private CZal2_6Wiersz m_Row = new CZal2_6Wiersz();

        public int Priorytet { get; set; }
        public int Dzialanie { get; set; }
        public int Lp { get; set; }
        public string Nazwa { get; set; }

        /// <summary>Wiersz w tabeli; -1 dla wskaźników użytkownika, zapisywanych pod wskaźnikami działania</summary>
        public int Wiersz { get; set; }

        /// <summary>Wskaźnik użytkownika</summary>
        public bool Dodatkowe { get; set; }

        /// <summary>Wskaźnik podawany tylko ogółem (bez podziału na kobiety i mężczyzn)</summary>
        public bool TylkoO { get; set; }

        /// <summary>Ogółem wpisywane, nie liczone (wartości procentowe)</summary>
        public bool OgolemO { get; set; }

        public bool WartosciProcentoweFlag { get; set; }

        public string SRW { get; set; }

        public CZal2_6Wiersz Row
        {
            get { return m_Row; }
        }

        /// <summary>
        /// Each returns the cell's text as it stands, with nothing computed on read.
        /// </summary>
        public string WDW { get { return Row.WDW.Text; } }
        public string Mr_K { get { return Row.MrMp.Mr.K.Text; } }
        public string Mr_M { get { return Row.MrMp.Mr.M.Text; } }
        public string Mr_O { get { return Row.MrMp.Mr.O.Text; } }
        public string Mp_K { get { return Row.MrMp.Mp.K.Text; } }
        public string Mp_M { get { return Row.MrMp.Mp.M.Text; } }
        public string Mp_O { get { return Row.MrMp.Mp.O.Text; } }

        /// <summary>
        /// A total is written only where both K and M are numbers; otherwise the existing O, e.g.
        /// an imported one, is kept.
        /// </summary>
        public void CalcTotalOnImport()
        {
            Row.MrMp.Mr.Sumuj();
            Row.MrMp.Mp.Sumuj();
        }

        public void WyliczSRW()
        {
            // For rows given only as a total, or with totals entered as percentages, O is entered
            // directly and must not be recomputed.
            if (!TylkoO && !OgolemO)
            {
                CalcTotalOnImport();
            }
            // SRW is the Mp total over WDW times 100, rounded to two places; e.g. 45 over 60 gives
            // 75. If either value is not a number, or WDW is zero, SRW keeps its previous value.
            if (Row.MrMp.Mp.O.CzyLiczba() && Row.WDW.CzyLiczba() && Row.WDW.Number.Value != 0)
            {
                SRW = Math.Round(Row.MrMp.Mp.O.Number.Value / Row.WDW.Number.Value * 100, 2).ToString();
            }
        }
    }

    public class CZal2_6Wiersz
    {
        private CWniosek.Value6 m_WDW = new CWniosek.Value6();
        private CZal2_6MrMp m_MrMp = new CZal2_6MrMp();

        public CWniosek.Value6 WDW { get { return m_WDW; } }
        public CZal2_6MrMp MrMp { get { return m_MrMp; } }
    }

    public class CZal2_6MrMp
    {
        private CZal2_6KMO m_Mr = new CZal2_6KMO();
        private CZal2_6KMO m_Mp = new CZal2_6KMO();

        public CZal2_6KMO Mr { get { return m_Mr; } }
        public CZal2_6KMO Mp { get { return m_Mp; } }
    }

    public class CZal2_6KMO
    {
        private CWniosek.Value6 m_K = new CWniosek.Value6();
        private CWniosek.Value6 m_M = new CWniosek.Value6();
        private CWniosek.Value6 m_O = new CWniosek.Value6();

        public CWniosek.Value6 K { get { return m_K; } }
        public CWniosek.Value6 M { get { return m_M; } }
        public CWniosek.Value6 O { get { return m_O; } }

        /// <summary>O = K + M, gdy obie są liczbami</summary>
        internal void Sumuj()
        {
            // If either part is not a number, O is left untouched. The text is written with the
            // current culture's number format.
            if (K.CzyLiczba() && M.CzyLiczba())
            {
                O.Type = CWniosek.Type6.Numeric;
                O.Number = K.Number + M.Number;
                O.Text = O.Number.ToString();
            }
        }
    }

    /// <summary>
    /// Tabela 6: przedsiębiorstwa, które otrzymały wsparcie (MSP)
    /// </summary>
    public class CZal2_7Pozycja
    {
        public decimal Mikro { get; set; }
        public decimal Male { get; set; }
        public decimal Srednie { get; set; }

        /// <summary>
        /// The fields are non-nullable decimals, so unset parts count as 0.
        /// </summary>
        public decimal Ogolem_MSP
        {
            get { return Mikro + Male + Srednie; }
        }
    }

    /// <summary>
    /// Tabela 8: efektywność zatrudnieniowa grupy docelowej (wartości procentowe jako liczby procent)
    /// </summary>
    public class CZal2_8Pozycja
    {
        public int Priorytet { get; set; }
        public int Dzialanie { get; set; }
        public int Lp { get; set; }
        public string GrupaDocelowa { get; set; }

        /// <summary>Wartość docelowa w procentach ("50", "50%") albo "nie określono"</summary>
        public string WartoscDocelowaText { get; set; }

        public uint? Zakonczyly_K { get; set; }
        public uint? Zakonczyly_M { get; set; }
        public uint? Zakonczyly_O { get { return CWniosek.Suma(Zakonczyly_K, Zakonczyly_M); } }
        public uint? Kontynuuja_K { get; set; }
        public uint? Kontynuuja_M { get; set; }
        public uint? Kontynuuja_O { get { return CWniosek.Suma(Kontynuuja_K, Kontynuuja_M); } }
        public decimal? Efektywnosc_K { get; set; }
        public decimal? Efektywnosc_M { get; set; }

        public decimal? Efektywnosc_O
        {
            get
            {
                // Null when either total is missing or nobody finished. Otherwise it is continuing
                // over finished times 100, rounded to two places; totals of 3 and 4 give 75. The K
                // and M efficiencies are plain settable values, not computed.
                if (!Kontynuuja_O.HasValue || !Zakonczyly_O.HasValue || Zakonczyly_O.Value == 0)
                    return null;
                return Math.Round((decimal)Kontynuuja_O.Value / Zakonczyly_O.Value * 100, 2);
            }
        }

        public string StopienRealizacjiWskaznikaText
        {
            get
            {
                decimal wdw;
                // A trailing '%' is stripped before parsing with the current culture, so "50" and
                // "50%" both give 50, while "nie określono" fails to parse and gives an empty
                // text. Efficiency 75 against 50 gives 150. A zero target also gives an empty
                // text.
                if (!Efektywnosc_O.HasValue || WartoscDocelowaText == null
                    || !Decimal.TryParse(WartoscDocelowaText.TrimEnd('%'), out wdw) || wdw == 0)
                    return String.Empty;
                return Math.Round(Efektywnosc_O.Value / wdw * 100, 2).ToString();
            }
        }
    }
}
