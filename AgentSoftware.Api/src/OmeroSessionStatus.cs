/*
 * Tells whether OmeroSessionDetails describes a live session or an empty one.
 */
namespace AgentSoftware.Api
{
    public enum OmeroSessionStatus
    {
        Active,
        Inactive
    }
}
