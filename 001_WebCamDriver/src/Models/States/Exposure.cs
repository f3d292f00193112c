/*
 * Holds shutter speed state: the current mode and value together with the modes and speeds to
 * choose from. Equals and GetHashCode use the same four members, so equal objects hash alike.
 */
using System;
using System.Collections.Generic;

namespace WebCamDriver.Models.States
{
    public class Exposure
    {
        public ShutterSpeedMode CurrentShutterSpeedMode { get; set; }

        public List<ShutterSpeedMode> ShutterSpeedModeList { get; set; } = new List<ShutterSpeedMode>();

        public int ShutterSpeedValue { get; set; }

        public List<int> ShutterSpeedList { get; set; } = new List<int>();

        public override bool Equals(object obj)
        {
            // Both lists are compared as references, not by content, so an object holding a
            // separate list with equal items is unequal.
            return obj is Exposure exposure &&
                   CurrentShutterSpeedMode == exposure.CurrentShutterSpeedMode &&
                   EqualityComparer<List<ShutterSpeedMode>>.Default.Equals(ShutterSpeedModeList, exposure.ShutterSpeedModeList) &&
                   ShutterSpeedValue == exposure.ShutterSpeedValue &&
                   EqualityComparer<List<int>>.Default.Equals(ShutterSpeedList, exposure.ShutterSpeedList);
        }

        /// <summary>
        /// Adding each list hashes its reference, matching the reference comparison in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hash = new HashCode();
            hash.Add(CurrentShutterSpeedMode);
            hash.Add(ShutterSpeedModeList);
            hash.Add(ShutterSpeedValue);
            hash.Add(ShutterSpeedList);
            return hash.ToHashCode();
        }

        public enum ShutterSpeedMode
        {
            /// <summary>オート</summary>
            Auto,
            /// <summary>速い</summary>
            Speed,
            /// <summary>遅い</summary>
            Slow,
            /// <summary>Clear Scan</summary>
            ClearScan,
            /// <summary>速い＆遅い</summary>
            SpeedAndSlow,
        }
    }
}
