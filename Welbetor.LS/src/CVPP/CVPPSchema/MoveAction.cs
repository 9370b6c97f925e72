/*
 * Defines a job's move step, which is either a plain copy or move or one that also applies image
 * correction, and converts each to and from LINQ to XML. GetElement builds an element named after
 * the runtime class with the shared fields, and each subclass appends its own children.
 * SetValuesFromXElement reads them back, so the element passed in must already be of the matching
 * kind. PostProcessActionList uses this element name to decide which class to create.
 */
namespace Welbetor.LS.CVPP.CVPPSchema;

using System;
using System.Xml.Linq;

/// <summary>
/// The members MoveAction and CorrectMoveAction share, written as an element named after the class.
/// </summary>
public abstract class MoveActionBase : IMoveAction
{
    public abstract string ActionText { get; }
    public string SourcePath { get; set; }
    public string DestPath { get; set; }
    public bool RemoveSource { get; set; }
    public DateTime? BeginTime { get; set; }
    public DateTime? EndTime { get; set; }
    public StatusEnum Status { get; set; }

    public virtual XElement GetElement(XNamespace ns)
    {
        // An unset time yields a null child, which XElement skips. A missing BeginTime or EndTime
        // therefore reads back as null.
        return new XElement(ns + this.GetType().Name,
            new XElement(ns + "SourcePath", this.SourcePath),
            new XElement(ns + "DestPath", this.DestPath),
            new XElement(ns + "RemoveSource", this.RemoveSource),
            this.BeginTime.HasValue ? new XElement(ns + "BeginTime", this.BeginTime.Value) : null,
            this.EndTime.HasValue ? new XElement(ns + "EndTime", this.EndTime.Value) : null,
            new XElement(ns + "Status", this.Status));
    }

    public virtual void SetValuesFromXElement(XElement element, XNamespace ns)
    {
        this.SourcePath = (string)element.Element(ns + "SourcePath");
        this.DestPath = (string)element.Element(ns + "DestPath");
        // The explicit bool cast throws if RemoveSource is missing. The string and nullable casts
        // return null instead.
        this.RemoveSource = (bool)element.Element(ns + "RemoveSource");
        this.BeginTime = (DateTime?)element.Element(ns + "BeginTime");
        this.EndTime = (DateTime?)element.Element(ns + "EndTime");
        // Enum.Parse throws if Status is missing or is not the name of a StatusEnum member.
        // GetElement writes the member name as text, so a round trip parses.
        this.Status = (StatusEnum)Enum.Parse(typeof(StatusEnum), (string)element.Element(ns + "Status"));
    }
}

/// <summary>
/// Copies (or, with RemoveSource, moves) the files that match FileFilter.
/// </summary>
public class MoveAction : MoveActionBase
{
    public override string ActionText { get { return this.RemoveSource ? "Move" : "Copy"; } }
    public string FileFilter { get; set; }

    public override XElement GetElement(XNamespace ns)
    {
        var element = base.GetElement(ns);
        // FileFilter is added after Status, so it is the last child of the element.
        element.Add(new XElement(ns + "FileFilter", this.FileFilter));
        return element;
    }

    public override void SetValuesFromXElement(XElement element, XNamespace ns)
    {
        base.SetValuesFromXElement(element, ns);
        this.FileFilter = (string)element.Element(ns + "FileFilter");
    }
}

/// <summary>
/// Writes the data corrected by the image correction tool to the destination.
/// </summary>
public class CorrectMoveAction : MoveActionBase
{
    /// <summary>
    /// RemoveSource true gives "Move and Correct"; false gives "Copy and Correct".
    /// </summary>
    public override string ActionText { get { return (this.RemoveSource ? "Move" : "Copy") + " and Correct"; } }
    public CorrectionParameter CorrectSetting { get; set; }

    public override XElement GetElement(XNamespace ns)
    {
        var element = base.GetElement(ns);
        // CorrectSetting must not be null here, because its members are read directly. The four
        // values are nested under one CorrectSetting child and are read back by name.
        element.Add(new XElement(ns + "CorrectSetting",
            new XElement(ns + "CorrectImageMode", this.CorrectSetting.CorrectImageMode),
            new XElement(ns + "GeometricCorrectionMode", this.CorrectSetting.GeometricCorrectionMode),
            new XElement(ns + "ChannelRegistrationMode", this.CorrectSetting.ChannelRegistrationMode),
            new XElement(ns + "CorrectCrosstalk", this.CorrectSetting.CorrectCrosstalk)));
        return element;
    }

    public override void SetValuesFromXElement(XElement element, XNamespace ns)
    {
        base.SetValuesFromXElement(element, ns);
        // If the CorrectSetting child is missing, setting is null and reading its children throws.
        var setting = element.Element(ns + "CorrectSetting");
        this.CorrectSetting = new CorrectionParameter()
        {
            CorrectImageMode = (CorrectImageModeEnum)Enum.Parse(typeof(CorrectImageModeEnum), (string)setting.Element(ns + "CorrectImageMode")),
            GeometricCorrectionMode = (GeometricCorrectionModeEnum)Enum.Parse(typeof(GeometricCorrectionModeEnum), (string)setting.Element(ns + "GeometricCorrectionMode")),
            ChannelRegistrationMode = (ChannelRegistrationModeEnum)Enum.Parse(typeof(ChannelRegistrationModeEnum), (string)setting.Element(ns + "ChannelRegistrationMode")),
            CorrectCrosstalk = (bool)setting.Element(ns + "CorrectCrosstalk"),
        };
    }
}
