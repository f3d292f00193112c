/*
 * Immutable outcome of one connection attempt: a success flag, the protocol reached and the error
 * kind. The middleware reads all three to choose a result action.
 */
namespace WebCamDriver.Models.Middlewares
{
    public class ConnectResult : ICameraAccessResult
    {
        public ConnectResult(bool isSuccess, CameraProtocol protocol, ConnectError error)
        {
            IsSuccess = isSuccess;
            Protocol = protocol;
            ConnectError = error;
        }
        public bool IsSuccess { get; }
        public CameraProtocol Protocol { get; }
        public ConnectError ConnectError { get; }
    }
}
