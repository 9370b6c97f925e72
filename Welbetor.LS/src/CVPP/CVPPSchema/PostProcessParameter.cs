/*
 * Describes the per-folder parameter file that decides which post-process steps a job runs and
 * with which settings; it is saved with XmlSerializer through XMLUtil. GetDefaultValue gives a
 * setup that only moves data, Load reads a file back, and Save writes one after creating its
 * folder. The small setting classes carry the move, analysis and registration details.
 */
namespace Welbetor.LS.CVPP.CVPPSchema;

using System;
using System.Collections.Generic;
using System.IO;
using Welbetor.LS.CVPP.CVPPUtil;

/// <summary>
/// The post-process parameter file (*.ppp): which actions a job runs and their settings.
/// </summary>
[Serializable]
public class PostProcessParameter
{
    public static string File_Extension { get { return ".ppp"; } }

    public bool DoMoveMeasurementData { get; set; }
    public bool DoCorrectImage { get; set; }
    public bool ToAnalysisSoft { get; set; }
    public MoveSetting MoveSetting { get; set; }
    public CorrectionParameter CorrectSetting { get; set; }
    public AnalysisSoftActionSetting AnalysisSoftActionSetting { get; set; }
    /// <summary>
    /// Null means the job registers no data.
    /// </summary>
    public DataRegistrationActionSetting DataRegistrationActionSetting { get; set; }

    public static PostProcessParameter GetDefaultValue()
    {
        // Only the move step is switched on. DataRegistrationActionSetting stays null, and the
        // move settings start from their own defaults: filter *.* and an empty destination.
        return new PostProcessParameter()
        {
            DoMoveMeasurementData = true,
            DoCorrectImage = false,
            ToAnalysisSoft = false,
            MoveSetting = new MoveSetting(),
            CorrectSetting = new CorrectionParameter(),
            AnalysisSoftActionSetting = new AnalysisSoftActionSetting(),
        };
    }

    public static PostProcessParameter Load(string path)
    {
        return XMLUtil.Load<PostProcessParameter>(path);
    }

    public void Save(string path)
    {
        // The parent folder is created first so that a new location can be written.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        XMLUtil.SerializeXML(path, this, "", "");
    }
}

[Serializable]
public class MoveSetting
{
    public bool RemoveSource { get; set; }
    /// <summary>
    /// The default *.* matches every file name.
    /// </summary>
    public string FileFilter { get; set; } = "*.*";
    public string DestFolder { get; set; } = "";
    /// <summary>
    /// The rank of the input path that the destination folder replaces.
    /// </summary>
    public TargetFolderTypeEnum TargetInfo { get; set; } = TargetFolderTypeEnum.MeasurementData;
}

[Serializable]
public class AnalysisSoftActionSetting
{
    public AnalysisActionTypeEnum ActionType { get; set; } = AnalysisActionTypeEnum.Analysis;
    /// <summary>
    /// The list starts empty, not null, so callers can add protocols without a null check.
    /// </summary>
    public List<AnalysisProtocol> ProtocolList { get; set; } = new List<AnalysisProtocol>();
}

[Serializable]
public class AnalysisProtocol
{
    public string Name { get; set; }
}

[Serializable]
public class DataRegistrationActionSetting
{
    public string ServerHostName { get; set; }
    public string LogonUserName { get; set; }
}
