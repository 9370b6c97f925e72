/*
 * Lists the analysis devices with their endpoints and logon users, and copies them deeply so that
 * edits to a copy leave the original list untouched.
 */
namespace Welbetor.LS.CVPP.CVPPSchema;

using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class AnalysisDeviceList
{
    public List<AnalysisDevice> DeviceList { get; set; } = new List<AnalysisDevice>();

    public AnalysisDeviceList DeepCopy()
    {
        return new AnalysisDeviceList() { DeviceList = this.DeviceList.Select(x => x.DeepCopy()).ToList() };
    }
}

/// <summary>
/// One analysis device reached over UDP, with the users that can log on to it.
/// </summary>
[Serializable]
public class AnalysisDevice
{
    public string Name { get; set; }
    public string LocalHost { get; set; }
    public int LocalPort { get; set; }
    public string RemoteHost { get; set; }
    public int RemotePort { get; set; }
    public List<LogonUser> LogonUserList { get; set; } = new List<LogonUser>();

    public AnalysisDevice DeepCopy()
    {
        // MemberwiseClone already copies the strings and ports. Only the user list must be
        // rebuilt; otherwise the copy and the original would share the same list and user objects.
        var copy = (AnalysisDevice)this.MemberwiseClone();
        copy.LogonUserList = this.LogonUserList.Select(x => new LogonUser() { Name = x.Name }).ToList();
        return copy;
    }
}

[Serializable]
public class LogonUser
{
    public string Name { get; set; }
}
