namespace Wrapper
{
	/// <summary>
	/// The webcam-side controls, in the order of the native driver's enumeration, so a value casts
	/// straight to CameraControl.ENUM_CAMERACONTROL.
	/// </summary>
	public enum ENUM_CAMERACONTROL
	{
		ENUM_PAN,
		ENUM_TILT,
		ENUM_ZOOM,
		ENUM_EXPOSURE,
		ENUM_IRIS,
		ENUM_BRIGHTNESS,
		ENUM_WHITEBALANCE,
		ENUM_PHOTOMETRY,
		ENUM_GAIN,
	}
}
