using System.Collections.Generic;

namespace NationalInstruments.Tdms
{
    /// <summary>A named object in a TDMS file: a file, channel group, channel or property.</summary>
    public interface ITdmsObject
    {
        string Name { get; }

        /// <summary>The file, group or channel that holds this object; null for a file.</summary>
        ITdmsContainerObject Parent { get; }
    }

    /// <summary>A TDMS object that holds properties and child objects.</summary>
    public interface ITdmsContainerObject : ITdmsObject
    {
        string Description { get; }

        TdmsPropertyCollection GetProperties();

        IEnumerable<ITdmsContainerObject> GetChildren();
    }
}
