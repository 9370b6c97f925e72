/*
 * Carries the server host name and logon user for data registration. Any instance set on a
 * CVPPParameter switches registration on, even one holding empty strings.
 */
using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    [Serializable]
    public class DataRegistrationParameter
    {
        /// <summary>
        /// クライアントがログオンしているネットワークドメインの名前
        /// </summary>
        public String ServerHostName { get; set; }

        /// <summary>
        /// ファイルメーカーにデータを登録する際に使用するログオンユーザ名
        /// </summary>
        public String LogonUserName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="serverHostName">目的pathがあるサーバのホスト名</param>
        /// <param name="logonUserName">ファイルメーカーにデータを登録する際に使用するログオンユーザ名</param>
        public DataRegistrationParameter(String serverHostName, String logonUserName)
        {
            this.ServerHostName = serverHostName;
            this.LogonUserName = logonUserName;
        }

        /// <summary>
        /// The parameterless constructor gives empty strings rather than nulls.
        /// </summary>
        public DataRegistrationParameter() : this("", "") { }
    }
}
