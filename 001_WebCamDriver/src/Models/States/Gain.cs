/*
 * Holds gain state: a value with its minimum and maximum, the current mode and the modes offered.
 * Nothing here clamps GainValue to its bounds.
 */
using System;
using System.Collections.Generic;

namespace WebCamDriver.Models.States
{
    public class Gain
    {
        public int GainValue { get; set; }

        public int GainMinValue { get; set; }

        public int GainMaxValue { get; set; }

        public GainMode CurrentGainMode { get; set; }

        public List<GainMode> GainModeList { get; set; } = new List<GainMode>();

        public override bool Equals(object obj)
        {
            // GainModeList is compared by reference, so two objects are equal only when they share
            // one list instance as well as equal numbers and mode.
            return obj is Gain gain &&
                   GainValue == gain.GainValue &&
                   GainMinValue == gain.GainMinValue &&
                   GainMaxValue == gain.GainMaxValue &&
                   CurrentGainMode == gain.CurrentGainMode &&
                   EqualityComparer<List<GainMode>>.Default.Equals(GainModeList, gain.GainModeList);
        }

        public override int GetHashCode()
        {
            HashCode hash = new HashCode();
            hash.Add(GainValue);
            hash.Add(GainMinValue);
            hash.Add(GainMaxValue);
            hash.Add(CurrentGainMode);
            hash.Add(GainModeList);
            return hash.ToHashCode();
        }

        /// <summary>
        /// Auto and Manual carry the fixed numbers 0 and 1.
        /// </summary>
        public enum GainMode
        {
            /// <summary>ゲインのモード：オート</summary>
            Auto = 0,
            /// <summary>ゲインのモード：マニュアル</summary>
            Manual = 1,
        }
    }
}
