/*
 * Shooting modes; UnSelect is member zero, so an unassigned mode reads UnSelect.
 */
namespace WebCamDriver.Models.States
{
    public enum ShootingMode
    {
        UnSelect,
        FullAuto,
        Auto,
        Manual,
        Av,
        Tv,
        Portrait,
        Sports,
        Lowlight,
        Spotlight,
    }
}
