namespace Welbetor.LS.CVPP.CVPPSchema;

/// <summary>
/// Values are fixed integers, so their numbers matter wherever they are stored.
/// </summary>
public enum LogLevelEnum
{
    /// <summary>
    /// Information Event
    /// </summary>
    Information = 0,
    /// <summary>
    /// Warning Event
    /// </summary>
    Warning = 1,
    /// <summary>
    /// Error Event
    /// </summary>
    Error = 2,
}
