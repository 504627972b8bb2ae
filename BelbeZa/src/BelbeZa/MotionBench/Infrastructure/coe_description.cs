using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
namespace BelbeZa.MotionBench.Infrastructure
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class coe_description
    {

        /// <remarks/>
        private coe_object_description[] object_listField;


        /// <remarks/>
        [XmlArrayItem("object", IsNullable = false)]
        public coe_object_description[] object_list
        {
            get
            {
                return this.object_listField;
            }
            set
            {
                this.object_listField = value;
            }
        }
    }
}
