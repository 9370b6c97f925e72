/*
 * Outcome codes for AnalysisStart: OK is 0 and Error is 1.
 */
namespace AgentSoftware.Api
{
    public enum AnalysisStartResultCode
    {
        OK = 0,
        Error = 1
    }
}
