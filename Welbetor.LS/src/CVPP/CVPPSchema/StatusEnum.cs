namespace Welbetor.LS.CVPP.CVPPSchema;

/// <summary>
/// Values after Waiting are distinct bits, but Waiting is zero.
/// </summary>
public enum StatusEnum
{
    Waiting = 0x00,
    Working = 0x01,
    Completed = 0x02,
    Aborted = 0x04,
    /// <summary>
    /// Error occured in the processing
    /// </summary>
    Error = 0x08,
}
