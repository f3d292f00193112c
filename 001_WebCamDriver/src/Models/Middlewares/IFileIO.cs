/*
 * Saves and loads the camera list and the application config as JSON, with a matching load for
 * each save.
 */
namespace WebCamDriver.Models.Middlewares
{
    public interface IFileIO
    {
        void SaveCameraListToJson(CameraList cameraList);
        void SaveApplicationConfigToJson(ApplicationConfig applicationConfig);
        CameraList LoadCameraListFromJson();
        ApplicationConfig LoadApplicationConfigFromJson();
    }
}
