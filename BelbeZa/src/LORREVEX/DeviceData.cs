namespace LORREVEX
{
    using System;

    using LORREVEX;
    using LORREVEX.RT;
    using System.Windows.Forms;

    /// <summary>
    /// Adds functionality built on top of an rt device...
    /// </summary>
    public class DeviceData
    {
        public DeviceData(LORREVEX.RT.LORREVEX_RTDevice rtDevice)
        {
            this.rtDevice = rtDevice;
        }

        /// <summary>
        /// Config layout: bit 4 (0x10) set means multi-pump, the low four bits hold the slave
        /// number, and slave number 0 means master.
        /// </summary>
        const byte ConfigBit = (1 << 4);
        const byte SlaveNumber = 0xF; // 4 bit
        LORREVEX.RT.LORREVEX_RTDevice rtDevice;

        /// <summary>
        /// Returns whether the pump is configured as the master in a multiple-pump
        /// configuration 
        /// </summary>
        /// <returns>true if it is master, false otherwise.</returns>
        public bool IsMaster()
        {
            bool isMaster = false;

            // The cast gives null when the characteristic is not a scalar, and the method then
            // reports false.
            LORREVEX.RT.LORREVEX_RTCharacteristic_Scalar configCharacteristic = rtDevice.rtCharacteristics["PSM__biMultiplePumps_Config"] as LORREVEX.RT.LORREVEX_RTCharacteristic_Scalar;
            if (configCharacteristic != null)
            {
                Byte value = Convert.ToByte(configCharacteristic.Read_physical());
                // Only the exact value 0x10 counts as master: 0x11 is slave 1, and 0x00 is
                // single-pump.
                if (ConfigBit == value)
                    isMaster = true;
            }

            return isMaster;
        }
       
        /// <summary>
        /// Sets the configured role for the drive in multiple pump setting.
        /// </summary>
        /// <param name="master">If true, the drive is configured as a master, if false as a slave</param>
        public void SetMaster(bool master)
        {
            LORREVEX.RT.LORREVEX_RTCharacteristic_COM configCharacteristic = rtDevice.GetCharacteristic_COM("PSM__biMultiplePumps_Config");
            if (configCharacteristic != null)
            {
                try
                {
                    if (master == true)
                    {
                        byte value = Convert.ToByte(configCharacteristic.Value);
                        // Only bit 4 survives, so on a single-pump drive this writes 0 and the
                        // drive stays single-pump.
                        configCharacteristic.Value = value & ConfigBit; // keep config bit (BIT4), clear slave number
                    }
                    else
                    {
                        byte value = Convert.ToByte(configCharacteristic.Value);
                        // On a single-pump drive this gives 0x01, which IsSinglePump still reads
                        // as single.
                        configCharacteristic.Value = (value & ConfigBit) | 1; // keep config bit (BIT4), slave number 1
                    }
                }
                catch (LORREVEX.RT.LORREVEX_RTException exc)
                {
                    // Only LORREVEX_RTException is caught. The write is skipped, the error is
                    // shown in a modal box, and the caller gets no signal.
                    MessageBox.Show("Drive error: \n" + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Returns whether the drive is single-pump configured.
        /// </summary>
        /// <returns>Returns true if single-pump configured, false otherwise</returns>
        public bool IsSinglePump()
        {
            bool isSingle = false;
            LORREVEX.RT.LORREVEX_RTCharacteristic_Scalar configCharacteristic = rtDevice.rtCharacteristics["PSM__biMultiplePumps_Config"] as LORREVEX.RT.LORREVEX_RTCharacteristic_Scalar;
            if (configCharacteristic != null)
            {
                UInt16 value = Convert.ToUInt16(configCharacteristic.Read_physical());
                if (0 == (value & ConfigBit))
                    isSingle = true;
            }

            return isSingle;
        }

        /// <summary>
        /// Sets the drive to a single or multi-pump configuration state
        /// </summary>
        /// <param name="single"> If true, configuration is set to single-pump, if false set to multi-pump.</param>

        public void SetSinglePump(bool single)
        {
            LORREVEX.RT.LORREVEX_RTCharacteristic_COM configCharacteristic = rtDevice.GetCharacteristic_COM("PSM__biMultiplePumps_Config");
            if (configCharacteristic != null)
            {
                try
                {
                    byte value = Convert.ToByte(configCharacteristic.Value);
                    if (true == single)
                    {   // only one bit counts, other bits are not evaluated
                        // Writing 0 also clears the slave number, so a later SetSinglePump(false)
                        // gives 0x10, which reads as master.
                        configCharacteristic.Value = 0d;
                    }
                    else
                    {   // do not overwrite number of slaves
                        // For example, 0x03 becomes 0x13: multi-pump, slave 3.
                        configCharacteristic.Value = value | ConfigBit;
                    }
                }
                catch (LORREVEX.RT.LORREVEX_RTException exc)
                {
                    MessageBox.Show("Drive error: \n" + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Returns the slave number of the drive.
        /// </summary>
        /// <returns>The slave number of the drive. Slave numbers could be [1-15]</returns>
        public int GetSlaveNumber()
        {
            int remainder = 0;

            LORREVEX.RT.LORREVEX_RTCharacteristic_COM configCharacteristic = rtDevice.GetCharacteristic_COM("PSM__biMultiplePumps_Config");
            if (configCharacteristic != null)
            {
                // The mask gives 0 to 15, where 0 means master; 0 is also returned when the
                // characteristic is missing.
                remainder = Convert.ToUInt16(configCharacteristic.Value) & SlaveNumber;
            }

            return remainder;
        }

        /// <summary>
        /// Sets the slave number of the drive.
        /// </summary>
        /// <param name="slaveNo"> Sets the slave number in the drive.</param>
        public void SetSlaveNumber(byte slaveNo)
        {
            LORREVEX.RT.LORREVEX_RTCharacteristic_COM configCharacteristic = rtDevice.GetCharacteristic_COM("PSM__biMultiplePumps_Config");
            if (configCharacteristic != null)
            {
                try
                {
                    byte value = Convert.ToByte(configCharacteristic.Value);
                    value &= ConfigBit;         // clear all bits, except config bit

                    // slaveNo is ORed in without a mask, so it must be 0 to 15. A value of 16
                    // would set the config bit.
                    configCharacteristic.Value = value | slaveNo; // set bits, except for config bit
                }
                catch (LORREVEX.RT.LORREVEX_RTException exc)
                {
                    MessageBox.Show("Drive error: \n" + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Returns the firmware version of the drive.
        /// </summary>
        /// <returns>The version as a string</returns>
        public string FirmwareVersion()
        {
            // Stays "N/A" when the characteristic is missing or is not an ASCII characteristic.
            String verString = "N/A";

            LORREVEX.RT.LORREVEX_RTCharacteristic_ASCII firmwareCharacteristic = rtDevice.rtCharacteristics["VER__au8ManufacturerVersionString"] as LORREVEX.RT.LORREVEX_RTCharacteristic_ASCII;
            if (firmwareCharacteristic != null)
            {
                verString = firmwareCharacteristic.ArrayString;
            }

            return verString;
        }

        /// <summary>
        /// Indicates the pump config string in a user-readable format.
        /// </summary>
        /// <returns>string in user readable config format</returns>
        public String PumpConfigString()
        {
            String configStr = "N/A";
            // Single must be tested first, since a cleared config bit also makes IsMaster false
            // and would be shown as a slave.
            if (IsSinglePump() == true)
            {
                configStr = PumpConfigType.Single.ToString();
            }
            else
            {
                if (IsMaster() == false)
                {
                    // Gives, for example, "Slave 3"; the enum contributes only its name.
                    configStr = PumpConfigType.Slave + " " + GetSlaveNumber().ToString();
                }
                else
                {
                    configStr = PumpConfigType.Master.ToString();
                }
            }

            return configStr;
        }

        /// <summary>
        /// Role of the drive in a pump configuration
        /// </summary>
        private enum PumpConfigType
        {
            Master = 0,
            Slave = 1,
            Single = 2,
        }

    }
}
