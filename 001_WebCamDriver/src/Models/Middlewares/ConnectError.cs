/*
 * Kinds of connection error: four failure members plus a None member.
 */
namespace WebCamDriver.Models.Middlewares
{
    public enum ConnectError
    {
        NetworkError,
        DoNotConnectGuestUser,
        AuthenticationError,
        NotTargetCamera,
        None
    }
}
