using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// The parameters left out when parameters are saved or reset, per field bus, as read from
    /// the ExcludedParameters.xml file:
    /// &lt;ExcludedParameters&gt;&lt;FieldBus Type="SoE"&gt;&lt;Ids&gt;&lt;Id&gt;32769&lt;/Id&gt;&lt;/Ids&gt;&lt;/FieldBus&gt;&lt;/ExcludedParameters&gt;
    /// </summary>
    [XmlRoot("ExcludedParameters")]
    public class ExcludedParameters
    {
        [XmlElement("FieldBus")]
        public List<ExcludedParametersFieldBus> FieldBus { get; set; } = new List<ExcludedParametersFieldBus>();

        public ExcludedParametersFieldBus GetExcludedParametersCoE()
        {
            return this.FieldBus.FirstOrDefault(x => x.Type == "CoE");
        }

        public ExcludedParametersFieldBus GetExcludedParametersSoE()
        {
            return this.FieldBus.FirstOrDefault(x => x.Type == "SoE");
        }
    }

    public class ExcludedParametersFieldBus
    {
        [XmlAttribute]
        public string Type { get; set; }

        public ExcludedParametersIds Ids { get; set; } = new ExcludedParametersIds();
    }

    /// <summary>
    /// CoE ids are "index.subindex" or a range "index.from-to"; SoE ids are IDNs.
    /// </summary>
    public class ExcludedParametersIds
    {
        [XmlElement("Id")]
        public string[] Id { get; set; } = new string[0];
    }
}
