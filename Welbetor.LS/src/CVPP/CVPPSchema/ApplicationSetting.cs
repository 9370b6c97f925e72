/*
 * Holds the application's settings as a tree of plain serializable objects that round-trips
 * through XML. Load and Save hand the whole tree to XMLUtil. DeepCopy writes the tree to memory
 * with XmlSerializer and reads it back, and GetDefaultValueApplicationSetting builds a complete
 * tree of default values. Folder entries are kept in a dictionary while running but are written as
 * a flat list of FolderInfo elements, and one property converts between the two forms.
 */
namespace Welbetor.LS.CVPP.CVPPSchema;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPUtil;

/// <summary>
/// The application setting file. It is read with XmlSerializer, so a file whose root element is
/// not ApplicationSetting makes Load throw.
/// </summary>
[Serializable]
public class ApplicationSetting
{
    public static string File_Name { get { return "ApplicationSetting.xml"; } }

    public ConditionParameter ConditionParameter { get; set; }
    public JobControllerParameter JobControllerParameter { get; set; }
    public EventTrigger EventTrigger { get; set; }
    public SoftwareLogParameter SoftwareLogParameter { get; set; }
    public FolderInfoList FolderInfoList { get; set; }
    public bool VerifyFiles { get; set; }

    public static ApplicationSetting Load(string path)
    {
        return XMLUtil.Load<ApplicationSetting>(path);
    }

    public void Save(string path)
    {
        XMLUtil.SerializeXML(path, this, "", "");
    }

    public ApplicationSetting DeepCopy()
    {
        // The round trip gives a copy that shares no objects with this one. Only what
        // XmlSerializer writes is carried over; FolderInfoDic is rebuilt through the FolderInfos
        // setter.
        var serializer = new XmlSerializer(typeof(ApplicationSetting));
        using (var stream = new MemoryStream())
        {
            serializer.Serialize(stream, this);
            // Rewinds so that Deserialize reads from the start of what was just written. Left at
            // the end, the stream holds no root element and Deserialize throws.
            stream.Position = 0;
            return (ApplicationSetting)serializer.Deserialize(stream);
        }
    }

    public static ApplicationSetting GetDefaultValueApplicationSetting()
    {
        return new ApplicationSetting()
        {
            ConditionParameter = new ConditionParameter()
            {
                RemoveOutputFolder_CopyMode = false,
                CheckDiskSpace = true,
                DiskMarginMB = 1024,
                AnalysisDevices = new AnalysisDeviceList(),
                ValidCorrectImage = false,
                CorrectionImageToolPath = "",
            },
            JobControllerParameter = new JobControllerParameter()
            {
                IsCheckMRFFile = true,
                SuspendMode = SuspendModeEnum.Stop,
                DefaultPostProcessPath = "",
            },
            EventTrigger = new EventTrigger(),
            SoftwareLogParameter = new SoftwareLogParameter()
            {
                LogFolder = Path.Combine(EnvironmentModel.UsersApplicationFolder, "Log"),
                MaxPostProcessLogDateCount = 30,
            },
            FolderInfoList = FolderInfoList.GetDefaultValue(),
            VerifyFiles = false,
        };
    }
}

[Serializable]
public class ConditionParameter
{
    /// <summary>
    /// In copy mode the output folder is deleted before the copy.
    /// </summary>
    public bool RemoveOutputFolder_CopyMode { get; set; }
    public bool CheckDiskSpace { get; set; }
    public int DiskMarginMB { get; set; }
    public AnalysisDeviceList AnalysisDevices { get; set; }
    public bool ValidCorrectImage { get; set; }
    public string CorrectionImageToolPath { get; set; }
}

[Serializable]
public class JobControllerParameter
{
    public bool IsCheckMRFFile { get; set; }
    /// <summary>
    /// Converted by name to MeasurementIPCModel.SuspendMode, so it must hold a named member.
    /// </summary>
    public SuspendModeEnum SuspendMode { get; set; } = SuspendModeEnum.Stop;
    public string DefaultPostProcessPath { get; set; }

    /// <summary>
    /// Background processing priority exists from Windows Vista (NT 6.0) on.
    /// </summary>
    public static bool UsingBackgroundPriority()
    {
        // Windows 7 reports version 6.1, so Major 6 gives true; XP reports 5.1 and gives false.
        // Any non-NT platform, such as Unix under Mono, gives false whatever its version.
        return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
    }
}

/// <summary>
/// Programs started at the steps of a job.
/// </summary>
[Serializable]
public class EventTrigger
{
    /// <summary>
    /// The initializers create each trigger at construction, and XmlSerializer keeps them when the
    /// file omits an element. Callers therefore get a trigger object even from an older file.
    /// </summary>
    public JobTrigger StartJobTrigger { get; set; } = new JobTrigger();
    public JobTrigger EndJobTrigger { get; set; } = new JobTrigger();
    public JobTrigger StartCopyMoveTrigger { get; set; } = new JobTrigger();
    public JobTrigger EndCopyMoveTrigger { get; set; } = new JobTrigger();
    public JobTrigger StartAnalysisTrigger { get; set; } = new JobTrigger();
    public JobTrigger EndAnalysisTrigger { get; set; } = new JobTrigger();
}

[Serializable]
public class JobTrigger
{
    public bool IsValid { get; set; }
    /// <summary>
    /// May contain &lt;MeasurementDataPath&gt;, which is replaced by the data path.
    /// </summary>
    public string Argument { get; set; } = "";
    public string ExecutableFilePath { get; set; } = "";
}

[Serializable]
public class SoftwareLogParameter
{
    public string LogFolder { get; set; }
    public int MaxPostProcessLogDateCount { get; set; }
}

[Serializable]
public class FolderInfoList
{
    /// <summary>
    /// XmlSerializer cannot write a Dictionary, so it is skipped here and carried in the file by
    /// FolderInfos.
    /// </summary>
    [XmlIgnore]
    public Dictionary<string, FolderInfo> FolderInfoDic { get; set; } = new Dictionary<string, FolderInfo>();

    /// <summary>
    /// The file form of FolderInfoDic, keyed by FolderInfo.Key.
    /// </summary>
    [XmlElement("FolderInfo")]
    public FolderInfo[] FolderInfos
    {
        // Builds a new array on each read, in the dictionary's enumeration order. Changing an
        // element's Key afterwards does not re-key the dictionary.
        get { return this.FolderInfoDic.Values.ToArray(); }
        // ToDictionary throws when two FolderInfo entries share a Key or a Key is null, so such a
        // file fails to load rather than dropping entries.
        set { this.FolderInfoDic = value.ToDictionary(x => x.Key); }
    }

    public static FolderInfoList GetDefaultValue()
    {
        var list = new FolderInfoList();
        // Each entry is added under the same string as its Key, so the dictionary matches what the
        // FolderInfos setter would rebuild from the saved file. The two keys differ, so neither
        // Add throws.
        list.FolderInfoDic.Add(FolderInfo.PostProcessFolderKey, new FolderInfo()
        {
            Key = FolderInfo.PostProcessFolderKey,
            ProvisionalFolder = Path.Combine(EnvironmentModel.UsersApplicationFolder, "Data"),
        });
        list.FolderInfoDic.Add(FolderInfo.CorrectedMeasurementDataFolderKey, new FolderInfo()
        {
            Key = FolderInfo.CorrectedMeasurementDataFolderKey,
            ProvisionalFolder = Path.Combine(EnvironmentModel.UsersApplicationFolder, "CorrectedMeasurementData"),
        });
        return list;
    }
}

/// <summary>
/// Key is also the key of the folder in BTSSetting; ProvisionalFolder is used when BTSSetting has none.
/// </summary>
[Serializable]
public class FolderInfo
{
    public static string PostProcessFolderKey { get { return "PostProcessFolder"; } }
    public static string CorrectedMeasurementDataFolderKey { get { return "CorrectedMeasurementDataFolder"; } }

    public string Key { get; set; }
    public string ProvisionalFolder { get; set; }
}
