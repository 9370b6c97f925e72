using Microsoft.Win32;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    internal class InstallChecker
    {
        public static bool CheckInstall(string company, string software, out string path)
        {
            var retFlag = false;
            path = null;
            using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE", false))
            {
                if (key != null)
                {
                    using (var key1 = key.OpenSubKey(company, false))
                    {
                        if (key1 != null)
                        {
                            using (var key2 = key1.OpenSubKey(software, false))
                            {
                                if (key2 != null)
                                {
                                    retFlag = (int)key2.GetValue("IsInstalled", 0) > 0;
                                    if (retFlag)
                                    {
                                        path = (string)key2.GetValue("Path", "");
                                    }

                                    key2.Close();
                                }
                                else
                                {
                                    return retFlag;
                                }
                            }

                            key1.Close();
                        }
                        else
                        {
                            return retFlag;
                        }
                    }

                    key.Close();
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
