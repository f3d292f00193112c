/*
 * Infrared on or off; On is member zero, so an unset field reads On.
 */
namespace WebCamDriver.Models.States
{
    public enum InfraredState
    {
        On,
        Off
    }
}
