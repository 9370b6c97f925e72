/*
 * Provides one shared command hub, created by the static initializer, and the log wrapper its
 * methods write trace entries through.
 */
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using static Welbetor.LS.CVPP.CVPPUtil.Logger;

namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// Commandクラスです。
    /// </summary>
    public partial class CommandBase
    {
        static CommandBase commandBase = new CommandBase();
        public static CommandBase Instance
        {
            get { return commandBase;}
        }

        /// <summary>
        /// Every trace-logging method in the hub calls through this property, so it must be
        /// assigned before they run.
        /// </summary>
        public LogAccessWrapper LogAccessWrapper { get; set; }
    }
}
