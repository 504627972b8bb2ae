/*
 * Holds one characteristic value in up to five interchangeable forms: packed raw bytes, a
 * represented number, a physical number, a Sercos-scaled number and ASCII text. Each form has a
 * cache field guarded by a valid flag, or by null for the bytes. The Data, Represented, Physical
 * and ScaledValue setters store their form, mark the forms they do not keep in step as stale and
 * raise OnValueChanged. Getters derive their form lazily from whichever other form is still valid
 * and cache it. Represented and physical convert through the database characteristic's compu
 * method, represented and scaled through the runtime characteristic's value converter, and numbers
 * and bytes through its record layout.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using LORREVEX.DB;
using Slf;
using BelbeZa.MotionBench.Infrastructure;

namespace LORREVEX.RT
{
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class LORREVEX_Value : LORREVEX_Object, IFormattable
	{
		// Event Triggered when a Device Value is Changed
		public delegate void LORREVEX_ValueChangedHandler(object o, System.EventArgs e);
		/// <summary>
		/// Raised with null EventArgs by the Data, Represented, Physical and ScaledValue setters;
		/// the Ascii setter does not raise it. A setter that routes through another setter, such as
		/// Represented on a non-table method, can raise it twice.
		/// </summary>
		public event LORREVEX_ValueChangedHandler OnValueChanged;

		// Local Database Characteristic
		private LORREVEX.DB.LORREVEX_DBCharacteristic dbCharacteristic;

		// Local RT Characteristic
		private LORREVEX_RTCharacteristic rtCharacteristic;

		// The output value whose Physical, Represented and Sercos values are derived from
		private byte[] data;

		/// <summary>
		/// Each cached form is paired with a valid flag, and a getter trusts the field only while
		/// its flag is set, so clearing a flag is how a form is marked stale without erasing the
		/// field.
		/// </summary>
		private double represented;
		private bool validRepresented;

		private double physical;
		private bool validPhysical;

		private string ascii = string.Empty;
		private bool validAscii;

		private bool validSercos;
		private double sercos;

		// Number of bits of binary (bool = 1, int = 16, char = 8)
		private int noOfBits;

		public string Unit
		{
			get { return physicalUnit; }
		}

		public string ScaledUnit
		{
			get { return sercosUnit; }
		}

		/// <summary>
		/// physicalUnit is fixed from the database characteristic at construction and sercosUnit is
		/// set by UpdateScaling. physicalFormatString stays empty unless DisplayFormat parses, and
		/// it serves both the physical and the scaled display strings.
		/// </summary>
		string physicalUnit = string.Empty;
		string physicalFormatString = string.Empty;
		string sercosUnit = string.Empty;

		public LORREVEX_Value(LORREVEX_RTCharacteristic newRTCharacteristic)
		{
			dbCharacteristic = newRTCharacteristic.dbCharacteristic;
			rtCharacteristic = newRTCharacteristic;
			physicalUnit = newRTCharacteristic.dbCharacteristic.Unit;

			UpdateScaling();

			if (dbCharacteristic.DisplayFormat != null && dbCharacteristic.DisplayFormat != string.Empty)
			{
				// A DisplayFormat such as "%8.3" splits into "8" and "3", giving "{0,9:F3}": the
				// width is one larger to leave room for the decimal point. "%5.0" gives
				// "{0,5:F0}". Any other number of parts leaves the format empty, and a part that
				// is not an integer makes int.Parse throw.
				string[] splitString = dbCharacteristic.DisplayFormat.Split(new string[] {"%", "."}, StringSplitOptions.RemoveEmptyEntries);
				if (splitString.Length == 2)
				{
					int length = int.Parse(splitString[0]);
					int number_of_decimal_places = int.Parse(splitString[1]);

					//assemble strings for numeric formatting
					physicalFormatString = string.Empty;
					if (number_of_decimal_places > 0)
					{
						//xx.yyyy
						physicalFormatString = "{0," + (length + 1).ToString() + ":F" + number_of_decimal_places.ToString() + "}";
					}
					else
					{
						//proper case formatting
						physicalFormatString = "{0," + (length).ToString() + ":F0}";
					}
				}
			}
		}

		/// <summary>
		/// Takes the unit name from the runtime scaling data when it is non-null, even if empty;
		/// otherwise from the profile metadata when that is non-empty; otherwise the previous
		/// scaled unit is kept. Calling it again refreshes ScaledUnit.
		/// </summary>
		public void UpdateScaling()
		{
			if (rtCharacteristic.scalingData.UnitName != null)
				sercosUnit = rtCharacteristic.scalingData.UnitName;
			else if (!string.IsNullOrEmpty(dbCharacteristic.ProfileMetaData.UnitName))
				sercosUnit = dbCharacteristic.ProfileMetaData.UnitName;
		}

		void GenerateValueChanged(System.EventArgs e)
		{
			if (OnValueChanged != null)
				OnValueChanged(this, e);
		}

		/// <summary>
		/// A new conversion context is built on every access, bundling the runtime characteristic,
		/// its device and the profile metadata for ValueConverter.Convert and ConvertBack.
		/// </summary>
		private BelbeZa.MotionBench.Infrastructure.IConversionData ConversionData
		{
			get
			{
				return new BelbeZa.MotionBench.Infrastructure.ConversionData()
				{
					RTCharacteristic = rtCharacteristic,
					RtDevice = rtCharacteristic.RtDevice,
					ProfileMetaData = dbCharacteristic.ProfileMetaData
				};
			}
		}

		//Physical methods
		public byte[] Data
		{
			// Returns the cached bytes if present. Otherwise it packs the represented value, first
			// deriving it from physical or scaled when needed, in that priority. A packing
			// overflow leaves data null, so null is returned; only the represented branch shows a
			// warning box, with the limits converted from physical to represented.
			get
			{
				//Return old value
				if (data != null) return data;

				if (validRepresented)
				{
					try {
						data = dbCharacteristic.DbRecordLayout.PackScalar(represented);
					} catch (System.OverflowException e) {
						MessageBox.Show("Limits exceeded!\nValue = " + represented.ToString() +
						                "\nMin = " + dbCharacteristic.DbCompuMethod.ConvertPhysToRep(dbCharacteristic.LowerLimit).ToString() +
						                "\nMax = " + dbCharacteristic.DbCompuMethod.ConvertPhysToRep(dbCharacteristic.UpperLimit).ToString(),
						                "Warning",
						                MessageBoxButtons.OK,
						                MessageBoxIcon.Warning
						               );
					}
					return data;
				}

				if (validPhysical)
				{
					// Caching the represented value here lets later Represented reads skip the
					// conversion.
					represented = dbCharacteristic.DbCompuMethod.ConvertPhysToRep(physical);
					validRepresented = true;

					try {
						data = dbCharacteristic.DbRecordLayout.PackScalar(represented);
					} catch (System.OverflowException e) {
					}

					return data;
				}

				if (validSercos)
				{
					// Convert maps scaled to represented; without a converter the two are taken as
					// equal.
					if (rtCharacteristic.ValueConverter != null)
						represented = (double)rtCharacteristic.ValueConverter.Convert(sercos, ConversionData);
					else
						represented = sercos;
					validRepresented = true;
					
					try
					{
						data = dbCharacteristic.DbRecordLayout.PackScalar(represented);
					}
					catch (System.OverflowException e)
					{
					}
					return data;
				}

				if(validAscii && ascii.Length > 0)
				{
					// Only the first character's byte is used as the data, so a multi-character
					// ASCII value yields a single byte, one element. An empty string has no data.
					data = ASCIIToByte(ascii)[0];
					return data;
				}

				return null;
			}
			set
			{
				// Assigning bytes makes them the only valid form. The old numbers stay in their
				// fields but are ignored until they are re-derived from the bytes. The array
				// reference is stored, not a copy.
				data = value;

				validRepresented = false;
				validPhysical = false;
				validAscii = false;
				validSercos = false;

				GenerateValueChanged(null);
			}
		}

		public double Represented
		{
			// Derives the value from physical, then scaled, then ASCII, then raw bytes, and caches
			// it. With no valid form it returns 0 without caching.
			get
			{
				if (validRepresented)
				{
					return represented;
				}
				else if (validPhysical)
				{
					try {
						represented = dbCharacteristic.DbCompuMethod.ConvertPhysToRep(physical);
					} catch (System.OverflowException e) {
						validPhysical = false;
					}
					validRepresented = true;
				}
				else if (validSercos)
				{
					if (rtCharacteristic.ValueConverter != null)
						represented = (double)rtCharacteristic.ValueConverter.Convert(sercos, ConversionData);
					else
						represented = sercos;
					validRepresented = true;
				}
				else if (validAscii)
				{
					// Here Data packs the first ASCII character, so the represented value is that
					// character's code.
					represented = dbCharacteristic.DbRecordLayout.UnPackScalar(Data);
					validRepresented = true;
				}
				else if (data != null)
				{
					represented = dbCharacteristic.DbRecordLayout.UnPackScalar(data);
					validRepresented = true;
				}
				else
				{
					return 0;
				}

				return represented;
			}
			set
			{
				// The comparison reads the Represented getter, which may derive and cache a value
				// first. An equal value returns early only once the represented form is valid.
				if (value == Represented && validRepresented)
					return;
				
				// For table-based compu methods the represented value is stored as is and checked
				// against the characteristic limits directly. Physical and scaled are marked stale
				// and derived later.
				if(dbCharacteristic.DbCompuMethod.GetType() == typeof(LORREVEX_DBCompu_Method_TabVerb))
				{
					if(value > dbCharacteristic.UpperLimit || value < dbCharacteristic.LowerLimit)
					{
						LoggerService.GetLogger().Warn("Characteristic value out of limits");
					}

					represented = value;

					validPhysical = false;
					validSercos = false;
				}
				else
				{
					// For other methods the value goes through the Physical setter and back, so
					// the stored represented value is whatever ConvertPhysToRep returns for the
					// converted physical value, and physical stays valid too. Any exception
					// restores the previous represented value.
					double oldValue = Represented;
					try {
						Physical = dbCharacteristic.DbCompuMethod.ConvertRepToPhys(value);
						represented = dbCharacteristic.DbCompuMethod.ConvertPhysToRep(physical);
					} catch {
						represented = oldValue;
					}
				}
				// Whichever branch ran, bytes and ASCII are dropped so that they are re-derived
				// from the new number.
				validRepresented = true;
				validAscii = false;
				data = null;

				GenerateValueChanged(null);
			}
		}

		public double Physical
		{
			// Mirrors the Represented getter. Where needed it derives represented first, from
			// scaled, ASCII or bytes, marks it valid, and then converts it with ConvertRepToPhys.
			// With no valid form it returns 0.
			get
			{
				if (validPhysical)
				{
					return physical;
				}
				else if (validRepresented)
				{
					try {
						physical = dbCharacteristic.DbCompuMethod.ConvertRepToPhys(represented);
					} catch (System.OverflowException e) {
						validRepresented = false;
					}
					validPhysical = true;
				}
				else if (validSercos)
				{
					if (rtCharacteristic.ValueConverter != null)
						represented = (double)rtCharacteristic.ValueConverter.Convert(sercos, ConversionData);
					else
						represented = sercos;

					validRepresented = true;

					try {
						physical = dbCharacteristic.DbCompuMethod.ConvertRepToPhys(represented);
					} catch (System.OverflowException e) {
						validPhysical = false;
					}
					validPhysical = true;
				}
				else if (validAscii)
				{
					represented = dbCharacteristic.DbRecordLayout.UnPackScalar(Data);
					validRepresented = true;

					try {
						physical = dbCharacteristic.DbCompuMethod.ConvertRepToPhys(represented);
					} catch (System.OverflowException e) {
						validPhysical = false;
					}
					validPhysical = true;
				}
				else if (data != null)
				{
					represented = dbCharacteristic.DbRecordLayout.UnPackScalar(data);
					validRepresented = true;

					try {
						physical = dbCharacteristic.DbCompuMethod.ConvertRepToPhys(represented);
					} catch (System.OverflowException e) {
						validPhysical = false;
					}
					validPhysical = true;
				}
				else
				{
					return 0;
				}

				return physical;
			}
			set
			{
				if (value == Physical && validPhysical)
					return;
				
				// For table-based methods the value is routed through the Represented setter,
				// which then holds the valid form, and physical is recomputed from it. On overflow
				// the setter calls itself with the earlier physical value.
				if(dbCharacteristic.DbCompuMethod.GetType() == typeof(LORREVEX_DBCompu_Method_TabVerb))
				{
					double oldValue = Physical;
					try {
						Represented = dbCharacteristic.DbCompuMethod.ConvertPhysToRep(value);
						physical = dbCharacteristic.DbCompuMethod.ConvertRepToPhys(represented);
					} catch (System.OverflowException e) {
						Physical = oldValue;
					}
				}
				else 
				{
					// Otherwise physical is the primary stored form. The limit check is on the
					// physical value, and an out-of-range value is only logged and is still kept.
					if(value > dbCharacteristic.UpperLimit || value < dbCharacteristic.LowerLimit)
					{
						LoggerService.GetLogger().Warn("Characteristic value out of limits");
					}
					
					physical = value;
					validRepresented = false;
					validSercos = false;
				}
				// In both branches physical ends valid and bytes and ASCII are cleared.
				data = null;
				validPhysical = true;
				validAscii = false;

				GenerateValueChanged(null);
			}
		}

		public string Ascii
		{
			// Decodes the whole byte array, derived from any valid form through Data, as ASCII and
			// caches it through the setter. With no bytes it returns an empty string without
			// caching.
			get
			{
				// Return stored value
				if(validAscii)
				{
					return ascii;
				}
				
				// Decode data as Ascii
				if(Data != null)
				{
					ASCIIEncoding encoder = new ASCIIEncoding();
					Ascii = encoder.GetString(Data);
					validAscii = true;
					
					return Ascii;
				}
				
				return string.Empty;
			}
			set
			{
				// Setting the text marks it valid but clears no other flag and raises no event.
				// Cached bytes or an already valid number therefore still take priority in the
				// Data and Represented getters.
				ascii = value;
				validAscii = true;
			}
		}

		public double ScaledValue
		{
			// Returns the cached scaled value or derives it from represented, physical, ASCII or
			// bytes, converting represented with ValueConverter.ConvertBack.
			get
			{
				if (validSercos)
				{
					return sercos;
				}
				
				if (validRepresented)
				{
					// For an ASCII runtime characteristic the represented value is copied
					// unchanged, bypassing any converter.
					if (rtCharacteristic is LORREVEX_RTCharacteristic_ASCII)
						sercos = represented;
					else if (rtCharacteristic.ValueConverter != null)
						sercos = (double)rtCharacteristic.ValueConverter.ConvertBack(represented, ConversionData);
					else
						sercos = represented;
					validSercos = true;
				}
				else if (validPhysical)
				{
					// From physical, represented is computed but not marked valid. Without a
					// converter the scaled value equals represented but is left unmarked, so it is
					// recomputed on every read. On any exception the flag is cleared and the
					// field's previous content is returned.
					try
					{
						represented = dbCharacteristic.DbCompuMethod.ConvertPhysToRep(physical);
						
						if (rtCharacteristic.ValueConverter != null) {
							sercos = (double)rtCharacteristic.ValueConverter.ConvertBack(represented, ConversionData);
							validSercos = true;
						} else {
							sercos = represented;
							validSercos = false;
						}
					}
					catch
					{
						validSercos = false;
					}
				}
				else if (validAscii)
				{
					represented = dbCharacteristic.DbRecordLayout.UnPackScalar(Data);
					validRepresented = true;
					
					if (rtCharacteristic.ValueConverter != null)
						sercos = (double)rtCharacteristic.ValueConverter.ConvertBack(represented, ConversionData);
					else
						sercos = represented;
					validSercos = true;
				}
				else if (data != null)
				{
					represented = dbCharacteristic.DbRecordLayout.UnPackScalar(data);
					validRepresented = true;
					if (rtCharacteristic.ValueConverter != null)
						sercos = (double)rtCharacteristic.ValueConverter.ConvertBack(represented, ConversionData);
					else
						sercos = represented;
					validSercos = true;
				}
				else
				{
					return 0;
				}
				
				return sercos;
			}
			set
			{
				// Unlike the other setters, the early-return test compares the field directly
				// instead of reading the getter.
				if (value == sercos && validSercos)
					return;
				
				// For table-based methods the incoming value is converted with ConvertPhysToRep
				// and stored through the Represented setter. The scaled value is then recomputed
				// from the result with ConvertBack, or copied when there is no converter. Overflow
				// reruns the setter with the earlier scaled value.
				if (dbCharacteristic.DbCompuMethod.GetType() == typeof(LORREVEX_DBCompu_Method_TabVerb))
				{
					
					double oldValue = ScaledValue;
					try
					{
						Represented = dbCharacteristic.DbCompuMethod.ConvertPhysToRep(value);
						if (rtCharacteristic.ValueConverter != null) {
							sercos = (double)rtCharacteristic.ValueConverter.ConvertBack(represented, ConversionData);
						} else {
							sercos = represented;
						}
					}
					catch (System.OverflowException e) {
						ScaledValue = oldValue;
					}
				}
				else
				{
					// Each limit comes from the Sercos scaling data when valid. Otherwise the
					// characteristic limit is converted from physical to represented to scaled,
					// and without a converter the raw characteristic limit is used. Out-of-range
					// values are only logged, then stored.
					double varMax, varMin;
					
					// Validate the new value
					if (rtCharacteristic.scalingData.SercosMin.DataValid)
						varMin = rtCharacteristic.scalingData.GetMinValue();
					else if (rtCharacteristic.ValueConverter != null)
						varMin = (double)rtCharacteristic.ValueConverter.ConvertBack(dbCharacteristic.DbCompuMethod.ConvertPhysToRep(dbCharacteristic.LowerLimit), ConversionData);
					else
						varMin = dbCharacteristic.LowerLimit;
					
					if (rtCharacteristic.scalingData.SercosMax.DataValid)
						varMax = rtCharacteristic.scalingData.GetMaxValue();
					else if (rtCharacteristic.ValueConverter != null)
						varMax = (double)rtCharacteristic.ValueConverter.ConvertBack(dbCharacteristic.DbCompuMethod.ConvertPhysToRep(dbCharacteristic.UpperLimit), ConversionData);
					else
						varMax = dbCharacteristic.UpperLimit;
					
					if (value > varMax || value < varMin)
						LoggerService.GetLogger().Warn("Characteristic value out of limits");
					
					sercos = value;
					validRepresented = false;
					validPhysical = false;
				}
				// In both branches the scaled form ends valid and bytes and ASCII are cleared.
				data = null;
				validSercos = true;
				validAscii = false;
				
				GenerateValueChanged(null);
			}
		}

		public string Physical_string
		{
			get
			{
				// The text is built from the represented value, not the cached physical one, using
				// the format string built in the constructor.
				return dbCharacteristic.DbCompuMethod.ConvertRepToDisplayString_Physical(Represented, physicalFormatString).Trim();
			}
		}

		public string Represented_string
		{
			get
			{
				// Always formatted as a whole number
				return string.Format("{0:0}", Represented).Trim();
			}
		}

		public string ScaledValueString
		{
			get
			{
				// The scaled display reuses the physical format string.
				return dbCharacteristic.DbCompuMethod.ConvertSercosToDisplayString(ScaledValue, physicalFormatString).Trim();
			}
		}

		public string Raw_data_string
		{
			get
			{
				// Each byte is prepended, so the last array element is printed first. For example,
				// bytes {0xFF, 0x01} give "0x01 FF". The Data call also fills the data field that
				// the loop reads.
				string returnValue = string.Empty;
				if (Data != null)
				{
					foreach (byte b in data)
					{	
						returnValue = string.Format("{0:X2} ", b) + returnValue;
					}
					returnValue = "0x" + returnValue;
				}
				return returnValue.Trim();
			}
		}

		/// <summary>
		/// Both arrays must be non-null. Arrays of different length are unequal without their
		/// content being compared.
		/// </summary>
		public static bool CompareByteArrays(byte[] array1, byte[] array2)
		{
			if (array1.Length != array2.Length)
			{
				return false;
			}
			else
			{
				for (int number = 0; number < array1.Length; number++)
				{
					if (array1[number] != array2[number])
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Add changeIncrement to the given byte array
		/// Returns a byte array with changeIncrement added.
		/// </summary>
		/// <param name="Data">
		/// A <see cref="byte"/>
		/// </param>
		/// <param name="changeIncrement">
		/// A <see cref="System.Int32"/>
		/// Representative change increment value.
		/// </param>
		/// <returns>
		/// A <see cref="byte"/>
		/// </returns>
		public static byte[] Add(byte[ ] Data, int changeIncrement)
		{
			// Treats the array as a little-endian number and adds changeIncrement from the lowest
			// byte upward, carrying into higher bytes. The array is changed in place and returned,
			// and a carry past the last byte is dropped. Example: {0xFF, 0x00} + 1 makes byte 0
			// equal 256, so it stores 0 and carries 1, and byte 1 becomes 0x01.
			for(int index = 0; index < Data.Length; index++)
			{
				int Add = Data[index] + changeIncrement;
				changeIncrement = 0;
				
				if(Add > 255)
				{
					changeIncrement = Add / 256;
					Add %= 256;
				}
				else if (Add < 0)
				{
					// Borrow case: for {0x00, 0x01} - 1, Add is -1 at byte 0, so the borrow is -1
					// + (-1 / 256) = -1 and the byte becomes -1 % 256 + 256 = 255. Byte 1 then
					// becomes 0, giving {0xFF, 0x00}.
					changeIncrement = -1 + Add / 256;
					Add = (Add % 256) + 256;
				}

				Data[index] = (byte)Add;
			}

			return Data;
		}

		/// <summary>
		/// Takes a raw data string in original form and parses it to a byte array that is in little Endian. 
		/// 
		/// Syntactic Example: 
		/// FF 00 00 01 -> 0x00000001FF 
		/// </summary>
		/// <param name="rawString"></param>
		/// <param name="Data"></param>
		/// <returns>true if successfully parsed, otherwise false.</returns>
		public static bool TryParseRawStringToData(string rawString, out byte[] Data)
		{
			// Parse the string and return if not in the correct format
			int rawStringLength = 0;
			int charactersAlreadyRead = 0;
			int array = 0;
			bool firstCharacter = true;
			
			// Spaces and any "0x" or "0X" split the text into hex tokens. Only the first token may
			// have an odd digit count; its leading digit is zero-padded into a byte of its own,
			// and an odd later token fails the parse. Empty input yields an empty array and true.
			string[] hexData = rawString.Split(new string[] { " ", "0x", "0X" }, StringSplitOptions.RemoveEmptyEntries);
			
			// Work out how long the hex data array should be
			foreach (string s in hexData) {
				rawStringLength += s.Length;
			}
			
			// The byte count is the total digit count halved and rounded up, so 3 digits give 2
			// bytes.
			string[] hexDataParsed = new string[(int)Math.Round(((decimal)rawStringLength / (decimal)2), MidpointRounding.AwayFromZero)];
			
			// Create a very big array of hex data
			foreach (string s in hexData) {
				if (s.Length % 2 != 0) {
					if (firstCharacter) {
						hexDataParsed[array] = s.Substring(charactersAlreadyRead, s.Length % 2).PadLeft(2, '0');
						array++;
					} else {
						Data = null;
						return false;
					}
				}
				charactersAlreadyRead = s.Length % 2;
				
				for (; charactersAlreadyRead < s.Length; charactersAlreadyRead += 2) {
					hexDataParsed[array] = s.Substring(charactersAlreadyRead, 2);
					array++;
				}
				firstCharacter = false;
			}
			
			Data = new byte[hexDataParsed.Length];
			array = 0;
			
			// Bytes are stored in reverse, so the first-written, most significant byte lands at
			// the highest index. Example: "0x1 FF" becomes "01" and "FF", giving {0xFF, 0x01},
			// which Raw_data_string prints back as "0x01 FF". A token that is not hex fails the
			// parse with null output.
			foreach (string specificHexByte in hexDataParsed) {
				try {
					Data[Data.Length - 1 - array] = (byte)int.Parse(specificHexByte, System.Globalization.NumberStyles.HexNumber);
					array++;
				} catch {
					Data = null;
					return false;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Within this class only Binary_data_string reads this, and 0 means every bit of every
		/// byte is shown.
		/// </summary>
		public int NoOfBits
		{
			get {
				return noOfBits;
			}
			set {
				noOfBits = value;
			}
		}
		
		//Format for 1010110100000110111011110011100
		public string Binary_data_string
		{
			get
			{
				string returnValue = string.Empty;
				string newChar = null;
				string rowString = null;
				
				if (Data != null)
				{
					// Number of full bytes to missing bits
					int missingBytes = 0;
					
					// Number of bits withing missingBytes + 1 to chop
					int missingBits = 0;
					
					// Bits beyond noOfBits are dropped from the top of the last byte. Example: 2
					// bytes with noOfBits 12 leave 4 surplus bits, so missingBytes is 0,
					// missingBits is 4, and only bits 3..0 of data[1] are printed.
					if (noOfBits != 0) {
						missingBytes = (data.Length * 8 - noOfBits) / 8;
						missingBits = (data.Length * 8 - noOfBits) % 8;
					}

					// Decrement only strings of length data.length - missingBytes
					for (int i = 0; i < data.Length - missingBytes; i++)
					{
						byte dataByte = data[i];
						int correctionBits = 0;
						
						// Check to see if current dataByte is the first one that has bits to be chopped
						if (i == data.Length - missingBytes - 1)
							correctionBits = missingBits;
						
						// Read binary backwards from most significant bit, skipping the chopped bits
						for (int j = 7 - correctionBits; j >= 0; j--)
						{
							if (((dataByte >> j) & 1) == 1)
								newChar = "1";
							else
								newChar = "0";
							
							rowString = rowString + newChar;
							if (j > 0 && j % 4 == 0)
								rowString = rowString + " ";
						}
						// Each byte's bits are prepended, so the highest-index byte comes first,
						// with nibbles separated by spaces and a trailing space kept. Example:
						// {0xAB, 0x0C} with 12 bits gives "1100 1010 1011 ".
						returnValue = rowString + " " + returnValue;
						rowString = string.Empty;
					}
				}
				return returnValue;
			}
		}

		public static string ByteToASCII(byte[] byteString)
		{
			ASCIIEncoding encoder = new ASCIIEncoding();      
			return encoder.GetString(byteString);
		}

		/// <summary>
		/// Converts an ASCII string to a byte array
		/// </summary>
		/// <param name="s"></param>
		/// <returns>byte array where the array index corresponds to the character in the string</returns>
		public static byte[][] ASCIIToByte(string s)
		{
			// Returns one single-byte array per character. ASCIIEncoding maps each character to
			// one byte, so the lengths match. The Data getter uses only element [0].
			ASCIIEncoding encoder = new ASCIIEncoding();
			byte[][] byteString = new byte[s.Length][];
			byte[] bytes = encoder.GetBytes(s);
			
			for(int i = 0; i < bytes.Length; i++){
				byteString[i] = new byte[]{bytes[i]};
			}
			
			return byteString;
		}

		/// <summary>
		/// Takes a binary data string in original form and parses it to a byte array that is in Little Endian. 
		/// 
		/// Syntactic Example: 
		/// 1111 1011 0000 1100 -> 0xFB0C
		/// </summary>
		/// <param name="binaryString"></param>
		/// <param name="Data"></param>
		/// <returns>true if parsed successfully, otherwise false.</returns>
		public static bool TryParseBinaryStringToData(string binaryString, out byte[] Data)
		{
			// Splits on spaces into groups of binary digits. Only the first group may have a
			// length that is not a multiple of 4, and it is zero-padded on the left into a nibble.
			string[] splittedString = binaryString.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);

			int binaryStringLength = 0;
			int charactersAlreadyRead = 0;
			int array = 0;

			foreach (string s in splittedString)
			{
				binaryStringLength += s.Length;
			}

			// Always round up away from zero because parsed data will always have a trailing 0 in it
			string[] binaryDataParsed = new string[(int)Math.Ceiling(binaryStringLength / 4.0)];

			// Make the data have an even amount of nibbles
			if(binaryDataParsed.Length % 2 != 0)
			{
				// With an odd nibble count a leading "0000" nibble is added so that the nibbles
				// pair into bytes. Example: "101 1111 0000" has 11 digits and 3 nibbles, so it
				// becomes "0000", "0101", "1111", "0000".
				binaryDataParsed = new string[binaryDataParsed.Length + 1];
				binaryDataParsed[array] = "0000";
				array++;
			}

			bool firstCharacter = true;

			// Create a very big array of binary Data
			foreach (string s in splittedString)
			{
				if (s.Length % 4 != 0)
				{
					if (firstCharacter)
					{
						binaryDataParsed[array] = s.Substring(charactersAlreadyRead, s.Length % 4).PadLeft(4, '0');
						array++;
					}
					else
					{
						Data = null;
						return false;
					}
				}

				charactersAlreadyRead = s.Length % 4;
					
				for (; charactersAlreadyRead < s.Length; charactersAlreadyRead += 4)
				{
					binaryDataParsed[array] = s.Substring(charactersAlreadyRead, 4);
					array++;
				}

				firstCharacter = false;
			}

			// Pairs are written from the highest index down. In the example, ("0000","0101")
			// becomes 0x05 at Data[1] and ("1111","0000") becomes 0xF0 at Data[0], giving {0xF0,
			// 0x05}. Empty input yields an empty array and true.
			Data = new byte[binaryDataParsed.Length/2];
			for (int hexByteNo = 0; hexByteNo < binaryDataParsed.Length; hexByteNo += 2)
			{
				byte decimalValue = 0;
				// Within each pair the first nibble supplies bits 7..4 and the second bits 3..0.
				// Any character other than '0' or '1' fails the parse.
				for (int nibbleBit = 0; nibbleBit < 4; nibbleBit++)
				{
					// First nibble of each hex byte
					if (binaryDataParsed[hexByteNo][nibbleBit] == '1')
						decimalValue += (byte)Math.Pow(2, 7 - nibbleBit);
					else if (binaryDataParsed[hexByteNo][nibbleBit] != '0')
					{
						Data = null;
						return false;
					}
				}
				for (int nibbleBit = 0; nibbleBit < 4; nibbleBit++)
				{
					// Second nibble of each hex byte
					if (binaryDataParsed[hexByteNo + 1][nibbleBit] == '1')
						decimalValue += (byte)Math.Pow(2, 3 - nibbleBit);
					else if (binaryDataParsed[hexByteNo + 1][nibbleBit] != '0')
					{
						Data = null;
						return false;
					}
				}
				
				// (originalData.Length - i)/2 - 1 moves byte positionning forwards from ie: 8 bytes, 4 then 2 then zero
				Data[(binaryDataParsed.Length - hexByteNo) / 2 - 1] = decimalValue;
			}
			return true;
		}

		/// <summary>
		/// Only the exact uppercase names "PHYS" and "SERCOS" gain units here; ToString then trims
		/// and upper-cases whatever is passed.
		/// </summary>
		public string GetDisplayString(string displayType, bool show_unit)
		{
			if(show_unit)
			{
				if(displayType == "PHYS")
					displayType = "PHYSUNITS";
				else if(displayType == "SERCOS")
					displayType = "SERCOSUNITS";
			}
			
			return ToString(displayType, null);
		}

		public string GetDebugInfo()
		{
			// Each line calls a getter that may derive and cache values on this instance. For
			// instance, the ASCII line marks the decoded text valid.
			return "Raw data   : " + ToString("RAW", null) + "\n" +
					"Represented: " + ToString("REP", null) + "\n" +
					"Physical   : " + ToString("PHYSUNITS", null) + "\n" +
					"Binary     : " + ToString("BIN", null) + "\n" +
					"ASCII      : " + ToString("ASCII", null) + "\n" +
				    "Sercos     : " + ToString("SERCOSUNITS", null) + "\n";  
		}

		public string ToString(string format, IFormatProvider provider)
		{
			// We only use a very limited subset of ToString formatting.

			if (string.IsNullOrEmpty(format))
				format = "PHYS";
			
			// Format the string.
			format = format.Trim().ToUpperInvariant();
			
			// If no provider is passed use the current one
			if (provider == null)
				provider = System.Globalization.NumberFormatInfo.CurrentInfo;
			
			// Named formats ignore the provider. Any other string is passed, upper-cased, to
			// double.ToString on the physical value, so "f2" becomes "F2". A null or empty format
			// selects "PHYS".
			switch (format)
			{
			case "RAW": 
				return Raw_data_string;
			case "REP": 
				return Represented_string;
			case "PHYS":
				return Physical_string;
			case "PHYSUNITS":
				return ToString("PHYS", provider) + " " + physicalUnit;
			case "SERCOSUNITS":
				return ToString("SERCOS", provider) + " " + ScaledUnit;
			case "BIN":
				return Binary_data_string;
			case "ASCII":
				return Ascii;
			case "SERCOS":
				return ScaledValueString;
			default:
				//If not a know format just return the Physical value.
				return Physical.ToString(format, provider);
			}
		}

		public LORREVEX_Value Clone()
		{
			// The copy is built from the same runtime characteristic, so it re-reads the units and
			// display format. Because the Data getter derives bytes from any valid form, the later
			// branches run only when Data yields null, such as after a packing overflow. The byte
			// array is shared by reference between the original and the copy, and reading Data
			// here also caches it on this instance.
			LORREVEX_Value Duplicate = new LORREVEX_Value(rtCharacteristic);

			// Copy the current value across
			// Most accurrent set first
			// Physical        -> Represented -> Sercos -> Binary
			// 0x0000000000001 -> 1           -> 0.00001 -> 000000000000000000000000000001
			// Physical is most accurrate
			if (Data != null)
			{
				Duplicate.Data = Data;
			}
			else if (validPhysical)
			{
				Duplicate.Physical = Physical;
			}
			else if (validRepresented)
			{
				Duplicate.Represented = Represented;
			}
			else if (validSercos)
			{
				Duplicate.ScaledValue = ScaledValue;
			}

			return Duplicate;
		}
	}
}
