/*
 * Payload-free action; its type alone signals a server login.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class ServerLoginAction : IAction
    {
    }
}
