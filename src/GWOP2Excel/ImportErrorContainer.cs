/*
 * Gathers the results of an import: per-cell errors and warnings, plus a count and outcome flags
 * that the caller sets. The constructor creates both lists and three lookup tables keyed by
 * Zalacznik1Kolumna, then fills the tables. Every Add method can then turn an int column number
 * into the enum and look up the column label and a fixed error or warning text. Each entry becomes
 * an ImportError holding the row, the column, the message and that looked-up text.
 */
using System.Collections.Generic;


namespace GWOP2Excel
{
    public class ImportErrorContainer
    {
        private int _zaimportowanePozycje;

        private bool _unexpectedError;

        private bool _cancelled;

        /// <summary>
        /// Filled through the AddError overloads. It is public and created by the constructor, so
        /// it is never null after construction unless a caller reassigns it.
        /// </summary>
        public List<ImportError> errorList;

        protected Dictionary<Zalacznik1Kolumna, string> ColumnDescription;

        protected Dictionary<Zalacznik1Kolumna, string> ErrorDictionary;

        protected Dictionary<Zalacznik1Kolumna, string> WarningDictionary;

        private string _errorMessage;

        public List<ImportError> warningList;

        /// <summary>
        /// These four values are only stored here; nothing in the container sets them.
        /// </summary>
        public int ZaimportowanePozycje { get { return _zaimportowanePozycje; } set { _zaimportowanePozycje = value; } }

        public bool UnexpectedError { get { return _unexpectedError; } set { _unexpectedError = value; } }

        public bool Cancelled { get { return _cancelled; } set { _cancelled = value; } }

        public string ErrorMessage { get { return _errorMessage; } set { _errorMessage = value; } }

        /// <summary>
        /// The int is cast to the enum without a range check, and a value with no entry in
        /// ColumnDescription makes the indexer throw KeyNotFoundException. AddError and AddWarning
        /// call this, so they throw the same way.
        /// </summary>
        public string getDescription(int columnNumber)
        {
            Zalacznik1Kolumna col = (Zalacznik1Kolumna)columnNumber;
            return ColumnDescription[col].ToString();
        }

        /// <summary>
        /// Same lookup rule as getDescription, applied to the error texts.
        /// </summary>
        public string getError(int columnNumber)
        {
            Zalacznik1Kolumna col = (Zalacznik1Kolumna)columnNumber;
            return ErrorDictionary[col].ToString();
        }

        /// <summary>
        /// Same lookup rule as getDescription, applied to the warning texts; for ZadaniaZlecone it
        /// returns an empty string.
        /// </summary>
        public string getWarning(int columnNumber)
        {
            Zalacznik1Kolumna col = (Zalacznik1Kolumna)columnNumber;
            return WarningDictionary[col].ToString();
        }

        /// <summary>
        /// errorList has no initializer, so it is null on a fresh instance and this block always
        /// runs. The dictionaries must exist before PopulateDictionaries adds to them.
        /// </summary>
        public ImportErrorContainer()
        {
            if (errorList == null)
            {
                errorList = new List<ImportError>();
                this.warningList = new List<ImportError>();
                this.ColumnDescription = new Dictionary<Zalacznik1Kolumna, string>();
                this.ErrorDictionary = new Dictionary<Zalacznik1Kolumna, string>();
                this.WarningDictionary = new Dictionary<Zalacznik1Kolumna, string>();
                this.PopulateDictionaries();
            }
        }

        /// <summary>
        /// The caller's text becomes Message, the table text becomes Advice, and the column number
        /// is used as given. The lookups run before the list add, so a missing key throws and
        /// nothing is added.
        /// </summary>
        public void AddError(int RowNumber, int ColumnNumber, string exception)
        {
            errorList.Add(new ImportError(RowNumber, ColumnNumber, exception, getError( ColumnNumber), getDescription(ColumnNumber)));
        }

        /// <summary>
        /// When startWithZero is true, the column is shifted down by one before every lookup:
        /// ColumnNumber 5 becomes 4, and the entry stores 4. The row number is not shifted.
        /// </summary>
        public void AddError(int RowNumber, int ColumnNumber, string exception, bool startWithZero)
        {
            ColumnNumber = startWithZero ? ColumnNumber - 1 : ColumnNumber;
            errorList.Add(new ImportError(RowNumber, ColumnNumber, exception, getError(ColumnNumber), getDescription(ColumnNumber)));
        }

        public void AddWarning(int RowNumber, int ColumnNumber, string exception)
        {
            // Warnings store an empty Message; the text shown comes from the warning table and is
            // kept as Advice.
            warningList.Add(new ImportError(RowNumber, ColumnNumber, "", getWarning( ColumnNumber), getDescription(ColumnNumber)));
        }

        public void AddWarning(int RowNumber, int ColumnNumber, string exception, bool startWithZero)
        {
            // Same shift as the matching AddError overload: column 1 with startWithZero true
            // becomes 0.
            ColumnNumber = startWithZero ? ColumnNumber - 1 : ColumnNumber;
            warningList.Add(new ImportError(RowNumber, ColumnNumber, "", getWarning(ColumnNumber), getDescription(ColumnNumber)));
        }


        /// <summary>
        /// Each table gets the same 13 enum keys. Dictionary.Add throws ArgumentException on a
        /// duplicate key, so calling this again on an instance the constructor has already filled
        /// throws on the first line.
        /// </summary>
        public void PopulateDictionaries()
        {
            #region Columns description
            this.ColumnDescription.Add(Zalacznik1Kolumna.NazwaZadania, "Zadanie");
            this.ColumnDescription.Add(Zalacznik1Kolumna.NumerDokumentu, "Numer dokumentu");
            this.ColumnDescription.Add(Zalacznik1Kolumna.NumerKsiegowyEwidecyjny, "Numer księgowy lub ewidencyjny");
            this.ColumnDescription.Add(Zalacznik1Kolumna.DataWystawienia, "Data wystawienia");
            this.ColumnDescription.Add(Zalacznik1Kolumna.DataZaplaty, "Data zapłaty");
            this.ColumnDescription.Add(Zalacznik1Kolumna.NazwaTowaru, "Nazwa towaru/usługi");
            this.ColumnDescription.Add(Zalacznik1Kolumna.CrossFinancing, "Cross-financing");
            this.ColumnDescription.Add(Zalacznik1Kolumna.ZadaniaZlecone, "Zadania zlecone");
            this.ColumnDescription.Add(Zalacznik1Kolumna.KwotaBrutto, "Kwota brutto dokumentu");
            this.ColumnDescription.Add(Zalacznik1Kolumna.KwotaNetto, "Kwota netto dokumentu");
            this.ColumnDescription.Add(Zalacznik1Kolumna.KwotaWydatkowKwalifikowanych, "Kwota wydatków kwalifikowanych");
            this.ColumnDescription.Add(Zalacznik1Kolumna.KwotaVat, "w tym VAT");
            this.ColumnDescription.Add(Zalacznik1Kolumna.ZrodlaFinansowania, "Źródła finansowania");

            #endregion

            #region Errors

            // These texts are shown to the user as advice. The date entries name the expected date
            // pattern, and the two flag columns name the expected 'T' or 'N' values.
            this.ErrorDictionary.Add(Zalacznik1Kolumna.NazwaZadania, "Na liście zestawienia dokumentów nie można znaleźć zadania odpowiadającego temu z pliku Excela. Sprawdź dane.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.NumerDokumentu, "Niepoprawna wartość lub jej brak.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.DataWystawienia, "Nie udało się wstawić daty wystawienia dokumentu - sprawdź, czy wprowadzono ją w formacie 'RRRR.MM.DD'.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.NumerKsiegowyEwidecyjny, "Niepoprawna wartość lub jej brak.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.DataZaplaty, "Nie udało się wstawić daty zapłaty - sprawdź, czy wprowadzono ją w formacie 'RRRR.MM.DD'.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.NazwaTowaru, "Niepoprawna wartość lub jej brak.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.CrossFinancing, "Nie udało się wprowadzić kolumny cross-financing- sprawdż czy wprowadzono ją w formacie 'N' lub 'T'.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.ZadaniaZlecone, "Nie udało się wprowadzić kolumny zadania-zlecone - sprawdź czy wprowadzono ją w formacie 'T' lub 'N'.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.KwotaBrutto, "Kwota brutto powinna być wartością liczbową.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.KwotaNetto, "Kwota netto powinna być wartością liczbową.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.KwotaWydatkowKwalifikowanych, "Kwota wydatków kwalifikowanych powinna być wartością liczbową.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.KwotaVat, "Kwota vat powinna być wartością liczbową.");
            this.ErrorDictionary.Add(Zalacznik1Kolumna.ZrodlaFinansowania, "Brak elementu  w słowniku żródeł finansowania. Popraw w pliku Excel - wartości powinny byc wprowadzone bez spacji, średników, myslników, cudzysłowia itd.");
            #endregion

            #region Warnings
            // Only the four amount columns get a full sentence; the others hold a column label or,
            // for ZadaniaZlecone, an empty string.
            this.WarningDictionary.Add(Zalacznik1Kolumna.NazwaZadania, "Zadanie");
            this.WarningDictionary.Add(Zalacznik1Kolumna.NumerDokumentu, "Numer dokumentu");
            this.WarningDictionary.Add(Zalacznik1Kolumna.NumerKsiegowyEwidecyjny, "Numer księgowy lub ewidencyjny");
            this.WarningDictionary.Add(Zalacznik1Kolumna.DataWystawienia, "Data wystawienia");
            this.WarningDictionary.Add(Zalacznik1Kolumna.DataZaplaty, "Data wystawienia");
            this.WarningDictionary.Add(Zalacznik1Kolumna.NazwaTowaru, "Nazwa towaru/usługi");
            this.WarningDictionary.Add(Zalacznik1Kolumna.CrossFinancing, "cross-financing");
            this.WarningDictionary.Add(Zalacznik1Kolumna.ZadaniaZlecone, "");
            this.WarningDictionary.Add(Zalacznik1Kolumna.KwotaBrutto, "Kwota brutto nie posiada wartości liczbowej lub nie została zdefiniowana.");
            this.WarningDictionary.Add(Zalacznik1Kolumna.KwotaNetto, "Kwota netto nie posiada wartości liczbowej lub nie została zdefiniowana.");
            this.WarningDictionary.Add(Zalacznik1Kolumna.KwotaWydatkowKwalifikowanych, "Kwota wydatków kwalifikowanych nie posiada wartości liczbowej lub nie została zdefiniowana.");
            this.WarningDictionary.Add(Zalacznik1Kolumna.KwotaVat, "Kwota VAT nie posiada wartości liczbowej lub nie została zdefiniowana.");
            this.WarningDictionary.Add(Zalacznik1Kolumna.ZrodlaFinansowania, "Źródła finansowania");

            #endregion
        }
    }
}
