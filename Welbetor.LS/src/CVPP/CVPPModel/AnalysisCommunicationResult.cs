/*
 * Carries the outcome of one analysis exchange, keyed by a sent message number and a serial
 * number. Each constructor fixes a matching shape. A plain flag result gets an empty AttachedData
 * array. Attached data always means Result is true. An exception always means Result is false and
 * AttachedData is null.
 */
using System;

namespace Welbetor.LS.CVPP.CVPPModel
{
    public class AnalysisCommunicationResult
    {
        public int SentMessageNumber { get; set; }
        public int SerialNumber { get; set; }

        public string[][] AttachedData { get; set; }

        

        public System.Exception Exception { get; set; }

        /// <summary>
        /// tempolary code 暫定
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AnalysisCommunicationResult(int sentMsgNo, int serial, bool result)
        {
            this.SentMessageNumber = sentMsgNo;
            this.SerialNumber = serial;
            this.Result = result;
            this.Exception = null;
            this.AttachedData = new string[0][];
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AnalysisCommunicationResult(int sentMsgNo, int serial, string[][] attachedData)
        {
            this.SentMessageNumber = sentMsgNo;
            this.SerialNumber = serial;
            this.Result = true;
            this.Exception = null;
            // The caller's array is stored by reference, and Result is set to true whatever the
            // array holds.
            this.AttachedData = attachedData;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AnalysisCommunicationResult(int sentMsgNo, int serial, Exception excep)
        {
            this.SentMessageNumber = sentMsgNo;
            this.SerialNumber = serial;
            this.Result = false;
            this.Exception = excep;
            // This failure shape leaves AttachedData null, unlike the empty array from the flag
            // constructor. Check Result or Exception before reading it.
            this.AttachedData = null;
        }

    }
}
