/*
 * Wraps a characteristic array as one LORREVEX_Value per element, all built from the same runtime
 * characteristic, with an ArraySize of 0 giving a single element. The array properties read or
 * write each element's form in index order. An input shorter than Size fills the remaining
 * elements with 0, or with a one-byte zero array for Raw.
 */
using System;
using System.Windows.Forms;
using LORREVEX.DB;

namespace LORREVEX.RT
{
	/// <summary>
	/// Holds one LORREVEX_Value per array element. Every element shares the same runtime characteristic.
	/// </summary>
	public class LORREVEX_ValueArray : LORREVEX_Object
	{
		private int size;
		private LORREVEX_Value[] values;

		public int Size
		{
			get {
				return size;
			}
		}

		public double[] Represented
		{
			get
			{
				double[] arrDouble = new double[size];
				for (int i = 0; i < size; i++)
				{
					arrDouble[i] = values[i].Represented;
				}
				return arrDouble;
			}
			set
			{
				for (int i = 0; i < size; i++)
				{
					// Only this setter accepts null input, treating it as all zeros; the other
					// array setters read value.Length directly.
					if (value != null && value.Length > i)
						values[i].Represented = value[i];
					else
						values[i].Represented = 0;
				}
			}
		}

		public double[] Physical
		{
			get
			{
				double[] arrDouble = new double[size];
				for (int i = 0; i < size; i++)
				{
					arrDouble[i] = values[i].Physical;
				}
				return arrDouble;
			}
			set
			{
				for (int i = 0; i < size; i++)
				{
					if (value.Length > i)
						values[i].Physical = value[i];
					else
						values[i].Physical = 0;
				}
			}
		}

		public double[] ScaledValue
		{
			get
			{
				double[] arrDouble = new double[size];
				for (int i = 0; i < size; i++)
				{
					arrDouble[i] = values[i].ScaledValue;
				}
				return arrDouble;
			}
			set
			{
				for (int i = 0; i < size; i++)
				{
					if (value.Length > i)
						values[i].ScaledValue = value[i];
					else
						values[i].ScaledValue = 0;
				}
			}
		}

		public byte[][] Raw
		{
			get
			{
				// The returned arrays are the elements' own byte arrays, and an element whose
				// bytes cannot be derived gives null.
				byte[][] arrBytes = new byte[size][];
				for (int i = 0; i < size; i++)
				{
					arrBytes[i] = values[i].Data;
				}
				return arrBytes;
			}
			set
			{
				for (int i = 0; i < size; i++)
				{
					if (value.Length > i)
						values[i].Data = value[i];
					else
						values[i].Data = new byte[1];
				}
			}
		}

		public LORREVEX_ValueArray(LORREVEX_RTCharacteristic newRTCharacteristic)
		{
			// An array size of zero is treated as a single value.
			size = newRTCharacteristic.dbCharacteristic.ArraySize;
			if(size == 0)
				size = 1;

			values = new LORREVEX.RT.LORREVEX_Value[size];

			// Create all of the values.
			for (int i = 0; i < size; i++)
			{
				values[i] = new LORREVEX_Value(newRTCharacteristic);
			}
		}

		public LORREVEX_Value GetValue(int x)
		{
			return values[x];
		}

		/// <summary>
		/// The element is replaced in place, with no check that the new value shares this array's
		/// characteristic.
		/// </summary>
		public void SetValue(int x, LORREVEX_Value val)
		{
			values[x] = val;
		}

		public string ToString(string formatString, IFormatProvider provider)
		{
			string returnValue = string.Empty;
			
			// ASCII elements are joined with no separator and stop at the first element whose text
			// is exactly "\0". Other formats append "; " after every element, including the last.
			if(formatString == "ASCII")
			{
				for(int i = 0; i < size; i++)
				{
					string newString = GetValue(i).ToString(formatString, provider);
					if(newString == "\0")
					{
						return returnValue;
					}
					
					returnValue += newString;
				}
				return returnValue;
			}

			for (int i = 0; i < size; i++)
			{
				returnValue = returnValue + GetValue(i).ToString(formatString, provider) + "; ";
			}

			return returnValue;
		}
	}
}
