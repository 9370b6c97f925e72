/*
 * Identifies analysis software by device name and logon user name, and serves as the key type of
 * the protocol map. The hash combines both strings, with a null string counting as zero. A
 * dictionary built without a comparer, like ProtocolDict, compares keys through the default struct
 * equality, field by field. The IEqualityComparer members here only take effect when an instance
 * is passed as a comparer.
 */
namespace Welbetor.LS.CVPP.CVPPModel
{
    public struct AnalysisSoftInfo : System.Collections.Generic.IEqualityComparer<AnalysisSoftInfo>
    {
        /// <summary>
        /// 装置名
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        /// <summary>
        /// ログオンユーザー名
        /// </summary>
        public string LogonUserName
        {
            get { return logonUserName; }
            set { logonUserName = value; }
        }

        private string deviceName;

        private string logonUserName;

        /// <summary>
        /// 装置名とユーザー名から生成します。
        /// </summary>
        /// <param name="deviceName">装置名</param>
        /// <param name="logonUserName">ユーザー名</param>
        public AnalysisSoftInfo(string deviceName, string logonUserName)
        {
            this.deviceName = deviceName;
            this.logonUserName = logonUserName;
        }

        public override int GetHashCode()
        {
            int hash1 = (this.deviceName == null) ? 0 : this.deviceName.GetHashCode();
            int hash2 = (this.logonUserName == null) ? 0 : this.logonUserName.GetHashCode();
            // XOR makes swapped names collide, e.g. device "A" with user "B" hashes the same as
            // device "B" with user "A". Two equal non-null names cancel to 0.
            return hash1 ^ hash2;
        }

        public bool Equals(AnalysisSoftInfo x, AnalysisSoftInfo y)
        {
            // Compares the two arguments, not this instance, using ordinal string equality, so
            // case matters.
            return x.DeviceName == y.DeviceName && x.LogonUserName == y.LogonUserName;
        }

        public int GetHashCode(AnalysisSoftInfo obj)
        {
            // Delegates to the instance override, so comparer hashing and dictionary hashing
            // agree.
            return obj.GetHashCode();
        }
    }
}
