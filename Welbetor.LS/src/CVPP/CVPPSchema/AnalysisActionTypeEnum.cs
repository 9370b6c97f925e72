/*
 * Kinds of analysis action; the numbering starts at one, so zero has no name.
 */
using System.Xml.Serialization;

namespace Welbetor.LS.CVPP.CVPPSchema {
    public enum AnalysisActionTypeEnum {
        Notify = 1,
        Analysis = 2,
    }
}
