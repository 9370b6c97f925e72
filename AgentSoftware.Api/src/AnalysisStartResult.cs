/*
 * Carries the outcome of an analysis start request across the service boundary as a result code
 * plus optional text.
 */
using System.Runtime.Serialization;

namespace AgentSoftware.Api
{
    [DataContract]
    public class AnalysisStartResult
    {
        [DataMember]
        public AnalysisStartResultCode Code { get; private set; }

        [DataMember]
        public string Detail { get; private set; }

        /// <summary>
        /// Leaves Detail null when no text is given.
        /// </summary>
        public AnalysisStartResult(AnalysisStartResultCode code): this(code, null)
        {
        }

        public AnalysisStartResult(AnalysisStartResultCode code, string detail)
        {
            Code = code;
            Detail = detail;
        }

        public override string ToString()
        {
            return string.Format("Result code? {0} Detail: '{1}'", Code, Detail);
        }
    }
}
