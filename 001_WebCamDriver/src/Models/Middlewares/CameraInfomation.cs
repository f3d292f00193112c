/*
 * Stores one camera's saved connection settings and device details, with port 80, RTSP port 554
 * and camera count 1 as defaults. Equality compares eleven of the properties by value. RTSPPortNo
 * and CameraCount are not among them, so two entries that differ only in those compare equal.
 */
using System;

namespace WebCamDriver.Models.Middlewares
{
    public class CameraInfomation
    {
        public string CameraName { get; set; }
        public string ModelName { get; set; }
        public string IpV4 { get; set; }
        public uint Port { get; set; } = 80;
        public uint RTSPPortNo { get; set; } = 554;
        public bool IsSsl { get; set; }
        public string MacAddress { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsGuest { get; set; }
        public CameraProtocol.ProtocolType Protocol { get; set; }
        public string FirmVersion { get; set; }
        public int CameraCount { get; set; } = 1;

        public override bool Equals(object obj)
        {
            if (obj is CameraInfomation info)
                return info.CameraName == CameraName && info.FirmVersion == FirmVersion && info.IpV4 == IpV4 && info.IsSsl == IsSsl && info.MacAddress == MacAddress && info.ModelName == ModelName
                        && info.Password == Password && info.Port == Port && info.Protocol == Protocol && info.UserName == UserName && info.IsGuest == IsGuest;
            else
                return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Adds up the hash codes of the same eleven properties that Equals compares, so two
            // equal entries always get the same hash.
            return CameraName.GetHashCode() + FirmVersion.GetHashCode() + IpV4.GetHashCode() + MacAddress.GetHashCode() + ModelName.GetHashCode() + Password.GetHashCode()
                + Port.GetHashCode() + UserName.GetHashCode() + Protocol.GetHashCode() + IsSsl.GetHashCode() + IsGuest.GetHashCode();
        }
    }
}
