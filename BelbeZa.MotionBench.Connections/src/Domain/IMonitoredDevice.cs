/*
 * Describes a device being watched: its identity values, endpoint, online state, a duration and
 * the underlying runtime device. It raises property-change notifications and is disposable.
 */
using System;
using System.ComponentModel;

using BelbeZa.MotionBench.Connections.Gateways.Interfaces;

using LORREVEX.RT;


namespace BelbeZa.MotionBench.Connections.Domain
{
   public interface IMonitoredDevice: IDisposable, INotifyPropertyChanged
   {
      /// <summary>
      /// Name is the only member a caller can set.
      /// </summary>
      string         Name            { get; set; }
      int            VendorId        { get; }
      ProductCode    ProductCode     { get; }
      FirmwareSignature FirmwareSignature { get; }
      DeviceEndPoint EndPoint        { get; }
      string         SerialNumber    { get; }

      bool   IsOnline   { get; }
      TimeSpan Duration { get; }

      LORREVEX_RTDevice BaseDevice { get; }
   }
}
