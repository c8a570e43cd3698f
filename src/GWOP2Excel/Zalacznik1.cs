/*
 * Declares the Zalacznik1Kolumna enumeration, whose thirteen members take the default int values 0
 * through 12 in declaration order.
 */
using GWOPObj;
using GWOPResources;
using System.Windows.Forms;

namespace GWOP2Excel
{
    public enum Zalacznik1Kolumna
    {
        NazwaZadania,
        NumerDokumentu,
        NumerKsiegowyEwidecyjny,
        DataWystawienia,
        DataZaplaty,
        NazwaTowaru,
        CrossFinancing,
        ZadaniaZlecone,
        KwotaBrutto,
        KwotaNetto,
        KwotaWydatkowKwalifikowanych,
        KwotaVat,
        /// <summary>
        /// ZrodlaFinansowania is 12; adding or reordering members shifts later values.
        /// </summary>
        ZrodlaFinansowania

    }
}
