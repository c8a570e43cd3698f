/*
 * Each property reads an embedded resource named "GWOPResources." plus the file name anew on every
 * access and returns a new byte array. A resource with no such name gives a null stream, and
 * CopyTo then throws.
 */
using System.IO;

namespace GWOPResources
{
    /// <summary>
    /// Szablony plików Excela wbudowane w bibliotekę
    /// </summary>
    public static class Templates
    {
        public static byte[] Zalacznik2Template { get { return Wczytaj("Zalacznik2Template.xls"); } }

        public static byte[] szablonPOKL { get { return Wczytaj("szablonPOKL.xls"); } }

        public static byte[] ZestawienieDokumentowInstytucje { get { return Wczytaj("ZestawienieDokumentowInstytucje.xls"); } }

        private static byte[] Wczytaj(string nazwa)
        {
            using (Stream zasob = typeof(Templates).Assembly.GetManifestResourceStream("GWOPResources." + nazwa))
            using (MemoryStream bufor = new MemoryStream())
            {
                zasob.CopyTo(bufor);
                return bufor.ToArray();
            }
        }
    }
}
