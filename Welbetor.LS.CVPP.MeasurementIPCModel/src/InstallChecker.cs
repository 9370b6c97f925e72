/*
 * Reads the install record under HKLM\SOFTWARE\<company>\<software>. The software counts as
 * installed when its IsInstalled value is above zero, and then the Path value gives its folder. A
 * missing key at any level returns false with path null.
 */
using Microsoft.Win32;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    internal class InstallChecker
    {
        public static bool CheckInstall(string company, string software, out string path)
        {
            var retFlag = false;
            path = null;
            // Keys are opened read-only, in the registry view this process uses by default.
            using (var softwareKey = Registry.LocalMachine.OpenSubKey("SOFTWARE", false))
            {
                if (softwareKey != null)
                {
                    using (var companyKey = softwareKey.OpenSubKey(company, false))
                    {
                        if (companyKey != null)
                        {
                            using (var appKey = companyKey.OpenSubKey(software, false))
                            {
                                if (appKey != null)
                                {
                                    // The cast expects an integer (DWORD) value. A missing value
                                    // reads as the default 0; a value stored as another type makes
                                    // the cast throw, and nothing here catches it.
                                    retFlag = (int)appKey.GetValue("IsInstalled", 0) > 0;
                                    if (retFlag)
                                    {
                                        // A missing Path gives an empty string rather than null,
                                        // so callers check the folder themselves, as
                                        // CVPPRefObjectAccessor does with File.Exists.
                                        path = (string)appKey.GetValue("Path", "");
                                    }

                                    appKey.Close();
                                }
                                else
                                {
                                    return retFlag;
                                }
                            }

                            companyKey.Close();
                        }
                        else
                        {
                            return retFlag;
                        }
                    }

                    softwareKey.Close();
                }
                else
                {
                    return retFlag;
                }
            }

            return retFlag;
        }
    }
}
