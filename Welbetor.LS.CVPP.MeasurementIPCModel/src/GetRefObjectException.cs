/*
 * Exception type for failing to obtain a remote object; it can wrap the underlying cause.
 */
using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    public class GetRefObjectException : Exception
    {
        public GetRefObjectException() : base()
        {
        }
        public GetRefObjectException(string message, Exception innerException)
           : base(message, innerException)
        {
        }
    }
}
