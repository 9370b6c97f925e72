namespace Welbetor.LS.CVPP.CVPPSchema
{
    public enum CorrectImageModeEnum
    {
        /// <summary>
        /// Zero is the default value for each of these enums, so an unset field reads as None.
        /// </summary>
        None = 0,
        Dark,
        DarkAndShading
    }

    public enum GeometricCorrectionModeEnum
    {
        None = 0,
        NearestNeighbor,
        Bilinear
    }

    public enum ChannelRegistrationModeEnum
    {
        None = 0,
        CompareBased,
        OpticalGroup
    }

    /// <summary>
    /// Settings of the image correction; the enum names are passed to the correction tool.
    /// </summary>
    [System.Serializable]
    public class CorrectionParameter
    {
        public CorrectImageModeEnum CorrectImageMode { get; set; }
        public GeometricCorrectionModeEnum GeometricCorrectionMode { get; set; }
        public ChannelRegistrationModeEnum ChannelRegistrationMode { get; set; }
        public bool CorrectCrosstalk { get; set; }
    }
}
