/*
 * A session snapshot sent over the service, either inactive with empty fields or active with a
 * user name, server host and port.
 */
using System.Runtime.Serialization;

namespace AgentSoftware.Api
{
    [DataContract]
    public class OmeroSessionDetails
    {
        /// <summary>
        /// Used when there is no session, so UserName and ServerHostName stay null and ServerPort
        /// stays 0.
        /// </summary>
        public OmeroSessionDetails()
        {
            Status = OmeroSessionStatus.Inactive;
        }

        public OmeroSessionDetails(string userName, string serverHostName, int serverPort)
        {
            Status = OmeroSessionStatus.Active;
            UserName = userName;
            ServerHostName = serverHostName;
            ServerPort = serverPort;
        }

        /// <summary>
        /// The data contract serializer can still fill these private setters on the receiving side.
        /// </summary>
        [DataMember]
        public OmeroSessionStatus Status { get; private set; }

        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public string ServerHostName { get; private set; }

        [DataMember]
        public int ServerPort { get; private set; }

        public override string ToString()
        {
            return string.Format("Session status? {0} Username: '{1}' Server hostname: '{2}' Server port: {3}", Status, UserName, ServerHostName, ServerPort);
        }
    }
}
