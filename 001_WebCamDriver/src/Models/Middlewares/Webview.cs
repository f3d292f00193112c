/*
 * Talks to a networked camera over an HTTP command interface: it builds Query objects for the base
 * protocol, sends open, close, info and standby commands, and parses the key and value text the
 * camera returns into dictionaries. TryConnect and GetCameraState probe the camera with a
 * short-lived session that is opened and closed at once, then read hardware info without a session
 * to decide whether the camera is reachable, is the expected unit, or is in a standby state.
 * OpenSession and OpenVideoLessSession store the session id in _session, which every Create*Query
 * method copies into its "s" parameter, so a session must be open before those queries mean
 * anything, and CloseSession clears it. The TryExtract* and Extract* methods read typed values out
 * of an info dictionary such as the one GetInformation returns, and TryExtractShootingMode also
 * keeps the last shooting, scene and exposure values it saw between calls.
 */
using ImTools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using WebCamDriver.Models.States;
using static WebCamDriver.Models.States.Exposure;
using static WebCamDriver.Models.States.Gain;
using static WebCamDriver.Models.States.Iris;
using static WebCamDriver.Models.States.Standby;
using static WebCamDriver.Models.States.WhiteBalance;

namespace WebCamDriver.Models.Middlewares
{
	/// <summary>
	/// CameraProtocol subclass that supplies key names and query formats for this camera.
	/// TryConnect creates an instance and sets Http, Host, IsSsl, PortNo and IsGuest before the
	/// first request, and every request method here depends on Http being set.
	/// </summary>
	public class Webview : CameraProtocol
	{
		/// <summary>
		/// Info keys exposed to the base class; pan, tilt and zoom each have a current value key
		/// plus minimum and maximum keys.
		/// </summary>
		public override string PanKey { get; } = "c.1.pan";
		public override string MinimumPanKey { get; } = "c.1.pan.min";
		public override string MaximumPanKey { get; } = "c.1.pan.max";

		public override string TiltKey { get; } = "c.1.tilt";
		public override string MinimumTiltKey { get; } = "c.1.tilt.min";
		public override string MaximumTiltKey { get; } = "c.1.tilt.max";

		public override string ZoomKey { get; } = "c.1.zoom";
		public override string MinimumZoomKey { get; } = "c.1.zoom.min";
		public override string MaximumZoomKey { get; } = "c.1.zoom.max";
		/// <summary>
		/// Speed limit keys, read through the ContainXSpeedMaxKey / ExtractXSpeedMax pairs further
		/// down.
		/// </summary>
		public override string MaximumPanSpeedKey { get; } = "c.1.pan.speed.max";
		public override string MinimumPanSpeedKey { get; } = "c.1.pan.speed.min";
		public override string MaximumTiltSpeedKey { get; } = "c.1.tilt.speed.max";
		public override string MinimumTiltSpeedKey { get; } = "c.1.tilt.speed.min";
		public override string MinimumZoomSpeedKey { get; } = "c.1.zoom.speed.min";
		public override string MaximumZoomSpeedKey { get; } = "c.1.zoom.speed.max";

		public override string WhiteBalanceModeKey { get; } = "c.1.wb";
		public override string ColorTemperatureValueKey { get; } = "c.1.wb.kelvin";
		public override string ColorTemperatureValueListKey { get; } = "c.1.wb.kelvin.list";

		public override string ClearScanMinKey { get; } = "c.1.me.clearscan.min";

		/// <summary>
		/// Key of the standby status value, read by ContainsStandbyKey and ExtractStandbyStatus.
		/// </summary>
		public override string StandbyKey { get; } = "f.standby";
		/// <summary>
		/// Presence of this key is the only test DoesConnectTargetCamera uses, and its value is
		/// what GetCameraState compares against the stored MacAddress to tell one camera from
		/// another.
		/// </summary>
		private string MacAddressKey { get; } = "s.hardware.address";
		private string FirmwareVersionLey { get; } = "s.firmware";
		private string ModelNameKey { get; } = "s.hardware";
		/// <summary>
		/// The count is a complete key, while the three suffixes are appended to "w.{n}" by
		/// TryExtractStream; for stream 2 the size key becomes "w.2.size".
		/// </summary>
		private string StreamCountKey { get; } = "w.count";
		private string StreamTypeKey { get; } = ".type";
		private string StreamSizeKey { get; } = ".size";
		private string StreamFrateKey { get; } = ".frate.max";

		/// <summary>
		/// Exposure-related info keys read by the TryExtract methods; several of them (shutter,
		/// iris, iris mode, shutter mode, photometry) are also sent as parameter names by the
		/// Create*Query methods.
		/// </summary>
		private readonly string _exposureModeKey = "c.1.exp";
		private readonly string _shootingModeKey = "c.1.shooting";
		private readonly string _sceneModeKey = "c.1.scene";
		private readonly string _brightnessKey = "c.1.me.brightness";
		private readonly string _brightnessMinKey = "c.1.me.brightness.min";
		private readonly string _brightnessMaxKey = "c.1.me.brightness.max";
		private readonly string _irisKey = "c.1.me.diaphragm";
		private readonly string _irisListKey = "c.1.me.diaphragm.list";
		private readonly string _irisModeKey = "c.1.me.diaphragm.mode";
		private readonly string _irisModeListKey = "c.1.me.diaphragm.mode.list";
		private readonly string _gainKey = "c.1.me.gain";
		private readonly string _gainMinKey = "c.1.me.gain.min";
		private readonly string _gainMaxKey = "c.1.me.gain.max";
		private readonly string _gainModeKey = "c.1.me.gain.mode";
		private readonly string _gainModeListKey = "c.1.me.gain.list";
		private readonly string _shutterSpeedModeKey = "c.1.me.shutter.mode";
		private readonly string _shutterSpeedModeListKey = "c.1.me.shutter.mode.list";
		private readonly string _shutterSpeedKey = "c.1.me.shutter";
		private readonly string _shutterSpeedListKey = "c.1.me.shutter.list";
		private readonly string _photometryKey = "c.1.me.photometry";
		private readonly string _infraredModeKey = "c.1.dn";

		/// <summary>
		/// Maps enum values to the text the camera expects in control queries; indexing with a
		/// value that has no entry throws KeyNotFoundException.
		/// </summary>
		private Dictionary<GainMode, string> _gainMode = new Dictionary<GainMode, string>
		{
			{ GainMode.Auto, "auto" },
			{ GainMode.Manual, "manual" },
		};

		private Dictionary<IrisMode, string> _irisMode = new Dictionary<IrisMode, string>
		{
			{ IrisMode.Auto, "auto" },
			{ IrisMode.Manual, "manual" },
		};
		private Dictionary<ShutterSpeedMode, string> _shutterSpeedMode = new Dictionary<ShutterSpeedMode, string>
		{
			{ ShutterSpeedMode.Auto, "auto" },
			{ ShutterSpeedMode.ClearScan, "clearscan" },
			{ ShutterSpeedMode.Slow, "slow" },
			{ ShutterSpeedMode.Speed, "speed" },
			{ ShutterSpeedMode.SpeedAndSlow, "speedslow" },
		};

		private Dictionary<InfraredState, string> _infraredMode = new Dictionary<InfraredState, string>
		{
			{ InfraredState.On, "on" },
			{ InfraredState.Off, "off" },
		};

		/// <summary>
		/// Parsed form of the shooting info value; ConvertInfoToShootingMode combines it with
		/// ExpList and SceneList into one ShootingMode.
		/// </summary>
		public enum ShootingList
		{
			FullAuto = 0,
			Manual = 1,
			Scene = 2
		}
		public enum SceneList
		{
			Portrait,
			LowLight,
			Sports,
			SpotLight
		}

		public enum ExpList
		{
			Auto,
			Manual,
			Av,
			Tv
		}

		/// <summary>
		/// Session id from the last successful OpenSession or OpenVideoLessSession; null before
		/// opening and after CloseSession. Query builders read it when they are called, so a query
		/// built with no session open carries a null "s" value.
		/// </summary>
		private string _session;
		/// <summary>
		/// Last recognized values, kept across TryExtractShootingMode calls so that an info result
		/// carrying only some of the three keys still produces a complete mode.
		/// </summary>
		private ShootingList? _lastShooting;
		private SceneList? _lastScene;
		private ExpList? _lastExp;

		/// <summary>
		/// Captured from the thread that constructs the instance; Current is null when that thread
		/// has no synchronization context.
		/// </summary>
		private SynchronizationContext _context = SynchronizationContext.Current;

		/// <summary>
		/// Builds a fresh instance, probes it, and maps the outcome to a ConnectResult. On success
		/// the returned protocol has MacAddress, FirmwareVersion and ModelName filled in. A 401 for
		/// a non-guest may still return the protocol with whatever hardware info could be read,
		/// paired with AuthenticationError; every other failure returns a null protocol.
		/// </summary>
		public static async Task<ConnectResult> TryConnect(
			string user,
			string pass,
			string host,
			bool isSSL,
			uint port,
			bool isGuest)
		{
			var protocol = new Webview();
			// Guest connections create the client without credentials.
			var c = isGuest ? new HttpCommunication() : new HttpCommunication(user, pass);
			// The 12 second timeout applies to every request made through this client afterwards,
			// including later session and info calls.
			c.Client.Timeout = TimeSpan.FromSeconds(12);

			protocol.Http = c;
			protocol.Host = host;
			protocol.IsSsl = isSSL;
			protocol.PortNo = port;
			protocol.IsGuest = isGuest;

			// Opens a session with video and closes it again at once, so this only reveals whether
			// an open succeeded and which status header values came back.
			var result = await protocol.OpenSessionWithoutSavingSession(false);
			// Each status value must be exactly "0" or contain 509, 510 or 511, the same codes
			// GetCameraState maps to standby states, so a camera that is in standby or switching
			// still counts as reachable. All returns true when there are no status values at all.
			if (result.FetchResult.IsSuccess &&
				(result.FetchResult.GetHeaders("livescope-status")).All(s => ((s == "0")) || s.Contains("509") || s.Contains("510") || s.Contains("511")))
			{
				// The probe session is already closed, so hardware info is requested without a
				// session id.
				var (isSucceed, infoValues) = await protocol.SendInfoWithoutSessionId();

				// The camera counts as the target only if its info contains the hardware address
				// key.
				if (isSucceed && protocol.DoesConnectTargetCamera(infoValues))
				{
					protocol.MacAddress = protocol.ExtractMacAddressFromInfo(infoValues);
					protocol.FirmwareVersion = protocol.ExtractFirmVersionFromInfo(infoValues);
					protocol.ModelName = protocol.ExtractModelNameFromInfo(infoValues);
					return new ConnectResult(true, protocol, ConnectError.None);
				}
				else if (!isSucceed)
				{
					// 情報を取得できない可能性
					return new ConnectResult(false,
												   null,
												   ConnectError.NetworkError);
				}
				else
				{
					// 情報は取得できたが、対象カメラでなかった
					return new ConnectResult(false,
												   null,
												   ConnectError.NotTargetCamera);
				}
			}
			else if (!result.FetchResult.IsSuccess &&
						result.FetchResult.StatusCode == HttpStatusCode.Unauthorized &&
						isGuest)
			{
				// ゲスト接続権限がない場合は、401なので、まずここに入る
				return new ConnectResult(false, null, ConnectError.DoNotConnectGuestUser);
			}
			else if (!result.FetchResult.IsSuccess &&
				result.FetchResult.StatusCode == HttpStatusCode.Unauthorized &&
				!isGuest)
			{
				// 権限がない場合はinfoコマンドによる通信のみ可能なので、先にハードウェア情報を取得
				var (succeed, result2) = await protocol.SendInfoWithoutSessionId();

				// Info can still be read after a 401, so the protocol is returned with hardware
				// details even though authentication failed.
				if (succeed)
				{
					// MacAddress stays empty when the hardware address key is missing from the
					// info.
					protocol.MacAddress = protocol.DoesConnectTargetCamera(result2) ?
						protocol.ExtractMacAddressFromInfo(result2) :
						string.Empty;
					protocol.FirmwareVersion = protocol.ExtractFirmVersionFromInfo(result2);
					protocol.ModelName = protocol.ExtractModelNameFromInfo(result2);
					return new ConnectResult(false, protocol, ConnectError.AuthenticationError);
				}
				else
				{
					return new ConnectResult(false, null, ConnectError.AuthenticationError);
				}
			}
			else
			{
				// Reached for any HTTP failure other than 401, and for a successful open whose
				// status values fall outside the accepted set.
				return new ConnectResult(false, null, ConnectError.NetworkError);
			}
		}

		/// <summary>
		/// Re-probes the camera and classifies it. The MAC address read now must equal the stored
		/// MacAddress, otherwise the camera at this address counts as a different one. Status codes
		/// are tested in the order 509, 510, 511, and the first match wins. Each standby branch
		/// opens a second probe without video and reports that probe's control and video flags
		/// instead of the first one's.
		/// </summary>
		public override async Task<GetCameraStateResult> GetCameraState()
		{
			var openResult = await OpenSessionWithoutSavingSession(false);
			var result = openResult.FetchResult;

			if (result.IsSuccess &&
				(result.GetHeaders("livescope-status")).All(s => (s == "0") || s.Contains("509") || s.Contains("510") || s.Contains("511")))
			{
				var (isSucceed, infoValues) = await SendInfoWithoutSessionId();

				if (isSucceed && DoesConnectTargetCamera(infoValues))
				{
					var mac = ExtractMacAddressFromInfo(infoValues);

					// Macアドレスが異なるほかのカメラだった場合
					if (MacAddress != mac)
					{
						return new GetCameraStateResult(CameraState.Unconnectable,
														openResult.IsControlEnabled,
														openResult.IsVideoEnabled);
					}
					else if (ContainStandbyHeader(result))
					{
						// openResult is replaced, so the flags passed on come from the videoless
						// probe.
						openResult = await OpenSessionWithoutSavingSession(true);
						return new GetCameraStateResult(CameraState.Standby,
														openResult.IsControlEnabled,
														openResult.IsVideoEnabled);
					}
					else if (ContainSwitchStandbyHeader(result))
					{
						openResult = await OpenSessionWithoutSavingSession(true);
						return new GetCameraStateResult(CameraState.SwitchStandby,
														openResult.IsControlEnabled,
														openResult.IsVideoEnabled);
					}
					else if (ContainSwitchIdleHeader(result))
					{
						openResult = await OpenSessionWithoutSavingSession(true);
						return new GetCameraStateResult(CameraState.SwitchIdle,
														openResult.IsControlEnabled,
														openResult.IsVideoEnabled);
					}
					else
					{
						// MAC matches and no standby code applies, so the camera is usable.
						return new GetCameraStateResult(CameraState.Connectable,
														openResult.IsControlEnabled,
														openResult.IsVideoEnabled);
					}
				}
			}

			// Reached when the probe fails, the status values are not accepted, info cannot be
			// read, or the hardware address key is absent.
			return new GetCameraStateResult(CameraState.Unconnectable,
											openResult.IsControlEnabled,
											openResult.IsVideoEnabled);
		}

		public override ProtocolType GetProtocolType()
		{
			return ProtocolType.WEBVIEW;
		}

		public override bool ContainsStandbyKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == StandbyKey);
		}

		/// <summary>
		/// A missing key yields a default pair whose Value is null, which
		/// ConvertStringToStandbyStatus maps to Unconnected. A Dictionary cannot hold duplicate
		/// keys, so SingleOrDefault cannot throw here.
		/// </summary>
		public override Status ExtractStandbyStatus(Dictionary<string, string> infoValues)
		{
			var info = infoValues.SingleOrDefault(i => i.Key == StandbyKey);
			return ConvertStringToStandbyStatus(info.Value);
		}

		/// <summary>
		/// This and the next two checks return true only when every status header value contains
		/// their code (509, 510 or 511).
		/// </summary>
		public override bool ContainStandbyHeader(HttpCommunication.FetchResult result)
		{
			return result.GetHeaders("livescope-status").All(s => (s.Contains("509")));
		}

		public override bool ContainSwitchStandbyHeader(HttpCommunication.FetchResult result)
		{
			return result.GetHeaders("livescope-status").All(s => (s.Contains("510")));
		}

		public override bool ContainSwitchIdleHeader(HttpCommunication.FetchResult result)
		{
			return result.GetHeaders("livescope-status").All(s => (s.Contains("511")));
		}

		/// <summary>
		/// True when any status value is something other than exactly "0", so GetInformation treats
		/// a response that carries a standby code as failed.
		/// </summary>
		public override bool ContainErrorHeader(HttpCommunication.FetchResult result)
		{
			return !result.GetHeaders("livescope-status").All(s => s == "0");
		}

		/// <summary>
		/// True when every status value contains 501.
		/// </summary>
		public override bool ContainUnknownConnectionIdErrorHeader(HttpCommunication.FetchResult result)
		{
			return result.GetHeaders("livescope-status").All(s => s.Contains("501"));
		}

		public override bool ContainPanSpeedMaxKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MaximumPanSpeedKey);
		}

		/// <summary>
		/// int.Parse is applied to the looked-up value. A missing key gives a null value and
		/// ArgumentNullException, and non-numeric text gives FormatException, so the matching
		/// Contain method should be checked first. The same holds for the other five Extract*Speed
		/// methods.
		/// </summary>
		public override int ExtractPanSpeedMax(Dictionary<string, string> infoValues)
		{
			return int.Parse(infoValues.SingleOrDefault(i => i.Key == MaximumPanSpeedKey).Value);
		}

		public override bool ContainPanSpeedMinKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MinimumPanSpeedKey);
		}

		public override int ExtractPanSpeedMin(Dictionary<string, string> infoValues)
		{
			return int.Parse(infoValues.SingleOrDefault(i => i.Key == MinimumPanSpeedKey).Value);
		}

		public override bool ContainTiltSpeedMaxKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MaximumTiltSpeedKey);
		}

		public override int ExtractTiltSpeedMax(Dictionary<string, string> infoValues)
		{
			return int.Parse(infoValues.SingleOrDefault(i => i.Key == MaximumTiltSpeedKey).Value);
		}

		public override bool ContainTiltSpeedMinKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MinimumTiltSpeedKey);
		}

		public override int ExtractTiltSpeedMin(Dictionary<string, string> infoValues)
		{
			return int.Parse(infoValues.SingleOrDefault(i => i.Key == MinimumTiltSpeedKey).Value);
		}

		public override bool ContainZoomSpeedMaxKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MaximumZoomSpeedKey);
		}

		public override int ExtractZoomSpeedMax(Dictionary<string, string> infoValues)
		{
			return int.Parse(infoValues.SingleOrDefault(i => i.Key == MaximumZoomSpeedKey).Value);
		}

		public override bool ContainZoomSpeedMinKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MinimumZoomSpeedKey);
		}

		public override int ExtractZoomSpeedMin(Dictionary<string, string> infoValues)
		{
			return int.Parse(infoValues.SingleOrDefault(i => i.Key == MinimumZoomSpeedKey).Value);
		}

		/// <summary>
		/// count stays null when the key is missing. A present but non-numeric value makes
		/// int.Parse throw instead of returning false.
		/// </summary>
		public override bool TryExtractStreamCount(Dictionary<string, string> infoValues, out int? count)
		{
			var isSucceed = false;
			count = default;
			if (infoValues.TryGetValue(StreamCountKey, out var value))
			{
				count = int.Parse(value);
				isSucceed = true;
			}
			return isSucceed;
		}

		/// <summary>
		/// Creates one VideoStream for every number from 1 to count, even when none of that
		/// stream's keys exist; such entries keep only their StreamNumber. Returns true if any
		/// field of any stream was found. If count is null, the comparison i &lt;= count is false,
		/// so the list is empty and the result is false. With count 2 and only "w.1.type" present,
		/// the list has two entries, the second holding only its number, and the result is true.
		/// </summary>
		public override bool TryExtractStream(Dictionary<string, string> infoValues, out List<VideoStream> current, int? count)
		{
			var isSucceed = false;
			current = null;
			var list = new List<VideoStream>();
			// Stream numbers start at 1, matching the camera's "w.1..." keys.
			for (var i = 1; i <= count; i++)
			{
				var state = new VideoStream();
				state.StreamNumber = i;

				if (infoValues.TryGetValue(string.Format("w.{0}{1}", i, StreamTypeKey), out var value1))
				{
					state.StreamType = value1;
					isSucceed = true;
				}

				if (infoValues.TryGetValue(string.Format("w.{0}{1}", i, StreamSizeKey), out var value2))
				{
					state.StreamSize = value2;
					isSucceed = true;
				}

				if (infoValues.TryGetValue(string.Format("w.{0}{1}", i, StreamFrateKey), out var value3))
				{
					state.StreamFrate = value3;
					isSucceed = true;
				}
				list.Add(state);
			}
			current = list;
			return isSucceed;
		}

		/// <summary>
		/// Collects one entry per key matching the pattern. In the regex the dots match any
		/// character and the pattern is not anchored, so a key such as "w.3.type" matches, and the
		/// stream number comes from the second dot-separated segment. Only single digits 1 to 9
		/// appear in that position. Each entry carries only its number and type.
		/// </summary>
		public override bool TryExtractStreamType(Dictionary<string, string> infoValues, out List<VideoStream> current)
		{
			var isSucceed = false;
			current = null;
			var list = new List<VideoStream>();
			foreach (var pair in infoValues.Where(i => Regex.IsMatch(i.Key, @"w.[1-9].type")))
			{
				var videoStream = new VideoStream();
				isSucceed = true;
				// For "w.3.type" the split gives "w", "3", "type", so StreamNumber becomes 3.
				var split = pair.Key.Split('.');
				videoStream.StreamNumber = int.Parse(split[1]);
				videoStream.StreamType = pair.Value;
				list.Add(videoStream);
			}

			current = list;
			return isSucceed;
		}

		/// <summary>
		/// Same scan as TryExtractStreamType, but for "size" keys; each entry carries only its
		/// number and size.
		/// </summary>
		public override bool TryExtractStreamSize(Dictionary<string, string> infoValues, out List<VideoStream> current)
		{
			var isSucceed = false;
			current = null;
			var list = new List<VideoStream>();
			foreach (var pair in infoValues.Where(i => Regex.IsMatch(i.Key, @"w.[1-9].size")))
			{
				var videoStream = new VideoStream();
				isSucceed = true;
				var split = pair.Key.Split('.');
				videoStream.StreamNumber = int.Parse(split[1]);
				videoStream.StreamSize = pair.Value;
				list.Add(videoStream);
			}

			current = list;
			return isSucceed;
		}

		/// <summary>
		/// Same scan for "frate.max" keys; each entry carries only its number and maximum frame
		/// rate.
		/// </summary>
		public override bool TryExtractStreamFrate(Dictionary<string, string> infoValues, out List<VideoStream> current)
		{
			var isSucceed = false;
			current = null;
			var list = new List<VideoStream>();
			foreach (var pair in infoValues.Where(i => Regex.IsMatch(i.Key, @"w.[1-9].frate.max")))
			{
				var videoStream = new VideoStream();
				isSucceed = true;
				var split = pair.Key.Split('.');
				videoStream.StreamNumber = int.Parse(split[1]);
				videoStream.StreamFrate = pair.Value;
				list.Add(videoStream);
			}

			current = list;
			return isSucceed;
		}

		/// <summary>
		/// Each of the three outputs is filled on its own, and the result is true if any of them
		/// was found. Mode text that is not recognized leaves mode null and does not count as
		/// success.
		/// </summary>
		public override bool TryExtractWhiteBalance(Dictionary<string, string> infoValues,
													out WhiteBalance.Mode? mode,
													out int? value,
													out List<int> list)
		{
			var isSucceed = false;
			mode = default;
			value = default;
			list = null;

			if (infoValues.TryGetValue(WhiteBalanceModeKey, out var value1))
			{
				var m = ConvertStringToWhiteBalanceMode(value1);
				if (m != null)
				{
					isSucceed = true;
					mode = ConvertStringToWhiteBalanceMode(value1);
				}
			}

			// A kelvin value that does not parse as an integer is ignored rather than treated as
			// an error.
			if (infoValues.TryGetValue(ColorTemperatureValueKey, out var value2) && int.TryParse(value2, out var m1))
			{
				isSucceed = true;
				value = m1;
			}

			// The list key counts as success even if nothing in it parses. For "3000,abc,5600" the
			// list becomes [3000, 5600].
			if (infoValues.TryGetValue(ColorTemperatureValueListKey, out var value3))
			{
				var values = new List<int>();
				value3.Split(',').ForEach(m =>
				{
					if (int.TryParse(m, out var v) is true)
					{
						values.Add(v);
					}
				});
				list = values;
				isSucceed = true;
			}

			return isSucceed;
		}

		/// <summary>
		/// Returns the raw text without parsing it; the value is an empty string when the key is
		/// missing.
		/// </summary>
		public override bool TryExtractClearScanMinValue(Dictionary<string, string> infoValues, out string value)
		{
			var isSucceed = false;
			value = string.Empty;

			if (infoValues.TryGetValue(ClearScanMinKey, out var result))
			{
				isSucceed = true;
				value = result;
			}

			return isSucceed;
		}

		/// <summary>
		/// Returns null when no session is open.
		/// </summary>
		public override string GetSessionId()
		{
			return _session;
		}

		/// <summary>
		/// Sends open with the guest or user priority. Only when the HTTP call succeeds and every
		/// status value is exactly "0" is the body parsed and the id from key "s" stored; otherwise
		/// _session is left as it was and the result is handed back for the caller to inspect.
		/// </summary>
		public override async Task<HttpCommunication.FetchResult> OpenSession()
		{
			var result = await SendOpenCgi(IsGuest);

			if (result.IsSuccess &&
				result.GetHeaders("Livescope-Status").All(s => s == "0"))
			{
				// Every body line must contain ":=" or "==": a line without one makes splitted[1]
				// throw, a repeated key makes ToDictionary throw, and a missing "s" key makes the
				// indexer throw. For a line "s:=42" the pair is ("s", "42").
				var kv = SplitLine(await result.GetString())
					.Select(l =>
					{
						var splitted = l.Split(new string[] { ":=", "==" }, StringSplitOptions.None);
						return new KeyValuePair<string, string>(splitted[0], splitted[1]);
					});
				var resultValues = kv.ToDictionary(kv => kv.Key, kv => kv.Value);
				_session = resultValues["s"];
			}
			return result;
		}

		/// <summary>
		/// Same flow as OpenSession, but the open request adds "v" set to "null", matching the
		/// request SendVideolessOpenCgi builds.
		/// </summary>
		public override async Task<HttpCommunication.FetchResult> OpenVideoLessSession()
		{
			var fr = await Http.Fetch(ToUrlString(new Query
			{
				Command = "open",
				Parameters = new Dictionary<string, string>
				 {
					 { "v", "null" },
					 { "s.priority", IsGuest ? "0" : "40" }
				 }
			}, "-wvhttp-01-"));
			if (fr.IsSuccess &&
				fr.GetHeaders("Livescope-Status").All(s => s == "0"))
			{
				var kv = SplitLine(await fr.GetString())
					.Select(l =>
					{
						var splitted = l.Split(new string[] { ":=", "==" }, StringSplitOptions.None);
						return new KeyValuePair<string, string>(splitted[0], splitted[1]);
					});
				var resultValues = kv.ToDictionary(kv => kv.Key, kv => kv.Value);
				_session = resultValues["s"];
			}

			return fr;
		}

		public override async Task<HttpCommunication.FetchResult> CloseSession()
		{
			// Returns null when there is nothing to close, so callers must handle a null result.
			if (_session == null) return null;

			// The field is cleared before the request goes out, so the instance counts as closed
			// even if the close request fails.
			string tmpSession = _session;
			_session = null;
			return await SendCloseCgi(tmpSession);
		}

		/// <summary>
		/// Plain commands go to the "-wvhttp-01-" path, while commands that carry HTTP content go
		/// to the "cgi-bin" path.
		/// </summary>
		public override async Task<HttpCommunication.FetchResult> ExecuteCommand(Query query)
		{
			return await Http.Fetch(ToUrlString(query, "-wvhttp-01-"));
		}

		public override async Task<HttpCommunication.FetchResult> ExecuteCommand(Query query, HttpContent content)
		{
			return await Http.Fetch(ToUrlString(query, "cgi-bin"), content);
		}

		/// <summary>
		/// Both standby queries use the standby command: "idle" here and "standby" in
		/// CreateStandbyQuery, each carrying the session id current at build time.
		/// </summary>
		public override Query CreatePowerOnQuery()
		{
			return new Query
			{
				Command = "standby",
				Parameters = new Dictionary<string, string>
				 {
					 { "cmd", "idle" },
					 { "s", _session },
				 }
			};
		}

		public override Query CreateStandbyQuery()
		{
			return new Query
			{
				Command = "standby",
				Parameters = new Dictionary<string, string>
				 {
					 { "cmd", "standby" },
					 { "s", _session },
				 }
			};
		}

		/// <summary>
		/// Pan, tilt and zoom each send one axis as a plain integer; no clamping to the min and max
		/// keys happens here.
		/// </summary>
		public override Query CreateControlPanQuery(int pan)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { "pan", pan.ToString() },
					 { "s", _session }
				 }
			};
		}

		public override Query CreateControlTiltQuery(int tilt)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { "tilt", tilt.ToString() },
					 { "s", _session }
				 }
			};
		}

		public override Query CreateControlZoomQuery(int zoom)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { "zoom", zoom.ToString() },
					 { "s", _session }
				 }
			};
		}

		/// <summary>
		/// Reads the full info set for the current session, passing interval 100 and timeout 10.
		/// The result counts as successful only if the HTTP call succeeds and ContainErrorHeader
		/// finds no value other than "0".
		/// </summary>
		public override async Task<IInformationResult> GetInformation()
		{
			var result = await Http.Fetch(ToUrlString(new Query
			{
				Command = "info",
				Parameters = new Dictionary<string, string>
				 {
					 { "s", _session },
					 { "interval", "100" },
					 { "timeout", "10" }
				 }
			}, "-wvhttp-01-"));

			if (result.IsSuccess && !ContainErrorHeader(result))
			{
				// LineToPair accepts lines with no separator, but a repeated key still makes
				// ToDictionary throw.
				var pairs = SplitLine(await result.GetString()).Select(LineToPair);
				var infoValue = pairs.ToDictionary(p => p.Key, p => p.Value);
				return new WebviewInformationResult(true, infoValue);
			}
			else
			{
				return new WebviewInformationResult(false, null);
			}
		}

		/// <summary>
		/// ゲスト、ユーザー問わず、セッションIDを保持しない。
		/// </summary>
		private async Task<OpenResult> OpenSessionWithoutSavingSession(bool isVideoless)
		{
			// Flags are set only from keys present in the body, so a missing key leaves the
			// OpenResult default in place. The session opened here is closed straight away using
			// the id under "s", and the close result is ignored.
			var openResult = new OpenResult();
			// Guest or user priority is passed through; the videoless variant adds "v" set to
			// "null".
			var fr = isVideoless ? await SendVideolessOpenCgi(IsGuest) : await SendOpenCgi(IsGuest);
			if (fr.IsSuccess &&
				fr.GetHeaders("Livescope-Status").All(s => s == "0"))
			{
				var lines = await fr.GetString();
				var kv = SplitLine(lines)
					.Select(l =>
					{
						var splitted = l.Split(new string[] { ":=", "==" }, StringSplitOptions.None);
						return new KeyValuePair<string, string>(splitted[0], splitted[1]);
					});
				var resultValues = kv.ToDictionary(kv => kv.Key, kv => kv.Value);
				if (resultValues.TryGetValue("s.authority.control", out string v1))
				{
					openResult.IsControlEnabled = v1 == "enabled";
				}
				if (resultValues.TryGetValue("s.authority.video", out string v2))
				{
					openResult.IsVideoEnabled = v2 == "enabled";
				}
				if (resultValues.TryGetValue("s", out string v3))
				{
					await SendCloseCgi(v3);
				}
			}
			else if (!fr.IsSuccess && fr.StatusCode == HttpStatusCode.Unauthorized)
			{
				// A 401 explicitly marks video as unavailable; other failures leave the flags at
				// their defaults.
				openResult.IsVideoEnabled = false;
			}

			openResult.FetchResult = fr;
			return openResult;
		}

		/// <summary>
		/// Guests open with priority "0" and users with "40".
		/// </summary>
		private async Task<HttpCommunication.FetchResult> SendOpenCgi(bool isGuest)
		{
			return await Http.Fetch(ToUrlString(new Query
			{
				Command = "open",
				Parameters = new Dictionary<string, string>
				 {
					 { "s.priority", isGuest ? "0" : "40" }
				 }
			}, "-wvhttp-01-"));
		}

		private async Task<HttpCommunication.FetchResult> SendVideolessOpenCgi(bool isGuest)
		{
			return await Http.Fetch(ToUrlString(new Query
			{
				Command = "open",
				Parameters = new Dictionary<string, string>
				 {
					 { "v", "null" },
					 { "s.priority", isGuest ? "0" : "40" }
				 }
			}, "-wvhttp-01-"));
		}

		/// <summary>
		/// Closes the given id rather than _session, so it can close probe sessions without
		/// touching the stored one.
		/// </summary>
		private async Task<HttpCommunication.FetchResult> SendCloseCgi(string sessionId)
		{
			return await Http.Fetch(ToUrlString(new Query
			{
				Command = "close",
				Parameters = new Dictionary<string, string>
				 {
					 { "s", sessionId }
				 }
			}, "-wvhttp-01-"));
		}

		/// <summary>
		/// セッションIDを受け取らずにinfoを取得する。
		/// </summary>
		private async Task<(bool isSucceed, Dictionary<string, string>)> SendInfoWithoutSessionId()
		{
			// Any exception from the request or the parsing, including a repeated key in
			// ToDictionary, is swallowed and reported as (false, null).
			try
			{
				// Goes through ExecuteCommand without content, so it uses the "-wvhttp-01-" path
				// with only the "item" parameter and no session.
				var infoResult = await ExecuteCommand(new Query
				{
					Command = "info",
					Parameters = new Dictionary<string, string>
				 {
					 { "item", "s" }
				 }
				});

				if (infoResult.IsSuccess)
				{
					var pairs = SplitLine(await infoResult.GetString()).Select(LineToPair);
					var infoValues = pairs.ToDictionary(kv => kv.Key, kv => kv.Value);

					return (infoResult.IsSuccess, infoValues);
				}
			}
			catch (Exception)
			{
			}

			// Also reached when the HTTP call returns a non-success status.
			return (false, null);
		}

		/// <summary>
		/// The hardware address key is the only marker checked, so any device whose info contains
		/// it counts as the target.
		/// </summary>
		private bool DoesConnectTargetCamera(Dictionary<string, string> infoValues)
		{
			return infoValues.Keys.Contains(MacAddressKey);
		}

		/// <summary>
		/// These three helpers return an empty string instead of throwing when their key is
		/// missing.
		/// </summary>
		private string ExtractMacAddressFromInfo(Dictionary<string, string> infoValues)
		{
			if (infoValues.Keys.Contains(MacAddressKey) is false) return string.Empty;
			return infoValues[MacAddressKey];
		}

		private string ExtractFirmVersionFromInfo(Dictionary<string, string> infoValues)
		{
			if (infoValues.Keys.Contains(FirmwareVersionLey) is false) return string.Empty;
			return infoValues[FirmwareVersionLey];
		}

		private string ExtractModelNameFromInfo(Dictionary<string, string> infoValues)
		{
			if (infoValues.Keys.Contains(ModelNameKey) is false) return string.Empty;
			// Replace removes every occurrence of the fixed prefix text, not just a leading one.
			return infoValues[ModelNameKey].Replace("Selnevel ", string.Empty);
		}

		/// <summary>
		/// Splits at whichever separator occurs first. A line with no "=" at all becomes (line,
		/// ""). "a:=b" has the key "a" for ":=" but "a:" for "=", so ":=" wins and the value is
		/// "b". "a==b" ties between "=" and "==" on key "a", so "==" is used and the value is "b".
		/// "a=b==c" splits at "=" into ("a", "b==c").
		/// </summary>
		private KeyValuePair<string, string> LineToPair(string line)
		{
			if (line.IndexOf("==") == -1 &&
				line.IndexOf(":=") == -1 &&
				line.IndexOf("=") == -1)
			{
				return new KeyValuePair<string, string>(line, string.Empty);
			}

			var sss1 = SplitStringFirstSeparator(line, ":=");
			var sss2 = SplitStringFirstSeparator(line, "==");
			var sss3 = SplitStringFirstSeparator(line, "=");
			// Because ":=" contains "=", its key is shorter only when ":=" is the first separator
			// on the line.
			if (sss1.Key.Length < sss3.Key.Length) return sss1;
			if (sss3.Key.Length < sss2.Key.Length) return sss3;
			return sss2;
		}

		/// <summary>
		/// Splits at the first occurrence only: "a:=b:=c" with ":=" gives ("a", "b:=c"). Without
		/// the separator it returns the whole input as the key and an empty value.
		/// </summary>
		private KeyValuePair<string, string> SplitStringFirstSeparator(string input, string separator)
		{
			if (input.IndexOf(separator) != -1)
			{
				var key = input.Substring(0, input.IndexOf(separator));
				var value = input.Substring(input.IndexOf(separator) + separator.Length,
											input.Length - (input.IndexOf(separator) + separator.Length));
				return new KeyValuePair<string, string>(key, value);
			}
			return new KeyValuePair<string, string>(input, string.Empty);
		}

		/// <summary>
		/// Builds an image command for the current session; the "sec" parameter takes the text of
		/// R.Next().
		/// </summary>
		private Query CreateImageQuery()
		{
			return new Query
			{
				Command = "image",
				Parameters = new Dictionary<string, string>
				 {
					 { "s", _session },
					 { "sec", R.Next().ToString() },
				 }
			};
		}

		/// <summary>
		/// Matching is case-insensitive through ToLower; null and any unknown text map to
		/// Unconnected.
		/// </summary>
		private Status ConvertStringToStandbyStatus(string input)
		{
			switch (input?.ToLower())
			{
				case "idle":
					return Status.Idle;
				case "switch_standby":
					return Status.SwitchStandby;
				case "standby":
					return Status.Standby;
				case "switch_idle":
					return Status.SwitchIdle;
				default:
					return Status.Unconnected;
			}
		}

		/// <summary>
		/// Returns null for unknown or null text, which TryExtractWhiteBalance uses to skip setting
		/// the mode.
		/// </summary>
		private WhiteBalance.Mode? ConvertStringToWhiteBalanceMode(string input)
		{
			switch (input?.ToLower())
			{
				case "auto":
					return WhiteBalance.Mode.Auto;
				case "daylight":
					return WhiteBalance.Mode.DayLight;
				case "kelvin":
					return WhiteBalance.Mode.Kelvin;
				case "manual":
					return WhiteBalance.Mode.Manual;
				case "tungsten":
					return WhiteBalance.Mode.Tungsten;
				case "wb_a":
					return WhiteBalance.Mode.SetA;
				case "wb_b":
					return WhiteBalance.Mode.SetB;
				default:
					return null;
			}
		}

		/// <summary>
		/// The parameter name is taken from the info key field _shutterSpeedKey, and the value is
		/// sent as a plain integer.
		/// </summary>
		public override Query CreateChangeExposureShutterSpeedQuery(int value)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { _shutterSpeedKey, value.ToString() },
					 { "s", _session }
				 }
			};
		}

		public override Query CreateChangeColorTemperatureQuery(int kelvin)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { "wb.kelvin", kelvin.ToString() },
					 { "s", _session }
				 }
			};
		}

		public override Query CreateChangeExposureGainQuery(int value)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { "me.gain", value.ToString() },
					 { "s", _session }
				 }
			};
		}

		public override Query CreateChangeExposureCompensationQuery(int value)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { "me.brightness", value.ToString() },
					 { "s", _session }
				 }
			};
		}

		public override Query CreateChangeExposureIrisQuery(int value)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { _irisKey, value.ToString() },
					 { "s", _session }
				 }
			};
		}

		public override Query CreateChangePhotometryQuery(string value)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { _photometryKey, value },
					 { "s", _session }
				 }
			};
		}

		/// <summary>
		/// The mode text is sent as given, without checking it against the known white balance
		/// modes.
		/// </summary>
		public override Query CreateChangeWhiteBaranceQuery(string value)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { WhiteBalanceModeKey, value },
					 { "s", _session }
				 }
			};
		}

		/// <summary>
		/// The value is translated through _gainMode, so an enum value missing from that map throws
		/// KeyNotFoundException.
		/// </summary>
		public override Query CreateChangeExposureGainModeQuery(GainMode value)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { "me.gain.mode", _gainMode[value] },
					 { "s", _session }
				 }
			};
		}

		/// <summary>
		/// Translated through _irisMode; an unmapped value throws KeyNotFoundException.
		/// </summary>
		public override Query CreateChangeExposureIrisModeQuery(IrisMode value)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { _irisModeKey, _irisMode[value] },
					 { "s", _session }
				 }
			};
		}

		/// <summary>
		/// Translated through _shutterSpeedMode, which covers all five shutter modes the converter
		/// below recognizes.
		/// </summary>
		public override Query CreateChangeExposureShutterSpeedModeQuery(ShutterSpeedMode mode)
		{
			return new Query
			{
				Command = "control",
				Parameters = new Dictionary<string, string>
				 {
					 { _shutterSpeedModeKey, _shutterSpeedMode[mode] },
					 { "s", _session }
				 }
			};
		}

		/// <summary>
		/// Current, minimum and maximum are parsed independently, and the result is true if any one
		/// parses. A missing or non-numeric value leaves its output null.
		/// </summary>
		public override bool TryExtractExposureCompensation(Dictionary<string, string> infoValues,
															out int? current,
															out int? min,
															out int? max)
		{
			var isSucceed = false;
			current = min = max = default;
			if (infoValues.TryGetValue(_brightnessKey, out var value1) && int.TryParse(value1, out var resultInt1))
			{
				isSucceed = true;
				current = resultInt1;
			}

			if (infoValues.TryGetValue(_brightnessMinKey, out var value2) && int.TryParse(value2, out var resultInt2))
			{
				isSucceed = true;
				min = resultInt2;
			}

			if (infoValues.TryGetValue(_brightnessMaxKey, out var value3) && int.TryParse(value3, out var resultInt3))
			{
				isSucceed = true;
				max = resultInt3;
			}

			return isSucceed;
		}

		/// <summary>
		/// Mode, mode list, current value and value list are read independently. Mode text that is
		/// not recognized leaves mode null and does not count as success, while a present list key
		/// always counts even if every entry is dropped.
		/// </summary>
		public override bool TryExtractIris(Dictionary<string, string> infoValues,
			out IrisMode? mode,
			out List<IrisMode> modeList,
			out int? current,
			out List<int> valueList)
		{
			var isSucceed = false;
			mode = default;
			modeList = null;
			current = default;
			valueList = null;

			if (infoValues.TryGetValue(_irisModeKey, out var value1))
			{
				var r = ConvertStringToIris(value1);
				if (r != null)
				{
					mode = ConvertStringToIris(value1);
					isSucceed = true;
				}
			}
			if (infoValues.TryGetValue(_irisModeListKey, out var value2))
			{
				var modes = new List<IrisMode>();
				// List entries other than "auto" or "manual" (case-insensitive) are left out.
				value2.Split(',').ForEach(m =>
				{
					if (ConvertStringToIris(m) != null)
					{
						modes.Add(ConvertStringToIris(m).Value);
					}
				});
				isSucceed = true;
				modeList = modes;
			}

			if (infoValues.TryGetValue(_irisKey, out var value3) && int.TryParse(value3, out var m1))
			{
				isSucceed = true;
				current = m1;
			}

			if (infoValues.TryGetValue(_irisListKey, out var value4))
			{
				var values = new List<int>();
				value4.Split(',').ForEach(m =>
				{
					if (int.TryParse(m, out var v) is true)
					{
						values.Add(v);
					}
				});
				valueList = values;
				isSucceed = true;
			}

			return isSucceed;
		}

		/// <summary>
		/// Same pattern as iris: numeric fields must parse, mode text must be recognized, and a
		/// present mode list key always counts as success.
		/// </summary>
		public override bool TryExtractGain(Dictionary<string, string> infoValues,
			out int? current,
			out int? min,
			out int? max,
			out GainMode? mode,
			out List<GainMode> list)
		{
			var isSucceed = false;
			current = min = max = default;
			mode = default;
			list = null;

			if (infoValues.TryGetValue(_gainKey, out var value1) && int.TryParse(value1, out var m1))
			{
				current = m1;
				isSucceed = true;
			}

			if (infoValues.TryGetValue(_gainMinKey, out var value2) && int.TryParse(value2, out var m2))
			{
				min = m2;
				isSucceed = true;
			}

			if (infoValues.TryGetValue(_gainMaxKey, out var value3) && int.TryParse(value3, out var m3))
			{
				max = m3;
				isSucceed = true;
			}

			if (infoValues.TryGetValue(_gainModeKey, out var value4))
			{
				if (ConvertStringToGain(value4) != null)
				{
					mode = ConvertStringToGain(value4);
					isSucceed = true;
				}
			}

			if (infoValues.TryGetValue(_gainModeListKey, out var value5))
			{
				var values = new List<GainMode>();
				value5.Split(',').ForEach(m =>
				{
					if (ConvertStringToGain(m) != null)
					{
						values.Add(ConvertStringToGain(m).Value);
					}
				});
				list = values;
				isSucceed = true;
			}

			return isSucceed;
		}

		/// <summary>
		/// Shutter value and list are numeric; mode and mode list use ConvertStringToShutterSpeed,
		/// which drops unrecognized entries.
		/// </summary>
		public override bool TryExtractShutterSpeed(Dictionary<string, string> infoValues,
			out int? shutterCurrent,
			out List<int> shutterList,
			out ShutterSpeedMode? mode,
			out List<ShutterSpeedMode> list)
		{
			var isSucceed = false;
			shutterCurrent = default;
			shutterList = null;
			mode = default;
			list = null;
			if (infoValues.TryGetValue(_shutterSpeedKey, out var value1) && int.TryParse(value1, out var m1))
			{
				isSucceed = true;
				shutterCurrent = m1;
			}

			if (infoValues.TryGetValue(_shutterSpeedListKey, out var value2))
			{
				var values = new List<int>();
				value2.Split(',').ForEach(m =>
				{
					if (int.TryParse(m, out var v) is true)
					{
						values.Add(v);
					}
				});
				shutterList = values;
				isSucceed = true;
			}

			if (infoValues.TryGetValue(_shutterSpeedModeKey, out var value3))
			{
				if (ConvertStringToShutterSpeed(value3) != null)
				{
					mode = ConvertStringToShutterSpeed(value3);
					isSucceed = true;
				}
			}

			if (infoValues.TryGetValue(_shutterSpeedModeListKey, out var value4))
			{
				var values = new List<ShutterSpeedMode>();
				value4.Split(',').ForEach(m =>
				{
					if (ConvertStringToShutterSpeed(m) != null)
					{
						values.Add(ConvertStringToShutterSpeed(m).Value);
					}
				});
				list = values;
				isSucceed = true;
			}
			return isSucceed;
		}

		/// <summary>
		/// Reads the exposure, shooting and scene values, merges each recognized one into the
		/// remembered state, and derives a ShootingMode from the merged state. Returns false only
		/// when all three values are missing or empty, or when nothing has ever been recognized.
		/// </summary>
		public override bool TryExtractShootingMode(Dictionary<string, string> infoValues, out ShootingMode? mode)
		{
			// Keys are lowercased before comparison, so "C.1.Exp" also matches. A missing key
			// yields a default pair whose Value is null.
			var exp = infoValues.FirstOrDefault(i => i.Key.ToLower() == _exposureModeKey).Value;
			var shooting = infoValues.FirstOrDefault(i => i.Key.ToLower() == _shootingModeKey).Value;
			var scene = infoValues.FirstOrDefault(i => i.Key.ToLower() == _sceneModeKey).Value;
			// Returns early without changing the remembered values.
			if (string.IsNullOrEmpty(exp) && string.IsNullOrEmpty(shooting) && string.IsNullOrEmpty(scene))
			{
				mode = default;
				return false;
			}
			// An unrecognized or missing value keeps the previous one. If an earlier call saw
			// shooting "manual" and this one brings only exp "tv", the result is Tv.
			_lastShooting = (ConvertStringToShooting(shooting) is var a && a != null) ? a : _lastShooting;
			_lastScene = (ConvertStringToScene(scene) is var b && b != null) ? b : _lastScene;
			_lastExp = (ConvertStringToExp(exp) is var c && c != null) ? c : _lastExp;
			mode = (ConvertInfoToShootingMode(_lastShooting, _lastExp, _lastScene));
			return mode != null;
		}

		/// <summary>
		/// Unrecognized text maps to Center and still returns true; Center is also the output when
		/// the key is missing.
		/// </summary>
		public override bool TryExtractPhotometry(Dictionary<string, string> infoValues, out Photometry photometry)
		{
			var isSucceed = false;
			photometry = Photometry.Center;
			if (infoValues.TryGetValue(_photometryKey, out var value1))
			{
				photometry = ConvertStringToPhotometry(value1);
				isSucceed = true;
			}

			return isSucceed;
		}

		/// <summary>
		/// Any value other than "on" maps to Off and still returns true; Off is also the output
		/// when the key is missing.
		/// </summary>
		public override bool TryExtractInfraredMode(Dictionary<string, string> infoValues, out InfraredState mode)
		{
			var isSucceed = false;
			mode = InfraredState.Off;
			if (infoValues.TryGetValue(_infraredModeKey, out var value1))
			{
				mode = ConvertStringToInfrared(value1);
				isSucceed = true;
			}

			return isSucceed;
		}

		/// <summary>
		/// Case-insensitive converters from info text to enums: unknown or null text gives null,
		/// which callers treat as "not recognized".
		/// </summary>
		private ShootingList? ConvertStringToShooting(string input)
		{
			switch (input?.ToLower())
			{
				case "fullauto":
					return ShootingList.FullAuto;
				case "manual":
					return ShootingList.Manual;
				case "scene":
					return ShootingList.Scene;
				default:
					return null;
			}
		}
		private SceneList? ConvertStringToScene(string input)
		{
			switch (input?.ToLower())
			{
				case "portrait":
					return SceneList.Portrait;
				case "lowlight":
					return SceneList.LowLight;
				case "sports":
					return SceneList.Sports;
				case "spotlight":
					return SceneList.SpotLight;
				default:
					return null;
			}
		}

		private ExpList? ConvertStringToExp(string input)
		{
			switch (input?.ToLower())
			{
				case "auto":
					return ExpList.Auto;
				case "manual":
					return ExpList.Manual;
				case "av":
					return ExpList.Av;
				case "tv":
					return ExpList.Tv;
				default:
					return null;
			}
		}

		private IrisMode? ConvertStringToIris(string input)
		{
			switch (input?.ToLower())
			{
				case "auto":
					return IrisMode.Auto;
				case "manual":
					return IrisMode.Manual;
				default:
					return null;
			}
		}

		private GainMode? ConvertStringToGain(string input)
		{
			switch (input?.ToLower())
			{
				case "auto":
					return GainMode.Auto;
				case "manual":
					return GainMode.Manual;
				default:
					return null;
			}
		}

		/// <summary>
		/// Unlike the nullable converters, this one returns Off for unknown or null text.
		/// </summary>
		private InfraredState ConvertStringToInfrared(string input)
		{
			switch (input?.ToLower())
			{
				case "on":
					return InfraredState.On;
				case "off":
					return InfraredState.Off;
				default:
					return InfraredState.Off;
			}
		}

		private ShutterSpeedMode? ConvertStringToShutterSpeed(string input)
		{
			switch (input?.ToLower())
			{
				case "auto":
					return ShutterSpeedMode.Auto;
				case "slow":
					return ShutterSpeedMode.Slow;
				case "speed":
					return ShutterSpeedMode.Speed;
				case "clearscan":
					return ShutterSpeedMode.ClearScan;
				case "speedslow":
					return ShutterSpeedMode.SpeedAndSlow;
				default:
					return null;
			}
		}

		/// <summary>
		/// Returns Center for unknown or null text.
		/// </summary>
		private Photometry ConvertStringToPhotometry(string input)
		{
			switch (input?.ToLower())
			{
				case "center":
					return Photometry.Center;
				case "spotlight":
					return Photometry.Spotlight;
				case "backlight":
					return Photometry.Backlight;
				default:
					return Photometry.Center;
			}
		}

		/// <summary>
		/// Combines the three parsed values: FullAuto shooting wins outright, a Manual or missing
		/// shooting value lets the exposure value decide, and Scene lets the scene value decide.
		/// With all three null the result is null. Shooting null with exp Av gives Av.
		/// </summary>
		private ShootingMode? ConvertInfoToShootingMode(ShootingList? shooting, ExpList? exp, SceneList? scene)
		{
			if (shooting == null && exp == null && scene == null)
			{
				return null;
			}

			// FullAuto ignores whatever exp and scene hold.
			if (shooting != null && shooting == ShootingList.FullAuto)
			{
				return ShootingMode.FullAuto;
			}
			else if (shooting == null || shooting == ShootingList.Manual)
			{
				// Under Manual or unknown shooting, an exposure of Auto or null falls through to
				// ShootingMode.Auto.
				if (exp != null && exp == ExpList.Manual)
				{
					return ShootingMode.Manual;
				}
				else if (exp != null && exp == ExpList.Av)
				{
					return ShootingMode.Av;
				}
				else if (exp != null && exp == ExpList.Tv)
				{
					return ShootingMode.Tv;
				}
				else
				{
					return ShootingMode.Auto;
				}
			}
			else
			{
				// This branch is reached only for Scene shooting, where a missing scene value
				// gives Portrait and SpotLight is the only value left for the final else.
				if (scene == null || scene == SceneList.Portrait)
				{
					return ShootingMode.Portrait;
				}
				else if (scene != null && scene == SceneList.Sports)
				{
					return ShootingMode.Sports;
				}
				else if (scene != null && scene == SceneList.LowLight)
				{
					return ShootingMode.Lowlight;
				}
				else
				{
					return ShootingMode.Spotlight;
				}
			}
		}
	}
}
