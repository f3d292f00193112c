/*
 * Access result that carries only a success flag.
 */
namespace WebCamDriver.Models.Middlewares
{
    public class ControlResult : ICameraAccessResult
    {
        public bool IsSuccess { get; }
    }
}
