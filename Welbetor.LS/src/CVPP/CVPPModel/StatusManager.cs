/*
 * Holds one value of any type and raises ChangeStatus whenever an assignment actually changes it.
 * The old and new values are each wrapped in a StatusObject.
 */
using System;
using System.Collections.Generic;

namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// 状態を保持し、変更されたときに変更前と変更後の状態を通知するクラス。
    /// </summary>
    public class StatusManager<T>
    {
        private T status;
        public T Status
        {
            get { return status; }
            set
            {
                // The default comparer uses T's own equality, so assigning an equal value raises
                // nothing. The field is updated before the handlers run, so a handler that reads
                // Status sees the new value.
                if (!EqualityComparer<T>.Default.Equals(status, value))
                {
                    var oldStatus = new StatusObject<T>() { Status = status };
                    status = value;
                    ChangeStatus(oldStatus, new StatusObject<T>() { Status = value });
                }
            }
        }

        /// <summary>
        /// 状態変更通知用イベント（変更前, 変更後）
        /// </summary>
        public event Action<StatusObject<T>, StatusObject<T>> ChangeStatus = (oldStatus, newStatus) =>
        {
        };
    }

    /// <summary>
    /// 状態変更通知で渡す状態
    /// </summary>
    public class StatusObject<T>
    {
        public T Status { get; set; }
    }
}
