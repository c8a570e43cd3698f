/*
 * Switches the current thread's culture to en-US on construction and restores the saved culture on
 * Dispose, so a using block scopes the change to that thread.
 */
using System;
using System.Threading;
using System.Globalization;

namespace GWOP2Excel
{
    public class ExcelUILanguageHelper : IDisposable
    {
        private CultureInfo m_CurrentCulture;

        public ExcelUILanguageHelper()
        {
            m_CurrentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = m_CurrentCulture;
        }
    }
}
