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
    }
}
