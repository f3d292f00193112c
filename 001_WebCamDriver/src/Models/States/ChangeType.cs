/*
 * Kinds of change; Initial is member zero, so default(ChangeType) is Initial.
 */
namespace WebCamDriver.Models.States
{
    public enum ChangeType
    {
        Initial,
        ValueChanged,
        Increased,
        Decreased,
        IncreasedAndDecreased,
        OrderChanged,
        Restored,
        Video
    }
}
