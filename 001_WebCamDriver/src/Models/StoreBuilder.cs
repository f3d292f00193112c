/*
 * Builds the program's single Redux store from the root reducer, an empty initial State and the
 * dispatcher factories of four middleware objects. FileMiddleware, CameraMiddleware and
 * InformationMiddleware all get the same camera protocol factory instance, so they look camera
 * protocols up in one shared place.
 */
using Prism.Ioc;
using Redux;
using WebCamDriver.Models.Middlewares;
using WebCamDriver.Models.Reducers;
using WebCamDriver.Models.States;

namespace WebCamDriver.Models
{
    /// <summary>
    /// Joins the reducers and the middlewares into the program's one store. App.RegisterTypes
    /// calls it with the real file, camera and process objects.
    /// </summary>
    public static class StoreBuilder
    {
        public static IStore<State> Create(
            IContainerRegistry containerRegistry,
            IFileIO fileIO,
            ICameraProtocolFactory cameraProtocolFactory,
            IExecuteProcess executeProcess)
        {
            var fileMiddleware = new FileMiddleware(containerRegistry, fileIO, cameraProtocolFactory);
            var cameraMiddleware = new CameraMiddleware(cameraProtocolFactory);
            var generalMiddleware = new GeneralMiddleware(executeProcess);
            var informationMiddleware = new InformationMiddleware(cameraProtocolFactory);

            // Each middleware method passed here takes the store and returns a wrapper around the
            // next dispatcher. CameraMiddleware contributes two of them, ManageConnect and
            // ExecuteCommand.
            return new Store<State>(
                RootReducer.Instance.ReduceState,
                new State(),
                fileMiddleware.FileIOMiddleware,
                cameraMiddleware.ManageConnect,
                cameraMiddleware.ExecuteCommand,
                generalMiddleware.OpenSettingPageLinkMiddleware,
                informationMiddleware.ManageInformation);
        }
    }
}
