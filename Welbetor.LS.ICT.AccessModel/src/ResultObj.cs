/*
 * Outcome returned by the remote calls on ICTRefObject: a success flag, optional message text and
 * an exception.
 */
using System;

namespace Welbetor.LS.ICT.AccessModel
{
    //-------------------------------------------------
    //
    // 処理結果オブジェクト
    //
    //-------------------------------------------------
    [Serializable]
    public class ResultObj
    {
        /// <summary>
        /// Each default is one shared instance with settable properties, so changing one changes it
        /// for every later user. FalseDefault carries a DummyException and TrueDefault carries
        /// none.
        /// </summary>
        public static ResultObj FalseDefault = new ResultObj { Result = false, Exception = new DummyException() };
        public static ResultObj TrueDefault = new ResultObj { Result = true, Exception = null };


        private bool result;
        public bool Result
        {
            get
            {
                return this.result;
            }
            set
            {
                this.result = value;
            }
        }


        /// <summary>
        /// Nothing in this class fills Message; it holds whatever the producer of the result sets.
        /// </summary>
        private string message;
        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }


        private Exception exception;
        public Exception Exception
        {
            get
            {
                return this.exception;
            }
            set
            {
                this.exception = value;
            }
        }
    }
}
