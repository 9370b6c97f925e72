namespace Welbetor.LS.CVPP.CVPPController {
    /// <summary>
    /// メッセージ番号一覧
    /// </summary>
    public class MessageNumber {

        /// <summary>
        /// 解析ソフト割り当てモード確認要求
        /// </summary>
        public const int CheckAnalysisSoftMode = 2001;
        /// <summary>
        /// 解析ソフト割り当てモード変更要求
        /// </summary>
        public const int ChangeAnalysisSoftMode = 2003;
        /// <summary>
        /// 解析プロトコル取得要求
        /// </summary>
        public const int GetAnalysisProtocols = 3001;
        /// <summary>
        /// 解析キュー情報取得要求
        /// </summary>
        public const int GetQueueInformation = 3005;
        /// <summary>
        /// 解析実行要求
        /// </summary>
        public const int ExecuteAnalysis = 4001;


        /// <summary>
        /// 解析ソフト割り当てモード確認応答
        /// </summary>
        public const int Re_CheckAnalysisSoftMode = 2002;
        /// <summary>
        /// 解析ソフト割り当てモード変更応答
        /// </summary>
        public const int Re_ChangeAnalysisSoftMode = 2004;
        /// <summary>
        /// 解析ソフト割り当てモード変更通知
        /// </summary>
        public const int Notify_AnalysisSoftMode = 2006;
        /// <summary>
        /// 解析ソフト自動クローズ通知
        /// </summary>
        public const int Notify_ReleasedAutoAnalysisMode = 2008;
        /// <summary>
        /// 解析プロトコル情報取得応答
        /// </summary>
        public const int Re_GetAnalysisProtocol = 3002;
        /// <summary>
        /// 解析プロトコル情報取得通知
        /// </summary>
        public const int Notify_AnalysisProtocol = 3004;
        /// <summary>
        /// 解析キュー情報取得応答
        /// </summary>
        public const int Re_GetQueueInformation = 3006;
        /// <summary>
        /// 解析キュー数変更通知
        /// </summary>
        public const int Notify_QueueInformation = 3008;
        /// <summary>
        /// 解析実行応答
        /// </summary>
        public const int Re_ExecuteAnalysis = 4002;
        /// <summary>
        /// 解析実行ステータス変更通知
        /// </summary>
        public const int Notify_AnalysisStatus = 4004;
        /// <summary>
        /// 解析実行進捗通知
        /// </summary>
        public const int Notify_AnalysisProgress = 4006;

    }
}
