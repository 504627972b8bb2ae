/*
 * Exports a single settable DisplayType holder through MEF, so importers of IDisplayTypeProvider
 * receive this class.
 */
using System.ComponentModel.Composition;
using BelbeZa.MotionBench.Connections;
using BelbeZa.MotionBench.Connections.Gateways.Interfaces;

namespace BelbeZa.MotionBench.Foundation
{
    [Export(typeof(IDisplayTypeProvider))]
    public class DisplayTypeProvider : IDisplayTypeProvider
    {
        public DisplayType DisplayType { get; set; }
    }
}
