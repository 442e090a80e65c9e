/*
 * Declares Shlwapi's AssocQueryString, which writes a file-association string into a caller buffer
 * sized through pcchOut.
 */
namespace MMO
{
    using System.Runtime.InteropServices;
    using System.Text;

    class Shlwapi
    {
        [DllImport("Shlwapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint AssocQueryString(ASSOCF flags, ASSOCSTR str, string pszAssoc, string pszExtra, [Out] StringBuilder pszOut, [In, Out] ref uint pcchOut);
    }
}
