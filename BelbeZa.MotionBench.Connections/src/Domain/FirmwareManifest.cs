using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;
using System;

namespace BelbeZa.MotionBench.Connections.Domain {

	[GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(Namespace="http://schemas.belbeza.com/FirmwarePackageDescription/2020/02")]
	[XmlRootAttribute("PackageItems", Namespace="http://schemas.belbeza.com/FirmwarePackageDescription/2020/02", IsNullable=false)]
	public class FirmwareManifest {
		
		private FileItemType[] fileField;
		
		[XmlElementAttribute("File")]
		public FileItemType[] Files {
			get {
				return this.fileField;
			}
			set {
				this.fileField = value;
			}
		}
	}


	[GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(Namespace="http://schemas.belbeza.com/FirmwarePackageDescription/2020/02")]
	public class FileItemType {
		
		private string nameField;
		
		private string versionField;
		
		private TargetDeviceInformationType deviceInformationField;
		
		private XCPType xCPField;
		
		private FileType typeField;

		public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
		
		public string Version {
			get {
				return this.versionField;
			}
			set {
				this.versionField = value;
			}
		}
		
		public TargetDeviceInformationType DeviceInformation {
			get {
				return this.deviceInformationField;
			}
			set {
				this.deviceInformationField = value;
			}
		}
		
		public XCPType XCP {
			get {
				return this.xCPField;
			}
			set {
				this.xCPField = value;
			}
		}
		
		[XmlAttributeAttribute()]
		public FileType Type {
			get {
				return this.typeField;
			}
			set {
				this.typeField = value;
			}
		}
	}

	[GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(Namespace="http://schemas.belbeza.com/FirmwarePackageDescription/2020/02")]
	public class TargetDeviceInformationType {
		
		private string[] productIdField;
		
		private SupportedHardwareRevisionType hardwareRevisionField;
		
		[XmlArrayItemAttribute("Id", IsNullable=false)]
		public string[] ProductId {
			get {
				return this.productIdField;
			}
			set {
				this.productIdField = value;
			}
		}
		
		public SupportedHardwareRevisionType HardwareRevision {
			get {
				return this.hardwareRevisionField;
			}
			set {
				this.hardwareRevisionField = value;
			}
		}
	}

	[GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(Namespace="http://schemas.belbeza.com/FirmwarePackageDescription/2020/02")]
	public class SupportedHardwareRevisionType {
		
		private CheckRevisionNoType checkRevisionNoField;
		
		private uint hardwareRevisionField;
		
		private uint hardwareRevisionRangeField;
		
		private bool hardwareRevisionRangeFieldSpecified;

		public CheckRevisionNoType CheckRevisionNo {
			get {
				return this.checkRevisionNoField;
			}
			set {
				this.checkRevisionNoField = value;
			}
		}
		
		public uint HardwareRevision {
			get {
				return this.hardwareRevisionField;
			}
			set {
				this.hardwareRevisionField = value;
			}
		}
		
		public uint HardwareRevisionRange {
			get {
				return this.hardwareRevisionRangeField;
			}
			set {
				this.hardwareRevisionRangeField = value;
			}
		}
		
		[XmlIgnoreAttribute()]
		public bool HardwareRevisionRangeSpecified {
			get {
				return this.hardwareRevisionRangeFieldSpecified;
			}
			set {
				this.hardwareRevisionRangeFieldSpecified = value;
			}
		}
	}

	[GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(Namespace="http://schemas.belbeza.com/FirmwarePackageDescription/2020/02")]
	public class XCPType {
		
		private string a2LField;
		
		private string commsProfileField;

		public string A2L {
			get {
				return this.a2LField;
			}
			set {
				this.a2LField = value;
			}
		}
		
		public string CommsProfile {
			get {
				return this.commsProfileField;
			}
			set {
				this.commsProfileField = value;
			}
		}
	}

}
