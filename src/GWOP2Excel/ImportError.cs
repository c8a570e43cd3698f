/*
 * Holds one import problem: the row, the column as a Zalacznik1Kolumna, the message, an advice
 * text and a column label. The constructor sets all of them, and each can be changed later through
 * its property.
 */
namespace GWOP2Excel
{
    public class ImportError
    {
        private Zalacznik1Kolumna _column;

        private int _rowNumber;

        private string _message;

        private string _advice;

        private string _columnName;

        public Zalacznik1Kolumna Column { get { return _column; } set { _column = value; } }

        public int RowNumber { get { return _rowNumber; } set { _rowNumber = value; } }

        public string Message { get { return _message; } set { _message = value; } }

        public string Advice { get { return _advice; } set { _advice = value; } }

        public string ColumnName { get { return _columnName; } set { _columnName = value; } }

        public ImportError(int rowNumber, int columnNumber, string error, string adv, string desc)
        {
            RowNumber = rowNumber;
            ColumnName = desc;
            // The cast does not check that columnNumber matches a defined enum member, so any int
            // is stored as given.
            Column = (Zalacznik1Kolumna)columnNumber;
            Advice = adv;
            Message = error;
        }
    }
}
