/*
 * Three online states; Meeting is member zero and so the default value.
 */
namespace WebCamDriver.ViewModels
{
    public enum OnlineState
    {
        Meeting,
        Skip,
        NoMeeting,
    }
}
