/*
 * One-method contract that starts a process given a URI string.
 */
namespace WebCamDriver.Models.Middlewares
{
    public interface IExecuteProcess
    {
        void StartProcess(string uri);
    }
}
