/*
 * Holds iris state: the aperture value, the values to choose from, the current mode and the modes
 * offered, plus a fixed constant for a fully closed iris.
 */
using System;
using System.Collections.Generic;

namespace WebCamDriver.Models.States
{
    public class Iris
    {
        /// <summary>絞りを完全に閉じている時の値：65535固定</summary>
        public const int IrisCloseValue = 65535;

        /// <summary>絞り値</summary>
        public int IrisValue { get; set; }

        /// <summary>絞りリスト</summary>
        public List<int> IrisList { get; set; } = new List<int>();

        /// <summary>絞りのモード</summary>
        public IrisMode CurrentIrisMode { get; set; }

        /// <summary>絞りモードリスト</summary>
        public List<IrisMode> IrisModeList { get; set; } = new List<IrisMode>();

        public override bool Equals(object obj)
        {
            // Both lists are compared by reference, not by content, so equal numbers and mode
            // alone are not enough for equality.
            return obj is Iris iris &&
                   IrisValue == iris.IrisValue &&
                   EqualityComparer<List<int>>.Default.Equals(IrisList, iris.IrisList) &&
                   CurrentIrisMode == iris.CurrentIrisMode &&
                   EqualityComparer<List<IrisMode>>.Default.Equals(IrisModeList, iris.IrisModeList);
        }

        public override int GetHashCode()
        {
            // Hashes the same four members Equals compares; the lists add their reference hashes.
            HashCode hash = new HashCode();
            hash.Add(IrisValue);
            hash.Add(IrisList);
            hash.Add(CurrentIrisMode);
            hash.Add(IrisModeList);
            return hash.ToHashCode();
        }
        /// <summary>
        /// Auto is 0 and Manual is 1.
        /// </summary>
        public enum IrisMode
        {
            /// <summary>絞りのモード：オート</summary>
            Auto = 0,
            /// <summary>絞りのモード：マニュアル</summary>
            Manual = 1,
        }
    }
}
