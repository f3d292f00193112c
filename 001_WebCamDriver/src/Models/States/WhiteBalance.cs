/*
 * Holds a camera's white balance settings and compares two of them by value across every member.
 * These settings are the chosen mode, the modes and colour temperatures on offer, the current
 * temperature, and the red and blue gains.
 */
using System;
using System.Collections.Generic;

namespace WebCamDriver.Models.States
{
    public class WhiteBalance : IEquatable<WhiteBalance>
    {
        public enum Mode
        {
            Auto,
            DayLight,
            Tungsten,
            Kelvin,
            Manual,
            SetA,
            SetB
        }
        public Mode WhiteBalanceMode { get; set; }

        public List<Mode> WhiteBalanceModeList { get; set; } = new List<Mode>();

        public List<int> ColorTemperatureValueList { get; set; } = new List<int>();

        public int ColorTemperatureValue { get; set; }

        /// <summary>
        /// Both gains default to the range 0 to 1023, starting at 0.
        /// </summary>
        public RangeLimitedInt RGain { get; set; } = new RangeLimitedInt { Min = 0, Max = 1023, Value = 0 };

        public RangeLimitedInt BGain { get; set; } = new RangeLimitedInt { Min = 0, Max = 1023, Value = 0 };

        public override bool Equals(object obj)
        {
            return Equals(obj as WhiteBalance);
        }

        public bool Equals(WhiteBalance other)
        {
            // The two lists are compared with the default List comparer, which checks references,
            // not contents. Two settings holding different list objects with the same items are
            // therefore not equal.
            return other != null &&
                   WhiteBalanceMode == other.WhiteBalanceMode &&
                   EqualityComparer<List<Mode>>.Default.Equals(WhiteBalanceModeList, other.WhiteBalanceModeList) &&
                   EqualityComparer<List<int>>.Default.Equals(ColorTemperatureValueList, other.ColorTemperatureValueList) &&
                   ColorTemperatureValue == other.ColorTemperatureValue &&
                   EqualityComparer<RangeLimitedInt>.Default.Equals(RGain, other.RGain) &&
                   EqualityComparer<RangeLimitedInt>.Default.Equals(BGain, other.BGain);
        }

        public override int GetHashCode()
        {
            // Hashes the same members that Equals compares, and the lists give reference-based
            // hashes to match that comparison.
            return HashCode.Combine(WhiteBalanceMode, WhiteBalanceModeList, ColorTemperatureValueList, ColorTemperatureValue, RGain, BGain);
        }

    }
}
