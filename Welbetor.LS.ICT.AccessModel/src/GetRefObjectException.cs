/*
 * Defines an exception type that carries no message or data of its own.
 */
using System;

namespace Welbetor.LS.ICT.AccessModel
{
    [Serializable]
    public class GetRefObjectException : Exception
    {
        public GetRefObjectException() : base()
        {
        }
    }
}
