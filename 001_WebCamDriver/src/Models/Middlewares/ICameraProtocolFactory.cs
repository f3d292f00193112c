/*
 * Creates, looks up and removes camera protocols held under a string key named macAddressAndCount,
 * and can clear them all. One creation overload connects asynchronously and returns a
 * ConnectResult; the other takes a protocol type and a MAC and returns the protocol directly.
 */
using System.Threading.Tasks;

namespace WebCamDriver.Models.Middlewares
{
    public interface ICameraProtocolFactory
    {
        delegate Task<ConnectResult> TryConnect(string user, string pass, string host, bool isSSL,
            uint port, bool isGuest);

        bool ExistsCameraProtocol(string macAddressAndCount);
        Task<ConnectResult> CreateCameraProtocol(string host, string user, string pass, bool isSsl, uint port,
            bool isGuest, int cameraCount);

        CameraProtocol CreateCameraProtocol(string host, string user, string pass, bool isSsl, uint port,
            CameraProtocol.ProtocolType protocolType, string mac, bool isGuest, int cameraCount);

        CameraProtocol GetCameraProtocol(string macAddressAndCount);
        void RemoveCameraProtocol(string macAddressAndCount);
        void ClearCameraProtocols();
    }
}
