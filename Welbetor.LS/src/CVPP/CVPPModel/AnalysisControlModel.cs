/*
 * Holds the lookup tables for analysis software and devices: a map from each software entry to the
 * protocols it offers, and a flat device list. Both start empty. Each finder queries one table by
 * name. It returns null if that collection has been set to null, and throws
 * InvalidOperationException for a null or empty name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace Welbetor.LS.CVPP.CVPPModel
{
    public class AnalysisControlModel
    {
        public Dictionary<AnalysisSoftInfo, List<AnalysisProtocolInfo>> ProtocolDict { get; set; }

        public List<AnalysisDevice> AnalysisDevices { get; set; }

        public AnalysisControlModel()
        {
            this.ProtocolDict = new Dictionary<AnalysisSoftInfo, List<AnalysisProtocolInfo>>();
            this.AnalysisDevices = new List<AnalysisDevice>();
        }

        public IEnumerable<AnalysisSoftInfo> GetAnalysisSoftInfoFromProtocolName(string protocolName)
        {
            if (this.ProtocolDict == null) { return null; }
            if (string.IsNullOrEmpty(protocolName)) { throw new InvalidOperationException("The protocol name is emtpy or null."); }

            // This is a deferred LINQ query, so it runs again each time it is enumerated and sees
            // later changes to ProtocolDict. It yields every key whose protocol list contains an
            // entry with that Name, or an empty sequence.
            return this.ProtocolDict.Where(x => x.Value.Exists(y => y.Name == protocolName)).Select(y => y.Key);
        }

        public AnalysisDevice GetAnalysisDeviceFromDeviceName(string deviceName)
        {
            if (this.AnalysisDevices == null) { return null;}
            if (string.IsNullOrEmpty(deviceName)) { throw new InvalidOperationException("The device name is emtpy or null."); }

            // SingleOrDefault returns null when no device matches, and throws
            // InvalidOperationException if two devices share the name.
            return this.AnalysisDevices.SingleOrDefault(x => x.Name == deviceName);
        }
    }
}
