/*
 * Contract for a move action: source and destination paths, a remove-source flag, optional begin
 * and end times, a status, and conversion to and from XML.
 */
namespace Welbetor.LS.CVPP.CVPPSchema;

using System;
using System.Xml.Linq;

public interface IMoveAction
{
    string ActionText { get;  }
    String SourcePath { get; set; }
    String DestPath { get; set; }

    Boolean RemoveSource { get; set; }
    DateTime? BeginTime { get;  set; }
    DateTime? EndTime { get; set; }

    StatusEnum Status { get; set; }
    XElement GetElement(XNamespace ns);

    void SetValuesFromXElement(XElement element, XNamespace ns);

}
