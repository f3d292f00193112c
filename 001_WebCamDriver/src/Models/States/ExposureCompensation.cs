/*
 * Holds the current, minimum and maximum exposure compensation values as plain integers; nothing
 * here clamps the current value to that range.
 */
namespace WebCamDriver.Models.States
{
    public class ExposureCompensation
    {
        /// <summary>露出補正(±0)の現在値</summary>
        public int ExposureCompensationCurrentValue { get; set; }

        /// <summary>露出補正(±0)の最小値</summary>
        public int ExposureCompensationMinValue { get; set; }

        /// <summary>露出補正(±0)の最大値</summary>
        public int ExposureCompensationMaxValue { get; set; }
    }
}
