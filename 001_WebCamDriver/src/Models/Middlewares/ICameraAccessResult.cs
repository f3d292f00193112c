/*
 * Base result contract for camera access, exposing only a success flag.
 */
namespace WebCamDriver.Models.Middlewares
{
    public interface ICameraAccessResult
    {
        bool IsSuccess { get; }
    }
}
