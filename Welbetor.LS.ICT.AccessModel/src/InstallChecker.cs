/*
 * Reads SOFTWARE\company\software under HKEY_LOCAL_MACHINE and reports the tool as installed when
 * its IsInstalled value is above zero, returning the Path value through path.
 */
using Microsoft.Win32;
using System.IO;

namespace Welbetor.LS.ICT.AccessModel
{
    //-------------------------------------------------
    // インストールの有無を確認する
    //-------------------------------------------------
    class InstallChecker
    {
        public static bool CheckInstall(string company, string software, out string path)
        {

            // Any missing key returns false with path left null.
            bool result = false;
            path = null;

            using (var softwareKey = Registry.LocalMachine.OpenSubKey("SOFTWARE"))
            {
                if (softwareKey == null) return result;
                using (var companyKey = softwareKey.OpenSubKey(company))
                {
                    if (companyKey == null) return result;
                    using (var appKey = companyKey.OpenSubKey(software))
                    {
                        if (appKey == null) return result;
                        // A missing IsInstalled counts as 0; a value not stored as a DWORD fails
                        // the int cast and throws.
                        result = (int)appKey.GetValue("IsInstalled", 0) > 0;
                        if (result)
                        {
                            // A missing Path value gives an empty string.
                            path = (string)appKey.GetValue("Path", "");
                        }               
                        appKey.Close();
                    }
                    companyKey.Close();
                }
                softwareKey.Close();
            }

            return result;

        }
    }
}
