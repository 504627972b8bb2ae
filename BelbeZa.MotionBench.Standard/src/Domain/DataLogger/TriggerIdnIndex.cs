/*
 * Exposes the data logger's trigger index, which is a bit field inside the device's control word
 * parameter, as the IIndexProvider Index. Reading fetches the control word from the device,
 * unpacks it and returns the index field. Writing patches only that field into the locally held
 * control word and writes the whole word back. The setter does not read from the device first, so
 * the other bits keep their last read state.
 */
using System;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Infrastructure.DB;

namespace BelbeZa.MotionBench.Standard.Domain.DataLogger
{
    public class TriggerIdnIndex : IIndexProvider
    {
        // Device Parameter
        private DeviceParameter controlWordParameter = null;

        public TriggerIdnIndex( Device device )
        {
            controlWordParameter = new DeviceParameter( new Parameter( "OSDL_biDataLog_ControlWord" ), device );
        }

        public int Index
        {
            get
            {
                Device device = controlWordParameter.Device;

                using ( IParameterReader reader = device.CreateReader() )
                {
                    reader.Read( controlWordParameter );
                }

                // The raw value becomes an unsigned 32-bit word before unpacking, and the index
                // field is then cast to int.
                DataLoggerControlWord ctrlWord = BitfieldConversion.CreateFromInt<DataLoggerControlWord>( Convert.ToUInt32( controlWordParameter.Value ) );
                return (int)ctrlWord.TriggerIDNIndex;
            }
            set
            {
                Device device = controlWordParameter.Device;
                // This works on the value from the last read, so all other flags in the word are
                // written back unchanged from that state.
                DataLoggerControlWord ctrlWord = BitfieldConversion.CreateFromInt<DataLoggerControlWord>( Convert.ToUInt32( controlWordParameter.Value ) );
                ctrlWord.TriggerIDNIndex = Convert.ToUInt32( value );
                controlWordParameter.Value = (int)BitfieldConversion.ToLong<DataLoggerControlWord>( ctrlWord );

                using ( IParameterWriter writer = device.CreateWriter() )
                {
                    writer.Write( controlWordParameter );
                }
            }
        }
    }
}
