/*
 * Copies the suspend state, job count and progress of a PostProcessJobWorkModel onto the
 * CVPPRefObject held by the assigned IPC server. The target is looked up again on each call
 * through the private RefObject property, so nothing is copied while no server is set or while its
 * RefObject is not a CVPPRefObject.
 */
using Welbetor.LS.BTS.Schema;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace Welbetor.LS.CVPP.CVPPController
{
    public class RefObjectUpdater
    {
        private IPCServerManager ipcServer = null;

        public IPCServerManager IPCServer
        {
            get { return this.ipcServer; }
            set { this.ipcServer = value; }
        }

        private CVPPRefObject RefObject
        {
            get
            {
                if (this.ipcServer == null)
                {
                    return null;
                }
                else
                {
                    // The as cast gives null instead of throwing when RefObject is some other
                    // type, and the update method then returns without copying.
                    return this.ipcServer.RefObject as CVPPRefObject;
                }
            }
        }

        public void UpdateFromPostProcessJobWorkModel(PostProcessJobWorkModel model)
        {
            CVPPRefObject refObject = this.RefObject;
            if (refObject == null)
            {
                return;
            }
            refObject.IsSuspend = model.IsSuspend;
            refObject.SuspendCounter = model.SuspendCounter;
            refObject.SuspendMode = model.SuspendMode;
            refObject.WorkJobCount = model.WorkJobCount;
            refObject.WorkingJobProgressValue = model.WorkingJobProgressValue;
        }
    }
}
