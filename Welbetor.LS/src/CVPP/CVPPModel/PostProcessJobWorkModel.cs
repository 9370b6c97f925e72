/*
 * Tracks the post-process work list and the suspend and progress state. AddWorkItem,
 * RemoveWorkItem, UpdateWorkItem and UpdateWorkItemStatus each recount the pending jobs and then
 * call UpdateRefObject with this model. Assigning WorkList recounts but does not notify anyone.
 * Items are matched by Key, not by reference.
 */
using System;
using System.Linq;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// 後処理の作業リストと一時停止・進捗の状態を保持するモデル。
    /// 作業リストの項目はKeyで識別します。状態が変わると UpdateRefObject を呼び出します。
    /// </summary>
    public class PostProcessJobWorkModel
    {
        private PostProcessWorkList workList = new PostProcessWorkList();
        public PostProcessWorkList WorkList
        {
            get { return this.workList; }
            set
            {
                this.workList = value;
                this.CountWorkJob();
            }
        }

        public SuspendMode SuspendMode { get; set; }

        public bool IsSuspend { get; set; }

        public int SuspendCounter { get; set; }

        /// <summary>
        /// 処理待ち・処理中のジョブ数
        /// </summary>
        public int WorkJobCount { get; private set; }

        public decimal WorkingJobProgressValue { get; set; }

        public Action<PostProcessJobWorkModel> UpdateRefObject { get; set; }

        public void AddWorkItem(TargetFolder target)
        {
            this.WorkList.TargetFolderList.Add(target);
            this.ChangeWorkList();
        }

        public void RemoveWorkItem(TargetFolder target)
        {
            // Removes every item with that Key, so duplicates go as well. It still notifies even
            // when nothing matched.
            this.WorkList.TargetFolderList.RemoveAll(x => x.Key == target.Key);
            this.ChangeWorkList();
        }

        /// <summary>
        /// 同じKeyの項目を置き換えます。
        /// </summary>
        public void UpdateWorkItem(TargetFolder target)
        {
            int index = this.WorkList.TargetFolderList.FindIndex(x => x.Key == target.Key);
            // An unknown Key is ignored and no notification is sent, unlike RemoveWorkItem.
            if (index >= 0)
            {
                this.WorkList.TargetFolderList[index] = target;
                this.ChangeWorkList();
            }
        }

        /// <summary>
        /// 同じKeyの項目の状態を変更し、その複製を返します。該当しない場合はnullを返します。
        /// </summary>
        public TargetFolder UpdateWorkItemStatus(TargetFolder target, StatusEnum status)
        {
            TargetFolder item = this.WorkList.TargetFolderList.Find(x => x.Key == target.Key);
            if (item == null)
            {
                return null;
            }
            item.Status = status;
            this.ChangeWorkList();
            return item.Clone() as TargetFolder;
        }

        private void ChangeWorkList()
        {
            this.CountWorkJob();
            // The null-conditional call lets the model be used before any listener is attached.
            this.UpdateRefObject?.Invoke(this);
        }

        private void CountWorkJob()
        {
            // Only Waiting and Working items are counted. For example, a list holding one Waiting
            // item, one Working item and one item in any other status gives 2.
            this.WorkJobCount = this.WorkList.TargetFolderList.Count(x => x.Status == StatusEnum.Waiting || x.Status == StatusEnum.Working);
        }
    }
}
