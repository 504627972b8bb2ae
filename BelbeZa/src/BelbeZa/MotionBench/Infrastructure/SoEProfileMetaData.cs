using System;
using LORREVEX;

namespace BelbeZa.MotionBench.Infrastructure
{
	/// <summary>
	/// Static SoE scaling layout of one parameter. CalculateAddresses derives each address from the
	/// one before it and that one's size.
	/// </summary>
	public class SoEProfileMetaData : ProfileMetaData
	{
		/// <summary>
		/// Sercos Scaling
		/// </summary>
		public UInt32 SercosScalingDataAddress = 0;
		/// <summary>
		/// sercos scaling min address
		/// </summary>
		public UInt32 SercosScalingMinAddress = 0;
		/// <summary>
		/// sercos scaling max address
		/// </summary>
		public UInt32 SercosScalingMaxAddress = 0;
		/// <summary>
		/// Sercos scaling mantissa transmit address
		/// </summary>
		public UInt32 SercosScalingTxMantissaAddress = 0;
		/// <summary>
		/// Sercos scaling shift transmit address
		/// </summary>
		public UInt32 SercosScalingTxShiftAddress = 0;
		/// <summary>
		/// Sercos scaling mantissa receive address
		/// </summary>
		public UInt32 SercosScalingRxMantissaAddress = 0;
		/// <summary>
		/// Sercos scaling shift receive address
		/// </summary>
		public UInt32 SercosScalingRxShiftAddress = 0;
		/// <summary>
		/// Sercos scaling tx Scale Factor address
		/// </summary>
		public UInt32 SercosScalingTxScaleFactorAddress = 0;
		/// <summary>
		/// Sercos scaling rx Scale factor address
		/// </summary>
		public UInt32 SercosScalingRxScaleFactorAddress = 0;
		/// <summary>
		/// Sercos scaling min size
		/// </summary>
		public Int32 SercosScalingMinDataSize;
		/// <summary>
		/// Sercos scaling max size
		/// </summary>
		public Int32 SercosScalingMaxDataSize;
		/// <summary>
		/// Sercos scaling tx mantissa size
		/// </summary>
		public Int32 SercosScalingTxMantissaDataSize;
		/// <summary>
		/// Sercos scaling tx shift size
		/// </summary>
		public Int32 SercosScalingTxShiftDataSize;
		/// <summary>
		/// Sercos scaling rx mantissa size
		/// </summary>
		public Int32 SercosScalingRxMantissaDataSize;
		/// <summary>
		/// Sercos scaling rx shift size
		/// </summary>
		public Int32 SercosScalingRxShiftDataSize;
		/// <summary>
		/// Sercos scaling addres of the address of the sercos unit
		/// </summary>
		public UInt32 SercosUnitDynAddressPointer = 0;
		/// <summary>
		/// scaling conversion factor dyn addr
		/// </summary>
		public UInt32 SercosScalingConversionFactorDynAddress;
		/// <summary>
		/// decimal display dyn addr
		/// </summary>
		public UInt32 SercosScalingDecimalDisplayDynAddress;
		/// <summary>
		/// scaling convertion factor of the drive
		/// </summary>
		public UInt32 SercosScalingConversionFactorStat = 1;
		/// <summary>
		/// decimal factor of the drive
		/// </summary>
		public UInt32 SercosScalingDecimalDisplayStat;
		/// <summary>
		/// scaling conversion factor dyn
		/// </summary>
		public UInt32 SercosScalingConversionFactorDyn;
		/// <summary>
		/// decimal display factor dyn
		/// </summary>
		public UInt32 SercosScalingDecimalDisplayDyn;
		/// <summary>
		/// The size of the conversionfactor dyn
		/// </summary>
		public Int32 SercosScalingConvFactorDynDataSize;
		/// <summary>
		/// the size of the decimal display dyn
		/// </summary>
		public Int32 SercosScalingDecDisplayDynDataSize;
		/// <summary>
		/// The display formatting of this unit
		/// </summary>
		public Int32 SercosDisplayFormat;
		/// <summary>
		/// Sercos scaling tx scale factor size
		/// </summary>
		public Int32 SercosScalingTxScaleFactorDataSize;
		/// <summary>
		/// sercos scaling rx Scale factor size
		/// </summary>
		public Int32 SercosScalingRxScaleFactorDataSize;
		/// <summary>
		/// sercos maximum unit length
		/// </summary>
		public int SercosUnitMaxLength = 12;

		/// <summary>
		/// The conversion factor is 1 by default, so a scaling that is never filled does not divide
		/// by 0.
		/// </summary>
		public SoEProfileMetaData()
			: base()
		{
			this.SercosScalingConversionFactorStat = 1;
		}

		public override ProfileId ProfileId { get; set; }

		/// <summary>
		/// Calculates the addresses according to the transfer lists
		/// </summary>
		/// <param name="sercosScalingDataInitialOffset">the number of bytes to skip before the transferlist values can be read, therequested paremeter scaling value cannot be read through this transfer list, though can be read generically</param>
		public void CalculateAddresses(int sercosScalingDataInitialOffset)
		{
			// Starts from zero so that the increments below act on a fresh value on every call.
			this.SercosScalingTxMantissaAddress = 0;
			this.SercosScalingTxShiftAddress = 0;
			this.SercosScalingRxMantissaAddress = 0;
			this.SercosScalingRxShiftAddress = 0;
			this.SercosScalingTxScaleFactorAddress = 0;
			this.SercosScalingRxScaleFactorAddress = 0;

			// Addresses count 16-bit words, so a size divided by 2 is the word advance. A 4-byte
			// value that follows a 2-byte gap is moved on by one word.
			if (this.SercosScalingTxMantissaDataSize == 4 && sercosScalingDataInitialOffset == 2)
			{	//if the pre-tx-mantissa offset = 2, we need to align the 4 byte values
				this.SercosScalingTxMantissaAddress++;
			}
			// Example: data address 0x100 with offset 2 and a 4-byte mantissa gives 0x100 + 1 + 1
			// = 0x102.
			this.SercosScalingTxMantissaAddress += this.SercosScalingDataAddress + ((uint)sercosScalingDataInitialOffset / 2);

			if (this.SercosScalingTxShiftDataSize == 4 && this.SercosScalingTxMantissaDataSize == 2)
			{	//if the tx scale mantissa is 2 btyes we need to align the 4 tx scale shift bytes
				this.SercosScalingTxShiftAddress++;
			}
			// Example: mantissa at 0x102, 2 bytes long, followed by a 4-byte shift gives 0x102 + 1
			// + 1 = 0x104.
			this.SercosScalingTxShiftAddress += this.SercosScalingTxMantissaAddress + ((uint)this.SercosScalingTxMantissaDataSize / 2);
			if (this.SercosScalingRxMantissaDataSize == 4 && this.SercosScalingTxShiftDataSize == 2)
			{	//if the previous value is 2 bytes, the following 4 byte value must be aligned
				this.SercosScalingRxMantissaAddress++;
			}
			this.SercosScalingRxMantissaAddress += this.SercosScalingTxShiftAddress + ((uint)this.SercosScalingTxShiftDataSize / 2);
			if (this.SercosScalingRxShiftDataSize == 4 && this.SercosScalingRxMantissaDataSize == 2)
			{	//if the previous value is 2 bytes, the following 4 byte value must be aligned
				this.SercosScalingRxShiftAddress++;
			}
			this.SercosScalingRxShiftAddress += this.SercosScalingRxMantissaAddress + ((uint)this.SercosScalingRxMantissaDataSize / 2);
			if (this.SercosScalingTxScaleFactorDataSize == 4 && this.SercosScalingRxShiftDataSize == 2)
			{	//if the previous value is 2 bytes, the following 4 byte value must be aligned
				this.SercosScalingTxScaleFactorAddress++;
			}
			this.SercosScalingTxScaleFactorAddress += this.SercosScalingRxShiftAddress + ((uint)this.SercosScalingRxShiftDataSize / 2);
			if (this.SercosScalingRxScaleFactorDataSize == 4 && this.SercosScalingTxScaleFactorDataSize == 2)
			{	//if the previous value is 2 bytes, the following 4 byte value must be aligned
				this.SercosScalingRxScaleFactorAddress++;
			}
			// The order is fixed: tx mantissa, tx shift, rx mantissa, rx shift, tx scale factor,
			// rx scale factor. Changing any size moves every address after it.
			this.SercosScalingRxScaleFactorAddress += this.SercosScalingTxScaleFactorAddress + ((uint)this.SercosScalingTxScaleFactorDataSize / 2);
		}

		/// <summary>
		/// resets all addressess to default value
		/// </summary>
		public void Reset()
		{
			// Only addresses are reset. Sizes and the static factors keep their values.
			SercosScalingDataAddress = 0;
			SercosScalingTxMantissaAddress = 0;
			SercosScalingTxShiftAddress = 0;
			SercosScalingRxMantissaAddress = 0;
			SercosScalingRxShiftAddress = 0;
			SercosScalingTxScaleFactorAddress = 0;
			SercosScalingRxScaleFactorAddress = 0;
		}
	}
}
