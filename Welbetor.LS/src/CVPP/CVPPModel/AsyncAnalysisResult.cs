/*
 * Lets one thread block until another hands over an analysis result. Complete stores the result,
 * then sets a manual-reset event; Wait returns once that event is set, and at once on any later
 * call.
 */
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace Welbetor.LS.CVPP.CVPPModel
{
    public class AsyncAnalysisResult
    {
        public AnalysisCommunicationResult Result { get; private set; }

        System.Threading.ManualResetEvent mre = new System.Threading.ManualResetEvent(false);

        public void Complete(AnalysisCommunicationResult result)
        {
            this.Result = result;
            mre.Set();
        }

        public void Wait()
        {
            mre.WaitOne();
        }
    }
}
