/*
 * Operations hosted by the agent process; the two one-way calls return without waiting for a
 * reply.
 */
using System.ServiceModel;

using AgentSoftware.Api;

namespace AgentSoftware.Api
{
    [ServiceContract]
    public interface IAgentSoftwareService
    {
        [OperationContract]
        OmeroSessionDetails GetOmeroSessionDetails();

        [OperationContract(IsOneWay = true)]
        void BringToFront();

        [OperationContract(IsOneWay = true)]
        void MeasurementComplete(string path);
    }
}
