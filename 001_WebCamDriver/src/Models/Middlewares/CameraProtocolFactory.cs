/*
 * Keeps a process-wide cache of CameraProtocol objects keyed by MAC address concatenated with a
 * camera count, with every access guarded by one lock. The async CreateCameraProtocol contacts the
 * camera through the registered connectors, stores the connected protocol under its key and closes
 * any protocol it displaced. The synchronous overload builds a Webview from supplied settings
 * without contacting the camera, and only when the key is absent. The remaining members test,
 * fetch, remove or clear entries.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System;
using System.Threading.Tasks;
using static WebCamDriver.Models.States.Standby;

namespace WebCamDriver.Models.Middlewares
{
    public class CameraProtocolFactory : ICameraProtocolFactory
    {
        /// <summary>
        /// Single shared instance; the private constructor stops any other from being created, so
        /// all callers share one cache.
        /// </summary>
        public static CameraProtocolFactory Instance { get; } = new CameraProtocolFactory();

        /// <summary>
        /// Signature every connector must match; a connector reports success, the connected
        /// protocol and any ConnectError in its ConnectResult.
        /// </summary>
        public delegate Task<ConnectResult> TryConnect(string user, string pass, string host, bool isSSL, uint port, bool isGuest);

        /// <summary>
        /// Holds only Webview.TryConnect, so the async path can only ever produce a Webview.
        /// </summary>
        private readonly IEnumerable<TryConnect> _connectors = new[] { new TryConnect(Webview.TryConnect) };
        private readonly object _cameraListLockObject = new object();
        /// <summary>
        /// Dictionary is not safe for concurrent use on its own, so every read and write below is
        /// wrapped in a lock on _cameraListLockObject.
        /// </summary>
        private Dictionary<string, CameraProtocol> _cameraList = new Dictionary<string, CameraProtocol>();

        private CameraProtocolFactory() { }

        /// <summary>接続されているカメラプロトコルが存在しているかを判定する</summary>
        /// <param name="macAddressAndCount">MACアドレスとカウントの組み合わせ</param>
        /// <returns>カメラプロトコルが存在している場合True</returns>
        public bool ExistsCameraProtocol(string macAddressAndCount)
        {
            lock (_cameraListLockObject)
            {
                return _cameraList.ContainsKey(macAddressAndCount);
            }
        }

        /// <summary>
        /// Returns the first connector's result whether it succeeded or failed. The trailing
        /// failure result is reached only if _connectors is empty. The protocol is cached only on
        /// success.
        /// </summary>
        public async Task<ConnectResult> CreateCameraProtocol(string host, string user, string pass, bool isSsl, uint port, bool isGuest, int cameraCount)
        {
            foreach (var tryConnect in _connectors)
            {
                var result = await tryConnect(user, pass, host, isSsl, port, isGuest);
                if (result.IsSuccess)
                {
                    // set protocol to list
                    CameraProtocol oldProtocol = null;

                    lock (_cameraListLockObject)
                    {
                        // Key is the MAC string followed by the count's digits. For example
                        // MacAddress "00-11-22-33-44-55" with cameraCount 2 gives
                        // "00-11-22-33-44-552".
                        var macAndCount = result.Protocol.MacAddress + cameraCount;
                        // ExistsCameraProtocol and GetCameraProtocol take the same lock again; C#
                        // lock is re-entrant on the owning thread, so this nesting does not block.
                        if (ExistsCameraProtocol(macAndCount))
                        {
                            oldProtocol = GetCameraProtocol(macAndCount);
                            // The new protocol replaces the cached one under the same key. The old
                            // instance is kept only so its session can be closed.
                            _cameraList[macAndCount] = result.Protocol;
                        }
                        else
                        {
                            _cameraList.Add(macAndCount, result.Protocol);
                        }
                    }

                    // 現在接続中のプロトコルが有れば
                    // 以前開いていたプロトコルを閉じる
                    if (oldProtocol != null)
                    {
                        // Closing happens after the lock is released because CloseSession is
                        // awaited, and C# does not allow await inside a lock block.
                        await oldProtocol.CloseSession();
                    }
                }
                return result;
            }

            return new ConnectResult(false, null, ConnectError.None);
        }

        /// <summary>
        /// Does not contact the camera. If the key already exists, the cached protocol is returned
        /// unchanged and every other argument is ignored.
        /// </summary>
        public CameraProtocol CreateCameraProtocol(string host, string user, string pass, bool isSsl, uint port, CameraProtocol.ProtocolType protocolType, string mac, bool isGuest, int cameraCount)
        {
            var macAndCount = mac + cameraCount;
            lock (_cameraListLockObject)
            {
                // MACアドレスが既になければ新規にプロトコルを作成する
                if (!_cameraList.ContainsKey(macAndCount))
                {
                    // A guest connection gets an HttpCommunication with no credentials, although
                    // UserName and PassWord are still stored on the protocol.
                    var http = isGuest ? new HttpCommunication() : new HttpCommunication(user, pass);
                    http.Client.Timeout = TimeSpan.FromSeconds(12);
                    switch (protocolType)
                    {
                        // The default label shares this branch, so any protocolType value,
                        // including one cast from an undeclared number, produces a Webview.
                        case CameraProtocol.ProtocolType.WEBVIEW:
                        default:
                            _cameraList.Add(macAndCount, new Webview { UserName = user, PassWord = pass, Http = http, Host = host, IsSsl = isSsl, PortNo = port, MacAddress = mac, IsGuest = isGuest });
                            break;
                    }
                }

                //Listに保有しているプロトコルを返す
                return _cameraList[macAndCount];
            }
        }

        /// <summary>既に作成済みの CameraProtocol を取り出す</summary>
        /// <param name="macAddressAndCount">MACアドレスとカウントの組み合わせ</param>
        /// <returns>作成済みの CameraProtocol を返す</returns>
        public CameraProtocol GetCameraProtocol(string macAddressAndCount)
        {
            lock (_cameraListLockObject)
            {
                // A missing key returns null rather than throwing, so callers must null-check.
                if (_cameraList.ContainsKey(macAddressAndCount))
                {
                    return _cameraList[macAddressAndCount];
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Only drops the cache entry; the protocol's session is not closed here, and a missing key
        /// is ignored.
        /// </summary>
        public void RemoveCameraProtocol(string macAddressAndCount)
        {
            lock (_cameraListLockObject)
            {
                _cameraList.Remove(macAddressAndCount);
            }
        }
        /// <summary>
        /// Empties the cache without closing any session.
        /// </summary>
        public void ClearCameraProtocols()
        {
            lock (_cameraListLockObject)
            {
                _cameraList.Clear();
            }
        }
    }
}
