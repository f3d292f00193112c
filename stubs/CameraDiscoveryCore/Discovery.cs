// Stand-in for the camera search library CameraDiscoveryCore, which no package registry here
// serves: only the members that WebCamDriver calls. A search really asks the cameras: each
// host[:port] in the setting CAMERA_DISCOVERY_HOSTS (commas or spaces between them) gets the
// camera's GET /-wvhttp-01-/info?item=s, and each one that answers with its hardware address and
// model is listed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CameraDiscoveryCore.Actions;
using CameraDiscoveryCore.Models.States;
using Redux;

namespace CameraDiscoveryCore.Models.States
{
    /// <summary>A part of the state, and whether the last action changed it.</summary>
    public class Changeable<T>
    {
        public T Entity { get; set; }

        public bool IsChanged { get; set; }
    }

    public class DiscoveredCameraInfo
    {
        public string Ipv4Address { get; set; }

        public string MacAddress { get; set; }

        public string ModelName { get; set; }
    }

    public class DiscoveryState
    {
        public Changeable<bool> CanFind { get; set; } = new Changeable<bool> { Entity = true };

        public Changeable<List<DiscoveredCameraInfo>> CameraInfoList { get; set; }
            = new Changeable<List<DiscoveredCameraInfo>> { Entity = new List<DiscoveredCameraInfo>() };
    }
}

namespace CameraDiscoveryCore.Actions
{
    public class FindCameraRequestAction : IAction
    {
    }

    internal class CamerasFoundAction : IAction
    {
        public List<DiscoveredCameraInfo> Cameras { get; set; }
    }
}

namespace CameraDiscoveryCore
{
    public static class DiscoveryStoreFactory
    {
        public const string HostsVariable = "CAMERA_DISCOVERY_HOSTS";

        public static IStore<DiscoveryState> Create()
            => new Store<DiscoveryState>(Reduce, new DiscoveryState(), Search);

        /// <summary>A request blocks further ones until its answer lists the cameras found.</summary>
        private static DiscoveryState Reduce(DiscoveryState state, IAction action) => action switch
        {
            FindCameraRequestAction _ => new DiscoveryState
            {
                CanFind = new Changeable<bool> { Entity = false, IsChanged = true },
                CameraInfoList = new Changeable<List<DiscoveredCameraInfo>> { Entity = state.CameraInfoList.Entity },
            },
            CamerasFoundAction found => new DiscoveryState
            {
                CanFind = new Changeable<bool> { Entity = true, IsChanged = true },
                CameraInfoList = new Changeable<List<DiscoveredCameraInfo>> { Entity = found.Cameras, IsChanged = true },
            },
            _ => new DiscoveryState
            {
                CanFind = new Changeable<bool> { Entity = state.CanFind.Entity },
                CameraInfoList = new Changeable<List<DiscoveredCameraInfo>> { Entity = state.CameraInfoList.Entity },
            },
        };

        private static Func<Dispatcher, Dispatcher> Search(IStore<DiscoveryState> store) => next => action =>
        {
            var result = next(action);
            if (action is FindCameraRequestAction)
            {
                _ = ReportCameras(store);
            }
            return result;
        };

        /// <summary>The answer is dispatched in the requesting thread's context, as its views expect.</summary>
        private static async Task ReportCameras(IStore<DiscoveryState> store)
            => store.Dispatch(new CamerasFoundAction { Cameras = await FindCameras() });

        private static async Task<List<DiscoveredCameraInfo>> FindCameras()
        {
            var hosts = (Environment.GetEnvironmentVariable(HostsVariable) ?? string.Empty)
                .Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
            var answers = await Task.WhenAll(hosts.Select(h => Probe(client, h)));
            return answers.Where(a => a != null).ToList();
        }

        private static async Task<DiscoveredCameraInfo> Probe(HttpClient client, string hostAndPort)
        {
            try
            {
                var text = await client.GetStringAsync($"http://{hostAndPort}/-wvhttp-01-/info?item=s");
                var values = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                                 .Where(l => l.Contains('='))
                                 .Select(l => (Key: l.Substring(0, l.IndexOf('=')).TrimEnd(':'), Value: l.Substring(l.IndexOf('=') + 1).TrimStart('=')))
                                 .GroupBy(p => p.Key)
                                 .ToDictionary(g => g.Key, g => g.First().Value);
                if (values.TryGetValue("s.hardware.address", out var mac) && values.TryGetValue("s.hardware", out var model))
                {
                    var separator = hostAndPort.LastIndexOf(':');
                    return new DiscoveredCameraInfo
                    {
                        Ipv4Address = separator < 0 ? hostAndPort : hostAndPort.Substring(0, separator),
                        MacAddress = mac,
                        // The model as the program's protocol reads it, without the vendor prefix.
                        ModelName = model.Replace("Selnevel ", string.Empty),
                    };
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
            }
            return null;
        }
    }
}
