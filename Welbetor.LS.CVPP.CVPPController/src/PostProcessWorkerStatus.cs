/*
 * Declares four status values for a post-process worker: Waiting, Busy, Pause and Stop.
 */
using Welbetor.LS.BTS.Schema;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace Welbetor.LS.CVPP.CVPPController
{
    internal enum PostProcessWorkerStatus
    {
        Waiting, Busy, Pause, Stop
    }
}
