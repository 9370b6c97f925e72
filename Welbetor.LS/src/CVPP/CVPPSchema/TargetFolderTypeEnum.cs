/*
 * Target folder kinds: BTSData is zero, and each later value is a distinct power of two.
 */
namespace Welbetor.LS.CVPP.CVPPSchema;


public enum TargetFolderTypeEnum
{
    BTSData = 0x00,
    MeasurementData = 0x01,
    User = 0x02,
    Schedule = 0x04,
    Plate = 0x08,
}
