using System.Collections.Generic;

namespace OMDictionaries
{
    /// <summary>
    /// Słownik kodów (np. źródeł finansowania): kod -> nazwa; wypełnia go ten, kto go tworzy
    /// </summary>
    public class CSlownik : Dictionary<string, string>
    {
        /// <summary>
        /// Nazwa elementu o tym kodzie; gdy go nie ma: null albo wyjątek, jeśli wyjatekGdyBrak
        /// </summary>
        public string ELEM(string kod, bool wyjatekGdyBrak)
        {
            string nazwa;
            if (TryGetValue(kod, out nazwa))
                return nazwa;
            if (wyjatekGdyBrak)
                throw new KeyNotFoundException(kod);
            return null;
        }
    }
}
