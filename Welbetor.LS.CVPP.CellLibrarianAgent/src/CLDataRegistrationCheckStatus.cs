/*
 * Possible outcomes of a data-registration check: one per failed check, plus OK.
 */
namespace Welbetor.LS.CVPP.CellLibrarianAgent
{
    public enum CLDataRegistrationCheckStatus
    {
        AgentSoftwareIsNotRunning,
        LogoutFromAgentSoftware,
        ServerNameDoesNotMatch,
        UserNameDoesNotMatch,
        DataPathIsNotInServer,
        OK
    }
}
