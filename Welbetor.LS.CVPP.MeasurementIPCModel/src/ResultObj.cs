/*
 * Serializable outcome returned by every IPC call: a success flag, a message, an exception and
 * optional result data, all carried back by value.
 */
using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    [Serializable]
    public class ResultObj
    {
        /// <summary>
        /// Shared, mutable static instances. Setting a property on one changes every later result
        /// that returns it, so callers should only read them.
        /// </summary>
        public static ResultObj FalseDefault = new ResultObj { Result = false, Exception = new DummyException() };
        public static ResultObj TrueDefault = new ResultObj { Result = true, Exception = null };

        #region Fields

        private bool result;
        private string message;
        private Exception exception;
        /// <summary>
        /// Data is typed object, so whatever is stored in it must itself be serializable to cross
        /// the channel.
        /// </summary>
        private object data;

        #endregion

        #region Properties

        /// <summary>
        /// 成功/失敗
        /// </summary>
        public bool Result
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// エラー例外
        /// </summary>
        public Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }

        /// <summary>
        /// 取得や実行したものの結果
        /// </summary>
        public object Data
        {
            get { return data; }
            set { data = value; }
        }

        #endregion
    }
}
