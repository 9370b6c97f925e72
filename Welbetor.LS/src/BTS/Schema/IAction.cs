/*
 * Interfaces for actions: every action has an index number, channel actions add a channel list,
 * and acquire actions extend channel actions; XmlSerializer skips both properties.
 */
using System.Xml.Serialization;

namespace Welbetor.LS.BTS.Schema {

    /// <summary>
    /// アクションのインターフェース
    /// </summary>
    public interface IAction {
        [XmlIgnore]
        int IndexNumber { get; set; }
    }

    /// <summary>
    /// チャンネルを持つアクションのインターフェース
    /// </summary>
    public interface IHaveChannelAction : IAction {
        [XmlIgnore]
        int[] ChList { get; }
    }

    /// <summary>
    /// 画像取得アクションのインターフェース
    /// </summary>
    public interface IActionAcquire : IHaveChannelAction {
    }
}
