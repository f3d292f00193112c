/*
 * H264 or any other stream type; H264 is member zero, the default.
 */
namespace WebCamDriver.Models.States
{
    public enum VideoStreamType
    {
        H264,
        Other,
    }
}
