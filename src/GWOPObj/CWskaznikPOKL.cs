/*
 * Two data classes for POKL indicators: the project's indicator values, and the values achieved in
 * each payment application. In the progress list, a row whose Kod is null or empty marks the start
 * of one application. CWniosek relies on CzyNaglowek both to group rows and to find where an
 * application's rows end.
 */
using System;

namespace GWOPObj
{
    /// <summary>
    /// Wskaźnik POKL projektu
    /// </summary>
    public class CWskaznikPOKL
    {
        public string Kod { get; set; }
        public string Nazwa { get; set; }
        public string JednostkaMiary { get; set; }
        public decimal? WartoscBazowa { get; set; }
        public decimal? WartoscDocelowa { get; set; }
        public bool Visible { get; set; }
    }

    /// <summary>
    /// Postęp rzeczowy wskaźnika POKL we wniosku o płatność; wiersz bez kodu jest nagłówkiem wniosku
    /// </summary>
    public class CWskaznikPOKLPostepRzeczowy
    {
        public int WniosekId { get; set; }
        public string NumerWnioskuPart1 { get; set; }
        public string NumerWnioskuPart2 { get; set; }
        public DateTime? WniosekZaOkresDo { get; set; }
        public bool WniosekOPlatnoscKoncowa { get; set; }
        public string Kod { get; set; }
        public string Nazwa { get; set; }
        public string JednostkaMiary { get; set; }
        public decimal? WartoscOsiagnieta { get; set; }

        internal bool CzyNaglowek()
        {
            return String.IsNullOrEmpty(Kod);
        }
    }
}
