/*
 * Three photometry choices; Center is member zero and therefore the default.
 */
namespace WebCamDriver.Models.States
{
    public enum Photometry
    {
        Center,
        Spotlight,
        Backlight
    }
}
