using System.ComponentModel;
using System.Linq;

namespace LORREVEX.RT
{
    /// <summary>
    /// The measurement items of all devices, bindable (a grid shows it); an item's property
    /// change is reported as ItemChanged.
    /// </summary>
    public class RTMeasurementItemList : BindingList<LORREVEX_RTMeasurementItem>
    {
        /// <summary>The first item measuring element indexX of the named characteristic of the device, or null.</summary>
        public LORREVEX_RTMeasurementItem FindItem(LORREVEX_RTDevice rtDevice, string name, int indexX)
        {
            return this.FirstOrDefault(x => x.rtCharacteristic.rtDevice == rtDevice && x.Name == name && x.IndexX == indexX);
        }
    }
}
