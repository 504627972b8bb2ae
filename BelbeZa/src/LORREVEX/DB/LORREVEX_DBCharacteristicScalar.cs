/*
 * Four characteristic variants (scalar, curve, ASCII text and value block) share all behaviour
 * with LORREVEX_DBCharacteristic. Each constructor passes the owning device to the base
 * constructor, and each LoadFromXML override only calls the base loader. None of them adds fields
 * or parsing of its own, so the variants differ only in the runtime type that a caller creates and
 * can later test for. Parsing specific to one kind belongs in its override, after the base call,
 * so that the shared fields are already filled.
 */
using System.Xml;

namespace LORREVEX.DB
{
	/// <summary>
	/// Holds no state beyond the base class; a scalar differs from the other characteristic kinds
	/// only in its type.
	/// </summary>
	public class LORREVEX_DBCharacteristicScalar : LORREVEX_DBCharacteristic
    {
        #region Constructors
        // <constructors>
        public LORREVEX_DBCharacteristicScalar(LORREVEX_DBDevice newParent) : base (newParent)
        {
	   	}

        // </constructors>
        #endregion

        #region Public Methods
        //--------------------------------------------------
        // <public methods>
        public override void LoadFromXML(XmlElement newElement)
        {
            // Calling the base loader first keeps the shared fields set before any scalar-specific
            // parsing added below it.
            base.LoadFromXML(newElement);
        }
        // </public methods>
        //--------------------------------------------------
        #endregion 
    }

    /// <summary>
    /// Same shape as the scalar variant: the device goes to the base constructor and loading is
    /// fully delegated.
    /// </summary>
    public class LORREVEX_DBCharacteristicCurve : LORREVEX_DBCharacteristic
    {
        #region Constructors
        // <constructors>
        public LORREVEX_DBCharacteristicCurve(LORREVEX_DBDevice newParent)
            : base(newParent)
        {
        }

        // </constructors>
        #endregion

        #region Public Methods
        //--------------------------------------------------
        // <public methods>
        public override void LoadFromXML(XmlElement newElement)
        {
            base.LoadFromXML(newElement);
        }
        // </public methods>
        //--------------------------------------------------
        #endregion 
    }

    public class LORREVEX_DBCharacteristicASCII : LORREVEX_DBCharacteristic
    {
        #region Constructors
        // <constructors>
        public LORREVEX_DBCharacteristicASCII(LORREVEX_DBDevice newParent)
            : base(newParent)
        {
        }

        // </constructors>
        #endregion

        #region Public Methods
        //--------------------------------------------------
        // <public methods>
        public override void LoadFromXML(XmlElement newElement)
        {
            base.LoadFromXML(newElement);
        }
        // </public methods>
        //--------------------------------------------------
        #endregion 
    }

    public class LORREVEX_DBCharacteristicValBlock : LORREVEX_DBCharacteristic
    {
        #region Constructors
        // <constructors>
        public LORREVEX_DBCharacteristicValBlock(LORREVEX_DBDevice newParent)
            : base(newParent)
        {
        }

        // </constructors>
        #endregion

        #region Public Methods
        //--------------------------------------------------
        // <public methods>
        public override void LoadFromXML(XmlElement newElement)
        {
            base.LoadFromXML(newElement);
        }
        // </public methods>
        //--------------------------------------------------
        #endregion 
    }
}
