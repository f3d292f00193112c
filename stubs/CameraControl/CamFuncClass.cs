// Plain stand-in for the native virtual-webcam driver (CameraControl), a device that can't be had
// here: only the members that the 002_Wrapper calls. It keeps what it is given in unmanaged memory,
// so control values set with UpdateCameraCtrl come back from GetCameraCtrl, it knows one decoder
// format ("h264"), and its stream status is 0 once a stream is started and negative before.
using System.Runtime.InteropServices;

namespace CameraControl
{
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

    public enum enumCodingType
    {
        Video = 0,
    }

    public unsafe struct CamFuncClass
    {
        private const int ControlCount = 9;
        private const int NoStream = -2;

        private fixed int _values[ControlCount];
        private fixed int _isAuto[ControlCount];
        private fixed byte _enabled[ControlCount];
        private int _streamStatus;

        public static CamFuncClass* Create()
        {
            var camera = (CamFuncClass*)NativeMemory.AllocZeroed((nuint)sizeof(CamFuncClass));
            camera->_streamStatus = NoStream;
            return camera;
        }

        public static void Delete(CamFuncClass* camera) => NativeMemory.Free(camera);

        public static void ClearDevice()
        {
        }

        public int Initialize()
        {
            _streamStatus = NoStream;
            return 0;
        }

        public int GetDecoderCount(enumCodingType type) => type == enumCodingType.Video ? 1 : 0;

        /// <summary>Writes the format name as a zero-terminated string; false for an unknown index.</summary>
        public bool GetDecoderFormat(enumCodingType type, int index, sbyte* buffer, int length)
        {
            if (type != enumCodingType.Video || index != 0 || length < 5)
            {
                return false;
            }
            var name = "h264";
            for (var i = 0; i < name.Length; i++)
            {
                buffer[i] = (sbyte)name[i];
            }
            buffer[name.Length] = 0;
            return true;
        }

        public void InitializeDriver(int number)
        {
        }

        public void InitializeStreaming(int width, int height, int fps)
        {
        }

        public void StartStream(char* url, char* appName, char* user, char* password) => _streamStatus = 0;

        public void StopStream() => _streamStatus = NoStream;

        public int GetStreamStatus() => _streamStatus;

        public void WriteErrorImage(char* appName, int errorCode, char* title, char* detail)
        {
        }

        public void InitializeCameraCtrl(ENUM_CAMERACONTROL control, bool enabled) => _enabled[(int)control] = enabled ? (byte)1 : (byte)0;

        /// <summary>A control that is not enabled refuses the value.</summary>
        public bool UpdateCameraCtrl(ENUM_CAMERACONTROL control, int value, int isAuto, int capability, int min, int max)
        {
            if (_enabled[(int)control] == 0)
            {
                return false;
            }
            _values[(int)control] = value;
            _isAuto[(int)control] = isAuto;
            return true;
        }

        public bool GetCameraCtrl(ENUM_CAMERACONTROL control, int* value, int* isAuto)
        {
            *value = _values[(int)control];
            *isAuto = _isAuto[(int)control];
            return _enabled[(int)control] != 0;
        }
    }
}
