/*
 * Checks that a disposed WrapperCameraControl answers with defaults: ref arguments stay as passed,
 * counts and results are zero, the format is empty and the stream status is -1.
 */
using Wrapper;
using Xunit;

namespace WebCamDriver.Tests
{
    public class WrapperTests
    {
        [Fact]
        public void ReleasedWrapperAnswersDefaultsAndNeverReachesTheDriver()
        {
            var wrapper = new WrapperCameraControl();
            wrapper.InitializeCameraCtrl(ENUM_CAMERACONTROL.ENUM_ZOOM, 1);
            // The 1 here contrasts with the 0 expected for the same call after disposal.
            Assert.Equal(1, wrapper.UpdateCameraCtrl(ENUM_CAMERACONTROL.ENUM_ZOOM, 3000, 2, 0, 1000, 7000));

            wrapper.Dispose();
            // A second Dispose must not throw.
            wrapper.Dispose();

            // Seeded with 7 so untouched arguments differ from written zeros.
            int value = 7, isAuto = 7;
            wrapper.GetCameraCtrl(ENUM_CAMERACONTROL.ENUM_ZOOM, ref value, ref isAuto);
            wrapper.StartStream("rtsp://127.0.0.1:554/stream1", "app", "user", "pass");
            Assert.Equal((7, 7), (value, isAuto));
            Assert.Equal(0, wrapper.Initialize());
            Assert.Equal(0, wrapper.GetDecoderCount(0));
            Assert.Equal(string.Empty, wrapper.GetDecoderFormat(0, 0));
            Assert.Equal(-1, wrapper.GetStreamStatus());
            Assert.Equal(0, wrapper.UpdateCameraCtrl(ENUM_CAMERACONTROL.ENUM_ZOOM, 3000, 2, 0, 1000, 7000));
        }
    }
}
