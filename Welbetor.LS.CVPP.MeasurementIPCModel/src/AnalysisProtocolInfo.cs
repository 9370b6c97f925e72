/*
 * Holds the name, registering user and registration time of one analysis protocol. It is marked
 * serializable, so an instance can be passed by value.
 */
using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    /// <summary>
    /// 解析プロトコルの情報
    /// </summary>
    [Serializable]
    public class AnalysisProtocolInfo
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">プロトコル名</param>
        /// <param name="user">このプロトコルを登録したユーザ</param>
        /// <param name="date">このプロトコルを登録した日最</param>
        public AnalysisProtocolInfo(string name, string user, DateTime date)
        {

            // Stores the arguments exactly as given. Nothing is checked, so a null name or user
            // stays null.
            Name= name;
            User= user;
            Date= date;



        }

        /// <summary>
        /// プロトコルを登録したユーザ
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// プロトコル名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// プロトコルを登録した日時
        /// </summary>
        public DateTime Date { get; set; }
    }
}
