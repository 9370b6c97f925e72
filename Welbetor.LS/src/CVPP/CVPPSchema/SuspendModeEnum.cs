/*
 * Two suspend modes numbered from 1, so the default value 0 matches neither.
 */
namespace Welbetor.LS.CVPP.CVPPSchema;

public enum SuspendModeEnum
{
    Stop = 1,
    BackgroundPriority = 2
}
