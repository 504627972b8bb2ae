using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;


namespace BelbeZa.MotionBench.Connections.Domain
{
   [Serializable]
   [GeneratedCode( "xsd", "4.8.3928.0" )]
   [XmlType( Namespace = "http://schemas.motionbench.example/FirmwarePackageDescription/2020/02" )]
   public enum CheckRevisionNoType
   {
      NONE = 0,
      EQ = 1,
      EQ_G = 2,
      LW_EQ = 3,
      RANGE = 4,
   }
}
