/*
 * Reads and writes a job's PostProcess.xml with LINQ to XML under one fixed namespace.
 * GetDefaultValue creates a new Waiting job, and AddLog appends entries and may set
 * LastErrorMessage. Save builds the whole tree, including the actions and the log. Load parses it
 * back through PostProcessActionList, SendAnalysisAction, DataRegistrationAction and
 * PostProcessLog, each of which owns its element shape. Element names must match on both sides,
 * and optional parts are left out when null.
 */
namespace Welbetor.LS.CVPP.CVPPSchema;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Welbetor.LS.CVPP.CVPPUtil;

/// <summary>
/// The job file written into each measurement folder: the job's paths, state, actions and log.
/// It is written through XElement, like IMoveAction.
/// </summary>
public class PostProcess
{
    public static string File_Name { get { return "PostProcess.xml"; } }

    /// <summary>
    /// Job keys run from 1 to this value and then start again at 1.
    /// </summary>
    public static int Max_Key_Value { get { return 99999; } }

    /// <summary>
    /// Load and Save both build element names from this namespace, so a file written under one
    /// value cannot be read under another.
    /// </summary>
    public static XNamespace Default_Namespace { get { return "http://www.welbetor.co.jp/CVPP/CVPPSchema/1.0"; } }

    public int Key { get; set; }
    public string InputPath { get; set; }
    public string OutputPath { get; set; }
    /// <summary>
    /// The parameter file name, relative to InputPath.
    /// </summary>
    public string ParameterPath { get; set; }
    public StatusEnum Status { get; set; }
    public DateTime EntryTime { get; set; }
    public DateTime? BeginTime { get; set; }
    public DateTime? EndTime { get; set; }
    public string LastErrorMessage { get; set; }
    /// <summary>
    /// Save calls GetElement on this directly, so it must not be null at save time. GetDefaultValue
    /// and Load always set it.
    /// </summary>
    public PostProcessActionList PostProcessActionList { get; set; }
    /// <summary>
    /// AddLog and Save both use this list directly. GetDefaultValue and Load always set it to a
    /// list, which may be empty.
    /// </summary>
    public List<PostProcessLog> PostProcessLogList { get; set; }

    /// <summary>
    /// Key, the paths and every time except EntryTime are left unset, so Key stays 0 until the
    /// caller assigns one.
    /// </summary>
    public static PostProcess GetDefaultValue()
    {
        return new PostProcess()
        {
            Status = StatusEnum.Waiting,
            EntryTime = DateTime.Now,
            LastErrorMessage = "",
            PostProcessActionList = new PostProcessActionList(),
            PostProcessLogList = new List<PostProcessLog>(),
        };
    }

    public void AddLog(LogLevelEnum level, string title, string message)
    {
        this.AddLog(level, title, message, true);
    }

    /// <summary>
    /// A warning or an error also becomes LastErrorMessage unless isUpdateLastMessage is false.
    /// </summary>
    public void AddLog(LogLevelEnum level, string title, string message, bool isUpdateLastMessage)
    {
        this.PostProcessLogList.Add(new PostProcessLog() { DateTime = DateTime.Now, Level = level, Title = title, Message = message });
        // Information entries never touch LastErrorMessage. For example, AddLog(Warning, t, m)
        // sets LastErrorMessage to m, while a later Information entry leaves it unchanged.
        if (isUpdateLastMessage && level != LogLevelEnum.Information)
        {
            this.LastErrorMessage = message;
        }
    }

    public TargetFolder CreateTargetFolder()
    {
        // The work-list item takes only Key, InputPath, EntryTime and Status. Later changes to
        // this job are not reflected in it.
        return new TargetFolder() { Key = this.Key, Path = this.InputPath, DateTime = this.EntryTime, Status = this.Status };
    }

    public static PostProcess Load(string path)
    {
        return Load(path, true);
    }

    /// <summary>
    /// With isLoadLog false the log entries in the file are skipped and the job starts with an
    /// empty log.
    /// </summary>
    public static PostProcess Load(string path, bool isLoadLog)
    {
        XNamespace ns = Default_Namespace;
        // XElement.Load throws on a missing file or malformed XML. The explicit int and DateTime
        // casts and Enum.Parse below throw when Key, EntryTime or Status is missing.
        XElement root = XElement.Load(path);
        var postProcess = new PostProcess()
        {
            Key = (int)root.Element(ns + "Key"),
            InputPath = (string)root.Element(ns + "InputPath"),
            OutputPath = (string)root.Element(ns + "OutputPath"),
            ParameterPath = (string)root.Element(ns + "ParameterPath"),
            Status = (StatusEnum)Enum.Parse(typeof(StatusEnum), (string)root.Element(ns + "Status")),
            EntryTime = (DateTime)root.Element(ns + "EntryTime"),
            BeginTime = (DateTime?)root.Element(ns + "BeginTime"),
            EndTime = (DateTime?)root.Element(ns + "EndTime"),
            LastErrorMessage = (string)root.Element(ns + "LastErrorMessage"),
            PostProcessActionList = PostProcessActionList.FromElement(root.Element(ns + "PostProcessActionList"), ns),
            PostProcessLogList = new List<PostProcessLog>(),
        };
        // When the log is loaded, the PostProcessLogList element must exist, because Elements is
        // called on it directly.
        if (isLoadLog)
        {
            postProcess.PostProcessLogList = root.Element(ns + "PostProcessLogList").Elements(ns + "PostProcessLog").Select(x => PostProcessLog.FromElement(x, ns)).ToList();
        }
        return postProcess;
    }

    public void Save(string path)
    {
        XNamespace ns = Default_Namespace;
        // Child order here is the element order in the file. Unset times produce null children,
        // which XElement leaves out. A null LastErrorMessage is written as an empty element and so
        // reads back as an empty string. DateTime values are written in the XML round-trip format
        // that the casts in Load parse.
        var root = new XElement(ns + "PostProcess",
            new XElement(ns + "Key", this.Key),
            new XElement(ns + "InputPath", this.InputPath),
            new XElement(ns + "OutputPath", this.OutputPath),
            new XElement(ns + "ParameterPath", this.ParameterPath),
            new XElement(ns + "Status", this.Status),
            new XElement(ns + "EntryTime", this.EntryTime),
            this.BeginTime.HasValue ? new XElement(ns + "BeginTime", this.BeginTime.Value) : null,
            this.EndTime.HasValue ? new XElement(ns + "EndTime", this.EndTime.Value) : null,
            new XElement(ns + "LastErrorMessage", this.LastErrorMessage),
            this.PostProcessActionList.GetElement(ns),
            new XElement(ns + "PostProcessLogList", this.PostProcessLogList.Select(x => x.GetElement(ns))));
        // The parent folder is created first so that Save can write to a new location.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        XMLUtil.SerializeXML(path, root);
    }
}

/// <summary>
/// The actions of a job: one move or correct-move, data registration, then the analysis requests.
/// </summary>
public class PostProcessActionList
{
    /// <summary>
    /// Holds either a MoveAction or a CorrectMoveAction. When it is null, GetElement writes no move
    /// element.
    /// </summary>
    public IMoveAction MoveAction { get; set; }
    public List<SendAnalysisAction> SendAnalysisActionList { get; set; }
    public DataRegistrationAction DataRegistrationAction { get; set; }

    public XElement GetElement(XNamespace ns)
    {
        // Null parts are left out. An empty SendAnalysisActionList still writes an empty list
        // element, which reads back as an empty list, not null.
        return new XElement(ns + "PostProcessActionList",
            this.MoveAction?.GetElement(ns),
            this.SendAnalysisActionList == null ? null : new XElement(ns + "SendAnalysisActionList", this.SendAnalysisActionList.Select(x => x.GetElement(ns))),
            this.DataRegistrationAction?.GetElement(ns));
    }

    public static PostProcessActionList FromElement(XElement element, XNamespace ns)
    {
        var list = new PostProcessActionList();
        // The element name selects the class. If both elements are present, MoveAction is used and
        // CorrectMoveAction is ignored.
        var move = element.Element(ns + nameof(CVPPSchema.MoveAction));
        var correct = element.Element(ns + nameof(CorrectMoveAction));
        if (move != null)
        {
            list.MoveAction = new MoveAction();
            list.MoveAction.SetValuesFromXElement(move, ns);
        }
        else if (correct != null)
        {
            list.MoveAction = new CorrectMoveAction();
            list.MoveAction.SetValuesFromXElement(correct, ns);
        }
        var send = element.Element(ns + "SendAnalysisActionList");
        if (send != null)
        {
            list.SendAnalysisActionList = send.Elements(ns + nameof(SendAnalysisAction)).Select(x => SendAnalysisAction.FromElement(x, ns)).ToList();
        }
        var registration = element.Element(ns + nameof(CVPPSchema.DataRegistrationAction));
        if (registration != null)
        {
            list.DataRegistrationAction = CVPPSchema.DataRegistrationAction.FromElement(registration, ns);
        }
        return list;
    }
}

/// <summary>
/// Asks an analysis device to analyse the measurement data with one protocol.
/// </summary>
public class SendAnalysisAction
{
    public string MeasurementPath { get; set; }
    public StatusEnum Status { get; set; }
    public AnalysisActionTypeEnum ActionType { get; set; }
    public string ProtocolName { get; set; }
    public string AnalysisDeviceName { get; set; }
    public string LogonUserName { get; set; }

    public XElement GetElement(XNamespace ns)
    {
        return new XElement(ns + nameof(SendAnalysisAction),
            new XElement(ns + "MeasurementPath", this.MeasurementPath),
            new XElement(ns + "Status", this.Status),
            new XElement(ns + "ActionType", this.ActionType),
            new XElement(ns + "ProtocolName", this.ProtocolName),
            new XElement(ns + "AnalysisDeviceName", this.AnalysisDeviceName),
            new XElement(ns + "LogonUserName", this.LogonUserName));
    }

    public static SendAnalysisAction FromElement(XElement element, XNamespace ns)
    {
        // Status and ActionType must be present and name valid enum members, or Enum.Parse throws.
        // The string fields read back as null when their elements are missing.
        return new SendAnalysisAction()
        {
            MeasurementPath = (string)element.Element(ns + "MeasurementPath"),
            Status = (StatusEnum)Enum.Parse(typeof(StatusEnum), (string)element.Element(ns + "Status")),
            ActionType = (AnalysisActionTypeEnum)Enum.Parse(typeof(AnalysisActionTypeEnum), (string)element.Element(ns + "ActionType")),
            ProtocolName = (string)element.Element(ns + "ProtocolName"),
            AnalysisDeviceName = (string)element.Element(ns + "AnalysisDeviceName"),
            LogonUserName = (string)element.Element(ns + "LogonUserName"),
        };
    }
}

/// <summary>
/// Registers the output data on the data server through the agent software.
/// </summary>
public class DataRegistrationAction
{
    /// <summary>
    /// This is constant text, and GetElement does not write it.
    /// </summary>
    public string ActionText { get { return "DataRegistration"; } }
    public string ServerHostName { get; set; }
    public string LogonUserName { get; set; }

    public XElement GetElement(XNamespace ns)
    {
        return new XElement(ns + nameof(DataRegistrationAction),
            new XElement(ns + "ServerHostName", this.ServerHostName),
            new XElement(ns + "LogonUserName", this.LogonUserName));
    }

    /// <summary>
    /// Missing child elements read back as null strings.
    /// </summary>
    public static DataRegistrationAction FromElement(XElement element, XNamespace ns)
    {
        return new DataRegistrationAction()
        {
            ServerHostName = (string)element.Element(ns + "ServerHostName"),
            LogonUserName = (string)element.Element(ns + "LogonUserName"),
        };
    }
}

/// <summary>
/// One log entry of a job.
/// </summary>
public class PostProcessLog
{
    public DateTime DateTime { get; set; }
    public LogLevelEnum Level { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }

    public XElement GetElement(XNamespace ns)
    {
        return new XElement(ns + nameof(PostProcessLog),
            new XElement(ns + "DateTime", this.DateTime),
            new XElement(ns + "Level", this.Level),
            new XElement(ns + "Title", this.Title),
            new XElement(ns + "Message", this.Message));
    }

    public static PostProcessLog FromElement(XElement element, XNamespace ns)
    {
        // The explicit DateTime cast throws if DateTime is missing, and Enum.Parse throws if Level
        // is missing or is not a valid member name.
        return new PostProcessLog()
        {
            DateTime = (DateTime)element.Element(ns + "DateTime"),
            Level = (LogLevelEnum)Enum.Parse(typeof(LogLevelEnum), (string)element.Element(ns + "Level")),
            Title = (string)element.Element(ns + "Title"),
            Message = (string)element.Element(ns + "Message"),
        };
    }

    public static Logger.Level CastLogLevel(LogLevelEnum level)
    {
        // Information and any value not listed map to Info.
        switch (level)
        {
            case LogLevelEnum.Warning:
                return Logger.Level.WARN;
            case LogLevelEnum.Error:
                return Logger.Level.Error;
            default:
                return Logger.Level.Info;
        }
    }

    public static LogLevelEnum CastLogLevel(Logger.Level level)
    {
        // Fatal folds into Error, and every other level, including Info, becomes Information. A
        // round trip therefore turns Fatal into Error.
        switch (level)
        {
            case Logger.Level.WARN:
                return LogLevelEnum.Warning;
            case Logger.Level.Error:
            case Logger.Level.Fatal:
                return LogLevelEnum.Error;
            default:
                return LogLevelEnum.Information;
        }
    }
}
