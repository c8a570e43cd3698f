/*
 * Checks that the template lookup in the Template folder beside the assembly gives either a full
 * path or an empty string, and that ExcelUILanguageHelper holds the thread culture at en-US only
 * until it is disposed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace GWOP2Excel.Tests
{
    public class HelperTests
    {
        [Fact]
        public void NazwaSzablonuFindsAFileInTheTemplateFolderBesideTheAssembly()
        {
            string folder = Path.Combine(Path.GetDirectoryName(typeof(Helper).Assembly.Location), "Template");
            // Creates the folder when the build output has none.
            Directory.CreateDirectory(folder);
            string szablon = Path.Combine(folder, "szablon_testowy.xls");
            File.WriteAllBytes(szablon, GWOPResources.Templates.szablonPOKL);
            try
            {
                Assert.Equal(szablon, Helper.NazwaSzablonu("szablon_testowy.xls"));
                Assert.Equal(String.Empty, Helper.NazwaSzablonu("brak.xls"));
            }
            finally
            {
                // Removed in finally, so a failed assertion leaves no template behind for later
                // runs.
                File.Delete(szablon);
            }
        }

        [Fact]
        public void ExcelUILanguageHelperSetsEnglishWhileItLives()
        {
            CultureInfo poprzednia = Thread.CurrentThread.CurrentCulture;
            // pl-PL differs from en-US, so both the switch and the restore can be observed.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");

            using (new ExcelUILanguageHelper())
            {
                Assert.Equal("en-US", Thread.CurrentThread.CurrentCulture.Name);
            }

            Assert.Equal("pl-PL", Thread.CurrentThread.CurrentCulture.Name);
            Thread.CurrentThread.CurrentCulture = poprzednia;
        }
    }
}
