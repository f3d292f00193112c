/*
 * Keys for pan, tilt and zoom, each with a current, minimum and maximum entry.
 */
namespace WebCamDriver.Models.Middlewares
{
    public enum AbstractItem
    {
        PanKey,
        MinimumPanKey,
        MaximumPanKey,
        TiltKey,
        MinimumTiltKey,
        MaximumTiltKey,
        ZoomKey,
        MinimumZoomKey,
        MaximumZoomKey
    }
}
