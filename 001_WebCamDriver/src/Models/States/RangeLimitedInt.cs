namespace WebCamDriver.Models.States
{
    /// <summary>範囲を制限された整数クラス</summary>
    public class RangeLimitedInt
    {
        private int _value;
        /// <summary>最大値</summary>
        private int _maxValue;
        /// <summary>最小値</summary>
        private int _minValue;

        /// <summary>最大値</summary>
        public int Max
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                // Clamps the raw value again against both bounds, so it is restored where it fits.
                this.Value = this.RawValue;
            }
        }
        /// <summary>最小値</summary>
        public int Min
        {
            get => _minValue;
            set
            {
                _minValue = value;
                this.Value = this.RawValue;
            }
        }

        /// <summary>生値</summary>
        public int RawValue { get; private set; }

        /// <summary>値</summary>
        public int Value
        {
            get => _value;
            set
            {
                // Keeps the unclamped input so that a later Max or Min change can restore it. With
                // Max 7000, setting 8000 gives Value 7000, and raising Max to 9000 gives 8000.
                RawValue = value;

                // Clamps against the bounds set at this moment; Max and Min clamp the raw value
                // again when they change.
                if (value > Max)
                {
                    value = Max;
                }
                else if (value < Min)
                {
                    value = Min;
                }
                this._value = value;
            }
        }
    }
}
