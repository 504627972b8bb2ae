/*
 * Holds a position of up to five integer indices (X, Y, Z, 4, 5) and keeps each one inside an
 * exclusive upper bound taken from an LORREVEX_RTCharacteristic's NumX through Num5. The per-axis
 * setters enforce the bounds, and AddCharacteristic clamps values that are already stored when the
 * bounds change. LoadFromXML, SaveToXML and ToString share one nesting rule: an axis takes part
 * only if its bound and the bounds of all earlier axes are greater than 1. Because both XML
 * methods use the same element names, saved output can be loaded back.
 */
using System;
using System.Xml;

namespace LORREVEX.RT
{
    /// <summary>LORREVEX_index</summary>
    public class LORREVEX_index
    {
        /// <summary>get and set the Indices attribute</summary>
        public int[] Indices { get { return indices; } set { if (value.Length > 0) { IndexX = value[0];} if (value.Length > 1) { IndexY = value[1]; } if (value.Length > 2) { IndexZ = value[2]; } if (value.Length > 3) { Index4 = value[3]; } if (value.Length > 4) { Index5 = value[4]; } } }

        /// <summary>
        /// Starts as five zeroes; slot order is X, Y, Z, 4, 5.
        /// </summary>
        private int[] indices = new int[5];
        /// <summary>
        /// The max fields are exclusive upper bounds: a setter accepts only 0 to max-1.
        /// </summary>
        private int maxX;
        private int maxY;
        private int maxZ;
        private int max4;
        private int max5;

        /// <summary>LORREVEX_index constructor</summary>
        public LORREVEX_index(LORREVEX_RTCharacteristic characteristic)
        {
            AddCharacteristic(characteristic);
        }

        /// <summary>LORREVEX_index constructor</summary>
        public LORREVEX_index()
        {
            // With every bound at int.MaxValue, the setters accept any non-negative value, and the
            // XML methods and ToString include all five axes.
            this.maxX = int.MaxValue;
            this.maxY = int.MaxValue;
            this.maxZ = int.MaxValue;
            this.max4 = int.MaxValue;
            this.max5 = int.MaxValue;
        }

        /// <summary>Add a Characteristic</summary>
        public void AddCharacteristic(LORREVEX_RTCharacteristic characteristic)
        {
            // Bounds are replaced first, then stored indices that are too large are clamped, e.g.
            // NumX 4 with index 7 gives 3.
            this.maxX = characteristic.NumX;
            this.maxY = characteristic.NumY;
            this.maxZ = characteristic.NumZ;
            this.max4 = characteristic.Num4;
            this.max5 = characteristic.Num5;
            // The clamps write the array directly instead of using the setters, so a bound of 0
            // leaves the index at -1, which no setter would accept.
            if (Indices[0] >= maxX)
            {
                Indices[0] = maxX - 1;
            }
            if (Indices[1] >= maxY)
            {
                Indices[1] = maxY - 1;
            }
            if (Indices[2] >= maxZ)
            {
                Indices[2] = maxZ - 1;
            }
            if (Indices[3] >= max4)
            {
                Indices[3] = max4 - 1;
            }
            if (Indices[4] >= max5)
            {
                Indices[4] = max5 - 1;
            }
        }

        /// <summary>get and set the index of the object (overwritting)</summary>
        public int IndexX { 
            get { 
                return Indices[0]; 
            } 
            set 
            {
                // A value outside 0 to maxX-1 is dropped without an error, and the old index
                // stays.
                if (value<maxX&&value>-1)
                {
                    Indices[0] = value;
                }
            } 
        }

        /// <summary>set X to invalid</summary>
        public void InvalidateX()
        {
            // Writes the array directly because the IndexX setter refuses -1; ToString and
            // SaveToXML then output -1.
            Indices[0] = -1;
        }

        /// <summary>get and set the index of the object (overwritting)</summary>
        public int IndexY
        {
            get
            {
                if (Indices.Length>1)
                {
                    return Indices[1];
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                // Same rule as IndexX: a value is stored only when it is within 0 to maxY-1.
                if (Indices.Length > 1 && value < maxY && value > -1)
                {
                    Indices[1] = value;
                }
            }
        }

        /// <summary>get and set the index of the object (overwritting)</summary>
        public int IndexZ
        {
            get
            {
                if (Indices.Length > 2)
                {
                    return Indices[2];
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                if (Indices.Length >2 && value < maxZ && value > -1)
                {
                    Indices[2] = value;
                }
            }
        }

        /// <summary>get and set the index of the object (overwritting)</summary>
        public int Index4 
        {
            get
            {
                if (Indices.Length > 3)
                {
                    return Indices[3];
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                if (Indices.Length > 3 && value < max4 && value > -1)
                {
                    Indices[3] = value;
                }
            }
        }

        /// <summary>get and set the index of the object (overwritting)</summary>
        public int Index5
        {
            get
            {
                if (Indices.Length > 4)
                {
                    return Indices[4];
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                if (Indices.Length > 4 && value < max5 && value > -1)
                {
                    Indices[4] = value;
                }
            }
        }

        /// <summary>Loads from an XmlElement</summary>
        public void LoadFromXML(XmlElement thisNode)
        {
            // Each child element is read only if this and all earlier bounds exceed 1; for bounds
            // 3,1,5 only indexX is read.
            if (maxX>1)
            {
                // A missing element makes SelectSingleNode return null and throws; text outside
                // the Int16 range makes Convert.ToInt16 throw an OverflowException; an in-range
                // number that exceeds the bound is ignored by the setter.
                this.IndexX = Convert.ToInt16(thisNode.SelectSingleNode("indexX").InnerText.Trim());
                if (maxY > 1)
                {
                    this.IndexY = Convert.ToInt16(thisNode.SelectSingleNode("indexY").InnerText.Trim());
                    if (maxZ>1)
                    {
                        this.IndexZ = Convert.ToInt16(thisNode.SelectSingleNode("indexZ").InnerText.Trim());
                        if (max4>1)
                        {
                            this.Index4 = Convert.ToInt16(thisNode.SelectSingleNode("index4").InnerText.Trim());
                            if (max5>1)
                            {
                            this.Index5 = Convert.ToInt16(thisNode.SelectSingleNode("index5").InnerText.Trim());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>save to an XmlElement</summary>
        public void SaveToXML(XmlElement thisNode)
        {
            // Appends child elements under the same nesting rule as LoadFromXML, so the element
            // count matches what a later load will read.
            if (maxX>1)
            {
                // AppendChild returns the new element, so its text is set in the same statement.
                thisNode.AppendChild(thisNode.OwnerDocument.CreateElement("indexX")).InnerText = this.IndexX.ToString();
                if (maxY>1)
                {
                    thisNode.AppendChild(thisNode.OwnerDocument.CreateElement("indexY")).InnerText = this.IndexY.ToString();
                    if (maxZ>1)
                    {
                        thisNode.AppendChild(thisNode.OwnerDocument.CreateElement("indexZ")).InnerText = this.IndexZ.ToString();
                        if (max4>1)
                        {
                            thisNode.AppendChild(thisNode.OwnerDocument.CreateElement("index4")).InnerText = this.Index4.ToString();
                            if (max5>1)
                            {
                            thisNode.AppendChild(thisNode.OwnerDocument.CreateElement("index5")).InnerText = this.Index5.ToString();
                        }
                    }
                }
            }
                }
        }

        public override string ToString()
        {
            string returnValue=string.Empty;
            // Returns an empty string when maxX is 1 or less; e.g. bounds 3,2,1 with indices 2,1
            // give "[2, 1]".
            if (maxX > 1)
            {
                returnValue = "["+IndexX.ToString();
                if (maxY > 1)
                {
                    returnValue = returnValue + ", " + IndexY.ToString() ;
                    if (maxZ > 1)
                    {
                        returnValue = returnValue + ", " + IndexZ.ToString();
                        if (max4 > 1)
                        {
                            returnValue = returnValue + ", " + Index4.ToString();
                            if (max5 > 1)
                            {
                                returnValue = returnValue + ", " + Index5.ToString();
                            }
                        }
                    }
                }
                // The closing bracket is added only inside the maxX branch, so it always pairs
                // with the opening one.
                returnValue += "]";
            }
            return returnValue;
        }
    }
}
