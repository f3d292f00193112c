/*
 * Payload-free action; its type alone signals a camera list update.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class CameraListUpdateAction : IAction
    {
    }
}
