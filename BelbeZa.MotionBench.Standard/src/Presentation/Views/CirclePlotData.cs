/*
 * Maps an encoder source to the device parameter names that configure and measure a cos/sin
 * encoder. The constructor fills two lookups keyed by source, one for Motor and one for External.
 * The EncoderSource property sets the default source and raises PropertyChanged only when the
 * value actually changes. The overloads without an argument read that property and forward to the
 * keyed versions, which throw KeyNotFoundException for any source without an entry.
 */
using System.Collections.Generic;
using BelbeZa.MotionBench.Devices.Domain;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
	public class CirclePlotData : INotifyPropertyChanged
	{
		#region Fields
		/// <summary>
		/// Members follow the order of the names in each parameterNameLookup list. The External
		/// list holds only six names, so EncoderPhaseCompensation (position 6) exists for Motor
		/// alone.
		/// </summary>
		public enum EncoderData
		{
			EncoderCosSinOffset,
			EncoderCosSinGain,
			EncoderCosSinAmplitudeMin,
			EncoderCosSinAmplitudeMax,
			EncoderSource,
			EncoderControlWord,
			EncoderPhaseCompensation
		}

		/// <summary>
		/// Members follow the order of the names in each measurmentNameLookup list, from position 0
		/// to 3.
		/// </summary>
		public enum EncoderMeasurmentData
		{
			EncoderCosSin,
			EncoderCosSinAdjusted,
			EncoderCosSinAmpSquared,
			EncoderCosSinAmpSquaredrAdjusted
		}

		private EncoderSource encoderSource;

		private Dictionary<EncoderSource, List<string>> parameterNameLookup = new Dictionary<EncoderSource, List<string>>();
		private Dictionary<EncoderSource, List<string>> measurmentNameLookup = new Dictionary<EncoderSource, List<string>>();

		#endregion// Fields

		public CirclePlotData()
		{
			//Parameters
			parameterNameLookup.Add(EncoderSource.Motor, 
								new List<string>() { "MCPOS__as16EncoderCosSin_Offset_Motor", 
												  "MCPOS__as16EncoderCosSin_Gain_Motor", 
												  "MCPOS_u16EncoderCosSin_Amplitude_Min_Motor", 
												  "MCPOS_u16EncoderCosSin_Amplitude_Max_Motor",
												  "MCPOS_en16Source_Motor",
												  "MCPOS_biMotorEncoder_ControlWord",
												  "MCPOS_s32EncoderPhase_Comp" });

			//measurements
			measurmentNameLookup.Add(EncoderSource.Motor, 
								new List<string>() { "MCPOS_as16EncoderCosSin_Motor", "MCPOS_as16EncoderCosSin_Motor_Adjusted",
														"MCPOS_s32EncoderCosSin_AmpSquared_Motor", "MCPOS_s32EncoderCosSin_AmpSquared_Motor_Adjusted" });

			// With six names here against seven for Motor, callers of GetParameterNames must not
			// assume both sources return the same count.
			parameterNameLookup.Add(EncoderSource.External, 
							   new List<string>() { "PEST__as16EncoderCosSin_Offset_External", 
												 "PEST__as16EncoderCosSin_Gain_External", 
												 "PEST_u16EncoderCosSin_Amplitude_Min_External", 
												 "PEST_u16EncoderCosSin_Amplitude_Max_External",
												 "PEST_en16Source_External",
												 "PEST_biExternalEncoder_ControlWord"});

			measurmentNameLookup.Add(EncoderSource.External, 
						   new List<string>() { "PEST_as16EncoderCosSin_External", "PEST_as16EncoderCosSin_External_Adjusted",
												   "PEST_s32EncoderCosSin_AmpSquared_External", "PEST_s32EncoderCosSin_AmpSquared_External_Adjusted" });
		}

		#region Properties

		public EncoderSource EncoderSource
		{
			get { return encoderSource; }
			set
			{
				if (encoderSource != value)
				{
					encoderSource = value;
					// The string must match the property name exactly, or listeners bound to
					// EncoderSource will not see the change.
					OnPropertyChanged("EncoderSource");
				}
			}
		}

		#endregion
		#region Methods

		public List<Parameter> GetMeasurementParameters()
		{
			return GetMeasurementParameters(this.EncoderSource);
		}

		/// <summary>
		/// Builds six entries from the four names. Names 0 and 1 are each added twice, with a
		/// second argument of 0 and then 1. Names 2 and 3 are added once each, through the
		/// single-argument constructor.
		/// </summary>
		public List<Parameter> GetMeasurementParameters(EncoderSource encoderSource)
		{
			List<Parameter> parameters = new List<Parameter>();

			parameters.Add(new Parameter(measurmentNameLookup[encoderSource][0], 0));
			parameters.Add(new Parameter(measurmentNameLookup[encoderSource][0], 1));
			parameters.Add(new Parameter(measurmentNameLookup[encoderSource][1], 0));
			parameters.Add(new Parameter(measurmentNameLookup[encoderSource][1], 1));
			parameters.Add(new Parameter(measurmentNameLookup[encoderSource][2]));
			parameters.Add(new Parameter(measurmentNameLookup[encoderSource][3]));
			return parameters;

		}

		public List<string> GetParameterNames()
		{
			return GetParameterNames(this.EncoderSource);
		}

		/// <summary>
		/// Returns the stored list itself, so a caller that edits it changes the lookup for every
		/// later call.
		/// </summary>
		public List<string> GetParameterNames(EncoderSource encoderSource)
		{
			return parameterNameLookup[encoderSource];
		}
		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		
		}
		#endregion
	}

}
