namespace Welbetor.LS.CVPP.CVPPSchema;

using System;
using System.Collections.Generic;
using System.IO;
using Welbetor.LS.CVPP.CVPPUtil;

/// <summary>
/// The work list file: the measurement folders waiting for or finished with post-processing.
/// </summary>
[Serializable]
public class PostProcessWorkList
{
    public static string File_Name { get { return "PostProcessWorkList.xml"; } }

    public List<TargetFolder> TargetFolderList { get; set; } = new List<TargetFolder>();

    /// <summary>
    /// The key given to the last added job; the next job gets the following one.
    /// </summary>
    public int LastUsingKey { get; set; }

    /// <summary>
    /// On the first start there is no file yet, and the list starts empty.
    /// </summary>
    public static PostProcessWorkList Load(string path)
    {
        if (!File.Exists(path))
        {
            return new PostProcessWorkList();
        }
        return XMLUtil.Load<PostProcessWorkList>(path);
    }

    public void Save(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        XMLUtil.SerializeXML(path, this, "", "");
    }
}

[Serializable]
public class TargetFolder : ICloneable
{
    public int Key { get; set; }
    public string Path { get; set; }
    public DateTime DateTime { get; set; }
    public StatusEnum Status { get; set; }

    public object Clone()
    {
        return this.MemberwiseClone();
    }
}
