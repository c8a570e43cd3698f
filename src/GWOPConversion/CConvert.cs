/*
 * Parses a trimmed date in exactly yyyy.MM.dd or yyyy-MM-dd form with the invariant culture. Any
 * other text throws a FormatException that quotes the untrimmed input, and a null argument fails
 * at Trim.
 */
using System;
using System.Globalization;

namespace GWOPConversion
{
    public static class CConvert
    {
        /// <summary>Daty w formacie 'RRRR.MM.DD' albo 'RRRR-MM-DD' (tak je zapisuje eksport)</summary>
        private static readonly string[] FORMATY_DATY = new string[] { "yyyy.MM.dd", "yyyy-MM-dd" };

        public static DateTime StringToDate(string tekst)
        {
            DateTime data;
            if (!DateTime.TryParseExact(tekst.Trim(), FORMATY_DATY, CultureInfo.InvariantCulture, DateTimeStyles.None, out data))
                throw new FormatException(String.Format("Niepoprawna data '{0}' - oczekiwany format 'RRRR.MM.DD'.", tekst));
            return data;
        }
    }
}
