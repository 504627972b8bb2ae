using System;

namespace BelbeZa.MotionBench.Infrastructure
{
    /// <summary>
    /// Defines the different FieldBus types that the MotionBench supports
    /// </summary>
    /// <remarks>
    /// There are currently two bus types supported: CoE and SoE
    /// </remarks>
    public enum FieldBusType
    {
        /// <summary>
        /// Unknown bus type
        /// </summary>
        Unknown,

        /// <summary>
        /// CanOpen over EtherCAT
        /// </summary>
        CoE,
        
        /// <summary>
        /// SercOpen over EtherCAT
        /// </summary>
        SoE
    }

    /// <summary>
    /// Defines the interface that must be implemented to convert from undisplayed units to
    /// displayed units.
    /// </summary>
    public interface IValueConverter
    {
        bool ApplyProfileScaling { get; set; }
        bool ForceDeferredScaling { get; set; }


        /// <summary>
        /// Converts an un-displayed value (i.e. raw or represented value) to a displayed (physical) value
        /// </summary>
        /// <param name="value">un-displayed value to convert</param>
        /// <param name="conversionData">required items for conversion process</param>
        /// <returns>converted displayed value</returns>
        object Convert(object value, IConversionData conversionData);


        /// <summary>
        /// Converts a displayed value back to an un-displayed value
        /// </summary>
        /// <param name="value">displayed value to from</param>
        /// <param name="conversionData">required items for conversion process</param>
        /// <returns>converted un-displayed value</returns>
        object ConvertBack(object value, IConversionData conversionData);


        /// <summary>
        /// read the units used for the given converter instance
        /// </summary>
        /// <param name="conversionData">required items for conversion process</param>
        /// <returns>units string</returns>
        string ReadUnits(IConversionData conversionData);

        /// <summary>
        /// read the scaling used for the given converter instance
        /// </summary>
        /// <param name="conversionData">required items for conversion process</param>
        void ReadScaling(IConversionData conversionData);

        /// <summary>
        /// gets an instance of a IFormatterServices type
        /// </summary>
        /// <returns>IFormatterServices type</returns>
        IFormatterServices GetFormatterServices();
    }

    /// <summary>
    /// inteface that should be provided by objects that are to provide the generic data used to 
    /// converter raw data to physical etc.
    /// </summary>
    public interface IScalingDataProvider
    {
        RuntimeScalingInformation ScalingData { get; }
        bool IsDeferredScaling { get; }
    }


    public interface IFormatterServices
    {
        string DisplayUnits(string units);
    }

    /// <summary>
    /// Provides a common interface for creating the various components of a profile. For all profile types
    /// we need to create a ProfileMetaData, ScalingInformation and ProfileData.
    /// </summary>
    public interface IProfileFactory
    {
        FieldBusType FieldBusType { get; }

        /// <summary>
        /// Creates the ProfileMetaData for this profile type
        /// </summary>
        ProfileMetaData CreateProfileMetaData();

        /// <summary>
        /// Creates the ProfileScalingInfo for this profile type
        /// </summary>
        RuntimeScalingInformation CreateRuntimeScalingInformation();

        /// <summary>
        /// Creates the ProfileData for this profile type
        /// </summary>
        ProfileData CreateProfileData();
    }

    /// <summary>
    /// interface that defines the information needed for the conversion process.
    /// </summary>
    /// <remarks>
    /// This information comes from different sources depending on the conversion required and is hence 
    /// abstracted behind appropriate interface implementation by the LORREVEX classes.
    /// </remarks>
    public interface IConversionData
    {
        /// <summary>
        /// the profile data associated with a measurement / parameter
        /// </summary>
        ProfileData ProfileData { get; }

        /// <summary>
        /// meta data associated with the profile
        /// </summary>
        ProfileMetaData ProfileMetaData { get; }
        

        /// <summary>
        /// the LORREVEX runtime characteristic i.e. measurement or parameter
        /// </summary>
        LORREVEX.RT.LORREVEX_RTCharacteristic RTCharacteristic { get; }
        

        /// <summary>
        /// the LORREVEX runtime device
        /// </summary>
        LORREVEX.RT.LORREVEX_RTDevice RtDevice { get; }
    }




    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    public enum ItemChoiceType {
        
        sercos_unit_dyn_address,

        sercos_unit_stat,
    }

    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    public enum Item1ChoiceType {
        
        sercos_conversion_factor_dyn_address,

        sercos_conversion_factor_stat,
    }

    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    public enum Item2ChoiceType {
        
        sercos_decimal_display_dyn_address,

        sercos_decimal_display_stat,
    }
}
