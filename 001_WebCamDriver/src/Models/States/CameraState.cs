/*
 * Six camera states; Initial is member zero and so the default value.
 */
namespace WebCamDriver.Models.States
{
    public enum CameraState
    {
        Initial,
        Connectable,
        Standby,
        SwitchStandby,
        SwitchIdle,
        Unconnectable
    }
}
