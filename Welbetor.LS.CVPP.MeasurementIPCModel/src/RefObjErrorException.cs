/*
 * Reported when the accessor holds no remote proxy to call.
 */
using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    [Serializable]
    public class RefObjErrorException : Exception
    {
        public RefObjErrorException() : base() { }
    }
}
