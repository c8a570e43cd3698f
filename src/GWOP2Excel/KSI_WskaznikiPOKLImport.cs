namespace GWOP2Excel
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Data;
    using System.Linq;

    using Infragistics.Documents.Excel;
    using GWOPObj;

    /// <summary>
    /// Klasa import wskaźników POKL z pliku KSI
    /// </summary>
    public class KSI_WskaznikiPOKLImport
    {
        /// <summary>
        /// Zero-based cell indexes within a worksheet row.
        /// </summary>
        const int KOLUMNA_NUMER_WNIOSKU = 0;
        const int KOLUMNA_OKRES = 1;
        const int KOLUMNA_PLATNOSC_KONCOWA = 2;
        const int KOLUMNA_NAZWA = 3;
        const int KOLUMNA_WARTOSC_BAZOWA = 4;
        const int KOLUMNA_WARTOSC_DOCELOWA = 5;
        const int KOLUMNA_WARTOSC_OSIAGNIETA = 6;
        const int KOLUMNA_KOD_WSKAZNIKA = 7;

        /// <summary>
        /// Both stay -1 until the first row with an application number, and are passed with the
        /// items on every save.
        /// </summary>
        private int m_headerIndex;
        private int m_wniosekId;

        private List<CWskaznikPOKLPostepRzeczowy> m_wskaznikiToAdd;
        private List<CWskaznikPOKL> m_wskaznikiPOKLToAdd;
        private string m_fileName;
        private CWniosek m_wniosek;
        private System.Data.DataTable m_slownikPOKL;

        private bool m_wskaznikiPOKLImported;


        public KSI_WskaznikiPOKLImport(string fileName, CWniosek wniosek, System.Data.DataTable slownikPOKL)
        {
            this.m_fileName = fileName;
            this.m_slownikPOKL = slownikPOKL;
            this.m_wniosek = wniosek;
            this.m_headerIndex = -1;
            this.m_wniosekId = -1;
            this.m_wskaznikiToAdd = new List<CWskaznikPOKLPostepRzeczowy>();
            this.m_wskaznikiPOKLToAdd = new List<CWskaznikPOKL>();
            this.m_wskaznikiPOKLImported = false;
        }


        /// <summary>
        /// Importuje historię wskaźników POKL
        /// </summary>
        public void ImportHistoriiWskaznikiPOKL()
        {
            Workbook fileWorkbook = null;
            try
            {   //try to open selected file
                fileWorkbook = Workbook.Load(m_fileName);
                //check that it's a valid file by looking for worksheets
                if(fileWorkbook.Worksheets == null || (fileWorkbook.Worksheets != null && fileWorkbook.Worksheets.Count == 0))
                {   //if the file is invalid, throw exception and leave
                    throw new System.Exception();
                }
            }
            catch
            {   //if file cannot be opened - parse exception, indicate error
                // IndicateError always throws, so the code below never runs with a null or empty
                // workbook.
                IndicateError("Nie udało sie otworzyć wskazanego pliku.");
            }

            //start parsing file
            Worksheet worksheet = fileWorkbook.Worksheets[0];
            int currRow = worksheet.Rows.Count + 2;
            if (currRow == 2)
            {   //no rows in file, indicate error
                IndicateError("Wskazany plik nie zawiera żadnych danych.");
            }

            var valNumerWniosku = worksheet.GetCell("A3").Value;
            // A null cell fails. Otherwise only text with a ':' after its first character is
            // compared. The part after the first ':' must equal GetNumerWnioskuLabelText exactly,
            // with no trimming. Text without ':' is not compared.
            if (valNumerWniosku == null || (valNumerWniosku != null && (valNumerWniosku.ToString().IndexOf(":") > 0 && valNumerWniosku.ToString().Substring(valNumerWniosku.ToString().IndexOf(":") + 1) != m_wniosek.GetNumerWnioskuLabelText())))
            {//indicate error
                IndicateError("Numer umowy/decyzji w importowanym pliku, nie zgadza się z numerem bieżacego wniosku.");
            }

            // Data rows start at zero-based row index 5. Earlier rows are not imported.
            for (int i = 5; i < currRow; i++)
            {   //for each row
                ImportRow(worksheet.Rows[i]);
            }

            //save a list of changes to db
            if (m_wskaznikiPOKLToAdd.Count > 0)
            {
                m_wniosek.DodajWskaznikiPOKLLubZaktualizuj(m_wskaznikiPOKLToAdd);
            }
            if (m_wskaznikiToAdd.Count > 0)
            {
                m_wniosek.DodajWskaznikiPOKLPostepRzeczowyLubZaktualizuj(m_wskaznikiToAdd, m_headerIndex, m_headerIndex, false, m_wniosekId);
            }
        }


        private void ImportRow(WorksheetRow row)
        {
            // Apostrophes are doubled so the code stays one literal in the DataTable.Select
            // filter: O'K becomes 'O''K'. Rows whose code is not in the dictionary are skipped
            // without an error.
            string filterstring = string.Format("kod='{0}'", row.Cells[KOLUMNA_KOD_WSKAZNIKA].Value.ToString().Replace("'", "''"));
            DataRow[] foundRow = m_slownikPOKL.Select(filterstring);
            if (foundRow != null && foundRow.Length > 0)
            {   
                string numerWniosku = Convert.ToString(row.Cells[KOLUMNA_NUMER_WNIOSKU].Value);
                // Must run before ImportWskaznikPOKL. A non-empty application number here starts a
                // new header group and flushes the previous one.
                ImportWskaznikPostepRzeczowy(row, foundRow[0], numerWniosku);

                if(!m_wskaznikiPOKLImported && !string.IsNullOrEmpty(numerWniosku) && m_wskaznikiPOKLToAdd.Count == 0 || (string.IsNullOrEmpty(numerWniosku)))
                {   //import only for first row
                    ImportWskaznikPOKL(row, foundRow[0]);
                    return;
                }
                m_wskaznikiPOKLImported = true;
            }
        }

        private bool CheckPriorytetDzialanie(DataRow wskaznikPOKLDic)
        {
            int priorytet = Convert.ToInt32(wskaznikPOKLDic["priorytet"]);
            int dzialanie = Convert.ToInt32(wskaznikPOKLDic["dzialanie"]);
            if(m_wniosek.PRIORYTET != priorytet || m_wniosek.DZIALANIE != dzialanie)
            {
                return false;
            }
            return true;
        }

        private void ImportWskaznikPOKL(WorksheetRow row, DataRow wskaznikPOKLDic)
        {
            if (CheckPriorytetDzialanie(wskaznikPOKLDic))
            {
                CWskaznikPOKL wskaznikPOKL = new CWskaznikPOKL();
                wskaznikPOKL.JednostkaMiary = wskaznikPOKLDic["jednostka"].ToString();
                wskaznikPOKL.Kod = wskaznikPOKLDic["kod"].ToString();
                wskaznikPOKL.Nazwa = wskaznikPOKLDic["name"].ToString();

                wskaznikPOKL.WartoscBazowa = ParseDecimalWithValidation(row.Index, Convert.ToString(row.Cells[KOLUMNA_WARTOSC_BAZOWA].Value), KOLUMNA_WARTOSC_BAZOWA);
                wskaznikPOKL.WartoscDocelowa = ParseDecimalWithValidation(row.Index, Convert.ToString(row.Cells[KOLUMNA_WARTOSC_DOCELOWA].Value), KOLUMNA_WARTOSC_DOCELOWA);

                wskaznikPOKL.Visible = true;

                m_wskaznikiPOKLToAdd.Add(wskaznikPOKL);            
            }
        }

        private void ImportWskaznikPostepRzeczowy(WorksheetRow row, DataRow wskaznikPOKLDic, string numerWniosku)
        {
            CWskaznikPOKLPostepRzeczowy postepRow = null;

            if (!string.IsNullOrEmpty(numerWniosku))
            {
                // A row with a non-empty application number opens a new group. Items gathered for
                // the previous header are saved first, because m_headerIndex and m_wniosekId are
                // replaced below. Rows with an empty number join the current group.
                if (m_wskaznikiToAdd.Count > 0)
                {   //looking for header row has caused modification to db so save changes to items added so far
                    //and reinitialize the list
                    m_wniosek.DodajWskaznikiPOKLPostepRzeczowyLubZaktualizuj(m_wskaznikiToAdd, m_headerIndex, m_headerIndex, false, m_wniosekId);
                }
                //check if this number is already in database
                postepRow = m_wniosek.SprawdzCzyIstniejeWniosek(numerWniosku, DateTime.FromOADate(Convert.ToDouble(row.Cells[KOLUMNA_OKRES].Value.ToString())), ParseBoolWithValidation(row.Index, row.Cells[KOLUMNA_PLATNOSC_KONCOWA].Value.ToString(), KOLUMNA_PLATNOSC_KONCOWA));

                if (postepRow == null)
                {   //if postep row for this numer wniosku hasn't been found in db, add it and find just added item
                    m_wniosek.DodajWniosekPOKL_PostepRzeczowy();
                    // The newly added header is taken as the last element of
                    // Wskazniki_POKLPostepRzeczowy.
                    postepRow = m_wniosek.Wskazniki_POKLPostepRzeczowy[m_wniosek.Wskazniki_POKLPostepRzeczowy.Count - 1];
                    SetBaseWskaznikPostepData(postepRow, row, numerWniosku);
                }
                m_wskaznikiToAdd = new List<CWskaznikPOKLPostepRzeczowy>();
                m_wniosekId = postepRow.WniosekId;
                m_headerIndex = m_wniosek.Wskazniki_POKLPostepRzeczowy.IndexOf(postepRow);
            }


            // Rows outside the project's priority and dzialanie add no item, but a header row for
            // their number is still found or created above.
            if (CheckPriorytetDzialanie(wskaznikPOKLDic))
            {
                CWskaznikPOKLPostepRzeczowy newPostepRow = new CWskaznikPOKLPostepRzeczowy();

                SetBaseWskaznikPostepData(newPostepRow, row, numerWniosku);

                newPostepRow.NumerWnioskuPart1 = m_wniosek.GetNumerWniosku();

                newPostepRow.Kod = row.Cells[KOLUMNA_KOD_WSKAZNIKA].Value.ToString();
                newPostepRow.JednostkaMiary = wskaznikPOKLDic["jednostka"].ToString();
                newPostepRow.Nazwa = wskaznikPOKLDic["name"].ToString();
                newPostepRow.WartoscOsiagnieta = ParseDecimalWithValidation(row.Index, Convert.ToString(row.Cells[KOLUMNA_WARTOSC_OSIAGNIETA].Value), KOLUMNA_WARTOSC_OSIAGNIETA);

                m_wskaznikiToAdd.Add(newPostepRow);
            }           
        }

        private void SetBaseWskaznikPostepData(CWskaznikPOKLPostepRzeczowy postepRow, WorksheetRow row, string numerWniosku)
        {
            // The text after the last '-', so "ABC-12-7" gives "7". With no '-', LastIndexOf gives
            // -1 and the whole string is kept.
            postepRow.NumerWnioskuPart2 = numerWniosku.Substring(numerWniosku.LastIndexOf("-") + 1);

            try
            {
                // The cell holds an OLE Automation date number, so 2.0 becomes 1900-01-01.
                postepRow.WniosekZaOkresDo = DateTime.FromOADate(Convert.ToDouble(row.Cells[KOLUMNA_OKRES].Value.ToString()));
            }
            catch
            {
                IndicateError(String.Format("Nieprawidłowy format daty w wierszu {0}, kolumnie {1}.", row.Index, KOLUMNA_OKRES));
            }

            postepRow.WniosekOPlatnoscKoncowa = ParseBoolWithValidation(row.Index, row.Cells[KOLUMNA_PLATNOSC_KONCOWA].Value.ToString(), KOLUMNA_PLATNOSC_KONCOWA);
        }

        /// <summary>
        /// Accepts TAK or NIE in any case, with surrounding spaces. Anything else throws, so true
        /// is returned only for TAK.
        /// </summary>
        private bool ParseBoolWithValidation (int rowIndex, string strValue, int columnIndex)
        {
            if (!strValue.ToUpperInvariant().Trim().Equals("NIE") && !strValue.ToUpperInvariant().Trim().Equals("TAK"))
            {
                IndicateError(String.Format("Nieprawidłowa wartość w wierszu {0}, kolumnie {1}.", rowIndex, columnIndex));
            }

            if (strValue.ToUpperInvariant().Trim() == "NIE")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null or empty text gives null rather than 0. decimal.TryParse uses the current culture.
        /// Values that fail OMUtils.Utils.CzyDwaZnakiPoPrzecinku throw.
        /// </summary>
        private decimal? ParseDecimalWithValidation(int rowIndex, string strValue, int columnIndex)
        {
            decimal? retVal = null;
            if (!string.IsNullOrEmpty(strValue))
            {
                decimal decimalval = 0;

                if (decimal.TryParse(strValue, out decimalval))
                {
                    if (OMUtils.Utils.CzyDwaZnakiPoPrzecinku(strValue))
                    {
                        retVal = Convert.ToDecimal(strValue);
                    }
                    else 
                    {   //more than 2 fractional digits, can't parse, parse error
                        IndicateError(String.Format("Liczba w wierszu {0} i komórce {1}, posiada więcej niż 2 znaki po przecinku.", rowIndex, columnIndex));
                    }
                }
                else 
                {
                    //parse error
                    IndicateError(String.Format("Nieprawidłowy format wprowadzonej wartości w wierszu {0} i kolumnie {1}.", rowIndex, columnIndex));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Never returns. Callers rely on this to stop after reporting.
        /// </summary>
        private void IndicateError(string message)
        {
            throw new System.Exception(message);
        }
    }
}
