namespace BelbeZa.MotionBench.Standard.Presentation.Controls.ValueControl
{
    using BelbeZa.MotionBench.Infrastructure;

    /// <summary>
    /// A control that shows a value in one of the LORREVEX formats (LORREVEX_ValDisplayType: PHYS,
    /// PHYSUNITS, REP, RAW, BIN, ASCII, SERCOS, SERCOSUNITS), which the format menu switches.
    /// </summary>
    public interface IMCDValueFormat
    {
        string LORREVEXFormatString { get; set; }

        bool ShowUnits { get; set; }

        /// <summary>
        /// The bus of the value's device, whose profile units the SERCOS formats show.
        /// </summary>
        FieldBusType FieldBusType { get; }
    }
}
