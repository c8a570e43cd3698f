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
            int separator = tekst.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            if (separator < 0)
                return true;
            return tekst.Length - separator - CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Length <= 2;
        }
    }
}
