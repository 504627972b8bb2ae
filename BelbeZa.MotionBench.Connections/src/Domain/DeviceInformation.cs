using System;
using System.ComponentModel;
using System.Globalization;

using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
using BelbeZa.MotionBench.Connections.Models;

using LORREVEX.RT;


namespace BelbeZa.MotionBench.Connections.Domain
{
   /// <summary>
   /// A drive behind a gateway, as its firmware header and identification block name it. Once
   /// ConnectionService has connected it, BaseDevice is the runtime device built from its
   /// description, and IsOnline and Duration follow its reachability.
   /// </summary>
   public class DeviceInformation : IMonitoredDevice
   {
      private string name;
      private bool isOnline;
      private DateTime stateChanged = DateTime.Now;
      private bool disposed;

      /// <summary>
      /// A drive known only by its endpoint, e.g. one that did not answer.
      /// </summary>
      public DeviceInformation(DeviceEndPoint endPoint)
         : this(string.Empty, 0, ProductCode.Unknown, null, -1, endPoint, string.Empty, FirmwareVariant.Unknown)
      {
      }

      public DeviceInformation(string name, int vendorId, ProductCode productCode, Version firmwareVersion,
         int checksum, DeviceEndPoint endPoint, string serialNumber, FirmwareVariant firmwareVariant)
      {
         this.name = name;
         VendorId = vendorId;
         ProductCode = productCode;
         FirmwareSignature = new FirmwareSignature(firmwareVersion, checksum);
         EndPoint = endPoint;
         SerialNumber = serialNumber;
         FirmwareVariant = firmwareVariant;
      }

      public event PropertyChangedEventHandler PropertyChanged;

      public string Name
      {
         get { return name; }
         set
         {
            if (name != value)
            {
               name = value;
               if (BaseDevice != null)
               {
                  BaseDevice.Name = value;
               }
               OnPropertyChanged("Name");
            }
         }
      }

      public int VendorId { get; private set; }

      public ProductCode ProductCode { get; private set; }

      public FirmwareSignature FirmwareSignature { get; private set; }

      public FirmwareVariant FirmwareVariant { get; private set; }

      public DeviceEndPoint EndPoint { get; private set; }

      public string SerialNumber { get; private set; }

      public bool IsOnline
      {
         get { return isOnline; }
         internal set
         {
            if (isOnline != value)
            {
               isOnline = value;
               stateChanged = DateTime.Now;
               OnPropertyChanged("IsOnline");
            }
            OnPropertyChanged("Duration");
         }
      }

      /// <summary>
      /// How long the device has been in its present online or offline state.
      /// </summary>
      public TimeSpan Duration
      {
         get { return DateTime.Now - stateChanged; }
      }

      public LORREVEX_RTDevice BaseDevice { get; internal set; }

      /// <summary>
      /// Devices are the same when their endpoints are, i.e. they have the same IP address.
      /// </summary>
      public override bool Equals(object obj)
      {
         var other = obj as IMonitoredDevice;
         return other != null && EndPoint.Equals(other.EndPoint);
      }

      public override int GetHashCode()
      {
         return EndPoint.GetHashCode();
      }

      public override string ToString()
      {
         if (FirmwareSignature.Version == null)
         {
            return Name;
         }
         return string.Format(CultureInfo.CurrentCulture, "{0} (v{1})", Name, FirmwareSignature.Version);
      }

      /// <summary>
      /// Disconnects the runtime device.
      /// </summary>
      public void Dispose()
      {
         if (!disposed)
         {
            disposed = true;
            if (BaseDevice != null && BaseDevice.rtLink.IsConnected)
            {
               BaseDevice.Disconnect();
            }
            IsOnline = false;
         }
      }

      private void OnPropertyChanged(string propertyName)
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }
   }
}
