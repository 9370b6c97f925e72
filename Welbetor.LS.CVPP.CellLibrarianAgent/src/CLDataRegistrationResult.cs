/*
 * Pairs a registration check status with the agent's session details, which are null when the
 * agent could not be reached.
 */
using AgentSoftware.Api;

namespace Welbetor.LS.CVPP.CellLibrarianAgent
{
    public class CLDataRegistrationResult
    {
        public CLDataRegistrationCheckStatus Status { get; set; }
        public OmeroSessionDetails SessionInfo { get; set; }

        public CLDataRegistrationResult(CLDataRegistrationCheckStatus status, OmeroSessionDetails info)
        {
            this.Status = status;
            this.SessionInfo = info;
        }
    }
}
