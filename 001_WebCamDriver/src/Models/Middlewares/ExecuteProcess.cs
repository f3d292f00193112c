/*
 * Opens a URI or file through the operating system shell, so its registered default handler (for a
 * URL, normally the browser) launches it.
 */
using System.Diagnostics;

namespace WebCamDriver.Models.Middlewares
{
    public class ExecuteProcess :IExecuteProcess
    {
        public static ExecuteProcess Instance { get; } = new ExecuteProcess();

        private ExecuteProcess() { }

        public void StartProcess(string uri)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo(uri);
            processStartInfo.UseShellExecute = true;
            using (var process = Process.Start(processStartInfo))
            {
            }
        }
    }
}
