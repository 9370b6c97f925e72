/*
 * Empty serializable exception that ResultObj.FalseDefault carries in its Exception property.
 */
using System;

namespace Welbetor.LS.ICT.AccessModel
{
    [Serializable]
    public class DummyException : Exception
    {
        public DummyException() { }
    }
}
