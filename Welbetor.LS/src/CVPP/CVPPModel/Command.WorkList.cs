/*
 * Routes work list traffic through the command hub. GetWorkList, ResetStatusWorkList and
 * RemoveWorkList are requests that log and call receivers on the caller's thread. AddedWorkList,
 * RemovedWorkList and UpdateWorkListItem are per-item notifications that log and raise their
 * events on a pool thread, passing the TargetFolder as the queued state. The default list receiver
 * returns a new empty list, so GetWorkList gives an empty list until wired, though an assigned
 * receiver may still return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using static Welbetor.LS.CVPP.CVPPUtil.Logger;
using Logger = Welbetor.LS.CVPP.CVPPUtil.Logger;

namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// Commandクラスです。
    /// </summary>
    public partial class CommandBase
    {
        /// <summary>
        /// 作業リスト取得のイベントを宣言します。
        /// </summary>
        public Func<List<TargetFolder>> GetWorkListReceiver = () => { return new List<TargetFolder>(); };

        /// <summary>
        /// 作業リストを取得します。
        /// </summary>
        public List<TargetFolder> GetWorkList()
        {
            var ret = this.GetWorkListReceiver();
            // Null-tolerant count, used only for the log line: three items log "Count=3" and null
            // logs "Count=0". The list, null or not, is returned unchanged.
            int count = (ret != null ? ret.Count : 0);
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::GetWorkList::Count=" + count.ToString());
            return ret;
        }

        /// <summary>
        /// 作業リストに追加されたことを通知するイベントを宣言します。
        /// </summary>
        public event Action<TargetFolder> AddedWorkListEvent = (target) => { };

        /// <summary>
        /// 作業リストに追加されたことを通知します。
        /// </summary>
        public void AddedWorkList(TargetFolder target)
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::AddedWorkList::");
            if (this.AddedWorkListEvent != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    // Cast back from the queued state; subscribers run after AddedWorkList has
                    // returned.
                    this.AddedWorkListEvent((TargetFolder)obj);
                }), target);
            }
        }

        /// <summary>
        /// 作業リストから削除されたことを通知するイベントを宣言します。
        /// </summary>
        public event Action<TargetFolder> RemovedWorkListEvent = (target) => { };

        /// <summary>
        /// 作業リストから削除されたことを通知します。
        /// </summary>
        public void RemovedWorkList(TargetFolder target)
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::RemovedWorkList::");
            if (this.RemovedWorkListEvent != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    // Same pattern as AddedWorkList. Because each notification is queued
                    // separately, a removal can reach subscribers before an earlier add.
                    this.RemovedWorkListEvent((TargetFolder)obj);
                }), target);
            }
        }

        /// <summary>
        /// 作業リスト項目を更新したことを通知するイベントを宣言します。
        /// </summary>
        public event Action<TargetFolder> UpdateWorkListItemEvent = (target) => { };

        /// <summary>
        /// 作業リスト項目を更新したことを通知します。
        /// </summary>
        public void UpdateWorkListItem(TargetFolder target)
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::UpdateWorkListItem::");
            if (this.UpdateWorkListItemEvent != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    // Cast back from the queued state. Updates for the same item may be delivered
                    // out of call order.
                    this.UpdateWorkListItemEvent((TargetFolder)obj);
                }), target);
            }
        }

        /// <summary>
        /// 作業リストの状態をリセットのイベントを宣言します。
        /// </summary>
        public Action<List<TargetFolder>> ResetStatusWorkListReceiver = (list) => { };

        /// <summary>
        /// 作業リストの対象ステータスをリセットします。
        /// </summary>
        public void ResetStatusWorkList(List<TargetFolder> list)
        {
            var worklog = new System.Text.StringBuilder();
            // Builds one trace line for every entry, e.g. keys 1 and 2 give "Key=1,
            // Folder=p,Key=2, Folder=q,". An empty list logs only the prefix; a null list throws
            // NullReferenceException here, before the receiver is called.
            list.ForEach(x => worklog.Append("Key=" + x.Key.ToString() + ", Folder=" + x.Path + ","));
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::ResetStatusWorkList::" + worklog.ToString());
            // The list is passed by reference, so the receiver may change it in place.
            this.ResetStatusWorkListReceiver(list);
        }

        /// <summary>
        /// 作業リストの対象ステータスを削除のイベントを宣言します。
        /// </summary>
        public Action<List<TargetFolder>> RemoveWorkListReceiver = (list) => { };

        /// <summary>
        /// 作業リストの対象ステータスを削除します。
        /// </summary>
        public void RemoveWorkList(List<TargetFolder> list)
        {
            var worklog = new System.Text.StringBuilder();
            // Same log format as ResetStatusWorkList, with the same behaviour on empty and null
            // lists.
            list.ForEach(x => worklog.Append("Key=" + x.Key.ToString() + ", Folder=" + x.Path + ","));
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::RemoveWorkList::" + worklog.ToString());
            // Called only after logging, with the same list reference.
            this.RemoveWorkListReceiver(list);
        }
    }
}
