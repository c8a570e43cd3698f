/*
 * Represents one row of the document list; its flags decide whether it is a task header, an
 * indirect-costs header, or a document under either. CWniosek groups rows with CzyDokument.
 * Payment dates are kept as a list of CDataPozycja and exchanged with spreadsheets as one
 * ';'-joined text in yyyy-MM-dd form. New rows start with the cross-financing and
 * commissioned-task markers set to "N".
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GWOPObj
{
    /// <summary>
    /// Wiersz zestawienia dokumentów (Załącznik 1): nagłówek zadania, nagłówek kosztów pośrednich albo dokument
    /// </summary>
    public class CZestawienieDokumentowPozycja
    {
        private const string FORMAT_DATY = "yyyy-MM-dd";
        private const char SEPARATOR_DAT = ';';

        private List<CDataPozycja> m_DataZaplaty = new List<CDataPozycja>();

        public bool FLAGA_ZADANIE { get; set; }
        public bool FLAGA_ZADANIE_DOKUMENT { get; set; }
        public bool FLAGA_KOSZTY_POSREDNIE_NAGLOWEK { get; set; }
        public bool FLAGA_KOSZTY_POSREDNIE_DOKUMENT { get; set; }
        public bool FLAGA_ZADANIA_ZLECONE_PODSUMOWANIE { get; set; }

        public string ZADANIE_TEKST { get; set; }
        public string NUMER_DOKUMENTU { get; set; }
        public string NUMER_INNY { get; set; }
        public string NAZWA_TOWARU { get; set; }
        public string ZRODLA_FINANSOWANIA { get; set; }

        public decimal? KWOTA_BRUTTO { get; set; }
        public decimal? KWOTA_NETTO { get; set; }
        public decimal? KWOTA_KWAL { get; set; }
        public decimal? KWOTA_VAT { get; set; }

        /// <summary>'T' albo 'N'</summary>
        public string CROSS_FINANCING_2_XLS { get; set; }

        /// <summary>'T' albo 'N'</summary>
        public string ZADANIA_ZLECONE_2_XLS { get; set; }

        public DateTime? DOKUMENT_DATA_WYSTAWIENIA { get; set; }

        public string DOKUMENT_DATA_WYSTAWIENIA_2_XML
        {
            get
            {
                return DOKUMENT_DATA_WYSTAWIENIA.HasValue ?
                    DOKUMENT_DATA_WYSTAWIENIA.Value.ToString(FORMAT_DATY, CultureInfo.InvariantCulture) : String.Empty;
            }
        }

        public List<CDataPozycja> DataZaplaty
        {
            get { return m_DataZaplaty; }
        }

        /// <summary>
        /// Daty zapłaty jako tekst, rozdzielone średnikiem. Zapis zamienia każdą datę (CConvert.StringToDate),
        /// niepoprawna data przerywa zapis wyjątkiem i zostawia poprzednie daty.
        /// </summary>
        public string DATA_ZAPLATY_TEKST_2_XLS
        {
            get
            {
                List<string> daty = new List<string>();
                // Only entries with DATA are written; DATA_OD and DATA_DO never appear in the
                // text, and an empty list gives an empty text.
                foreach (CDataPozycja data in m_DataZaplaty)
                {
                    if (data.DATA.HasValue)
                        daty.Add(data.DATA.Value.ToString(FORMAT_DATY, CultureInfo.InvariantCulture));
                }
                return String.Join(SEPARATOR_DAT.ToString(), daty.ToArray());
            }
            set
            {
                List<CDataPozycja> daty = new List<CDataPozycja>();
                // A null value gives an empty list. Blank parts between separators are skipped, so
                // "a;;b" gives two entries. Dates given as yyyy.MM.dd are read back by the getter
                // as yyyy-MM-dd.
                foreach (string tekst in (value ?? String.Empty).Split(SEPARATOR_DAT))
                {
                    if (tekst.Trim().Length > 0)
                        daty.Add(new CDataPozycja { DATA = GWOPConversion.CConvert.StringToDate(tekst.Trim()) });
                }
                // A new list replaces the old one, so a list taken earlier through DataZaplaty is
                // no longer the row's list.
                m_DataZaplaty = daty;
            }
        }

        public CZestawienieDokumentowPozycja()
        {
            CROSS_FINANCING_2_XLS = "N";
            ZADANIA_ZLECONE_2_XLS = "N";
        }

        internal bool CzyDokument()
        {
            return FLAGA_ZADANIE_DOKUMENT || FLAGA_KOSZTY_POSREDNIE_DOKUMENT;
        }

        public bool EksportujDoExcela()
        {
            // A row carrying no flag, or only the commissioned-tasks summary flag, is not
            // exported.
            return FLAGA_ZADANIE || FLAGA_KOSZTY_POSREDNIE_NAGLOWEK || CzyDokument();
        }
    }

    /// <summary>
    /// Data zapłaty dokumentu (albo okres od-do)
    /// </summary>
    public class CDataPozycja
    {
        public DateTime? DATA { get; set; }
        public DateTime? DATA_OD { get; set; }
        public DateTime? DATA_DO { get; set; }
    }
}
