/*
 * Exception type carried by ResultObj.FalseDefault, the answer of an unassigned handler.
 */
using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{

    [Serializable]
    public class DummyException : Exception
    {

        public DummyException() : base() { }
    }
}
