using System.Globalization;

namespace OMUtils
{
    public static class Utils
    {
        /// <summary>
        /// Czy liczba ma najwyżej dwie cyfry po separatorze dziesiętnym bieżącej kultury
        /// </summary>
        public static bool CzyDwaZnakiPoPrzecinku(string liczba)
        {
            string tekst = liczba.Trim();
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            int indeks = tekst.IndexOf(separator);
            return indeks < 0 || tekst.Length - indeks - separator.Length <= 2;
        }
    }
}
