/*
 * Single-method contract for disposing of a camera control wrapper on demand.
 */
namespace WebCamDriver.Interactions
{
    public interface ICameraContorolWrapperDispose
    {
        void CameraContorolWrapperDispose();
    }
}
