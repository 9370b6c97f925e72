/*
 * A single request-reply operation hosted by the analysis process.
 */
using System.ServiceModel;

namespace AgentSoftware.Api
{
    [ServiceContract]
    public interface IAnalysisSoftwareService
    {
        [OperationContract]
        AnalysisStartResult AnalysisStart(string path);
    }
}
