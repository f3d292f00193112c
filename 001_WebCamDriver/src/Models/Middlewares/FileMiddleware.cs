/*
 * Persists and restores the camera list and application config as a Redux middleware, reading and
 * writing through the injected IFileIO. When the main window finishes loading, it reads the config
 * and then the camera list. It dispatches a restored action for each to the next dispatcher, and
 * only afterwards forwards the load action itself. On window closing or a camera list update, it
 * writes the current store state back, camera list first and then config, and returns the action
 * without passing it on. Strings read from file are cut to Camera's length limits on the way in;
 * nothing is cut on save.
 */
using NLog;
using Prism.Ioc;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using WebCamDriver.Actions;
using WebCamDriver.Models.States;

namespace WebCamDriver.Models.Middlewares
{
    public class FileMiddleware
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IContainerRegistry _containerRegistry;
        private readonly IFileIO _fileIO;
        private ICameraProtocolFactory _cameraProtocolFactory;

        public FileMiddleware(IContainerRegistry containerRegistry, IFileIO fileIO, ICameraProtocolFactory cameraProtocolFactory)
        {
            _containerRegistry = containerRegistry;
            _fileIO = fileIO;
            _cameraProtocolFactory = cameraProtocolFactory;
        }

        private DryIoc.IContainer Container => _containerRegistry.GetContainer();

        public Func<Dispatcher, Dispatcher> FileIOMiddleware(IStore<State> store)
        {
            return next => action =>
            {
                store.GetState();

                switch (action)
                {
                    case MainWindowLoadedAction _:
                        // Config is restored before the camera list, and both restored actions go
                        // to next before the load action itself does, so the reducer sees them
                        // first.
                        LoadApplicationConfig(next);
                        LoadCameraList(next);
                        return next(action);

                    case IWindowClosingAction _:
                        SaveCameraList(store);
                        SaveApplicationConfig(store);
                        // The closing action is returned as is without calling next, so
                        // dispatchers later in the chain never receive it.
                        return action;

                    case CameraListUpdateAction _:
                        SaveCameraList(store);
                        SaveApplicationConfig(store);
                        // The files are written from the store as it stands when this action
                        // arrives, and the action itself is not forwarded either.
                        return action;

                    default:
                        return next(action);
                }
            };
        }

        public void LoadCameraList(Dispatcher next)
        {
            // A null result means no saved list was loaded; the else branch still dispatches an
            // empty list, so the profile-restored action is sent in both cases.
            var loadedCameraList = _fileIO.LoadCameraListFromJson();

            if (loadedCameraList != null)
            {
                // A camera protocol is created for every loaded entry before the list is
                // dispatched.
                loadedCameraList.Cameras.ForEach(c => _cameraProtocolFactory.CreateCameraProtocol(c.IpV4, c.UserName, c.Password, c.IsSsl, c.Port, c.Protocol, c.MacAddress, c.IsGuest, c.CameraCount));
                next(new UserProfileRestoredAction { CameraList = RestoreRegisteredCameraList(loadedCameraList)});

            }
            else
            {
                next(new UserProfileRestoredAction { CameraList = new List<Camera>() });
            }
        }

        public void LoadApplicationConfig(Dispatcher next)
        {
            var applicationConfig = _fileIO.LoadApplicationConfigFromJson();

            if (applicationConfig != null)
            {
                // Dispatched only when a config was read; on null nothing is sent and the state
                // keeps whatever config it already had.
                next(new ApplicationConfigRestoredAction {
                    SupportCameraList = applicationConfig.SupportCameraList,
                    BoundaryOfSpeedAndSlow = applicationConfig.BoundaryOfSpeedAndSlow
            });
            }
        }

        /// <summary>
        /// Maps file entries to Camera, renaming IpV4 to HostName and Port to PortNo, and trimming
        /// name, password, host and user name to Camera's maximum lengths.
        /// </summary>
        private List<Camera> RestoreRegisteredCameraList(CameraList loadedCameraList)
        {
            return loadedCameraList.Cameras.Select(c => new Camera
            {
                CameraName = DeleteExceededStringLimit(c.CameraName, Camera.MaxCameraNameLength),
                ModelName = c.ModelName,
                PortNo = c.Port,
                IsSsl = c.IsSsl,
                Password = DeleteExceededStringLimit(c.Password, Camera.MaxUserPasswordLength),
                HostName = DeleteExceededStringLimit(c.IpV4, Camera.MaxHostNameLength),
                MacAddress = c.MacAddress,
                UserName = DeleteExceededStringLimit(c.UserName, Camera.MaxUserNameLength),
                FirmVersion = c.FirmVersion,
                IsGuest = c.IsGuest,
                RTSPPortNo = c.RTSPPortNo,
                CameraCount = c.CameraCount
            }).ToList();
        }

        /// <summary>
        /// Only IOException is caught and logged; any other exception from saving propagates out of
        /// the middleware, and then the config save after it does not run.
        /// </summary>
        private void SaveCameraList(IStore<State> store)
        {
            try
            {
                _fileIO.SaveCameraListToJson(CreateCameraListFromStore(store));
            }
            catch (System.IO.IOException e)
            {
                Logger.Error(e, "SaveCameraListToJson() failed.");
            }
        }

        private void SaveApplicationConfig(IStore<State> store)
        {
            try
            {
                _fileIO.SaveApplicationConfigToJson(CreateApplicationConfigFromStore(store));
            }
            catch (System.IO.IOException e)
            {
                Logger.Error(e, "SaveApplicationConfigToJson() failed.");
            }
        }

        /// <summary>
        /// Reverse of RestoreRegisteredCameraList: HostName goes back to IpV4 and PortNo to Port,
        /// with no length trimming.
        /// </summary>
        private CameraList CreateCameraListFromStore(IStore<State> store)
        {
            var cameraList = new CameraList();
            store.GetState().ApplicationState.CameraList.Entity.ForEach(l =>
            {
                cameraList.Cameras.Add(new CameraInfomation
                {
                    CameraName = l.CameraName,
                    MacAddress = l.MacAddress,
                    IpV4 = l.HostName,
                    ModelName = l.ModelName,
                    Port = l.PortNo,
                    IsSsl = l.IsSsl,
                    UserName = l.UserName,
                    Password = l.Password,
                    FirmVersion = l.FirmVersion,
                    IsGuest = l.IsGuest,
                    RTSPPortNo = l.RTSPPortNo,
                    CameraCount = l.CameraCount
                });
            });

            return cameraList;
        }

        private ApplicationConfig CreateApplicationConfigFromStore(IStore<State> store)
        {
            return new ApplicationConfig
            {
                SupportCameraList = store.GetState().ApplicationState.SupportCameraList.Entity,
                BoundaryOfSpeedAndSlow = store.GetState().ApplicationState.BoundaryOfSpeedAndSlow.Entity
            };
        }

        /// <summary>
        /// Keeps at most maxLength characters: with maxLength 5, "abcdefg" becomes "abcde" and
        /// "abc" is returned unchanged, while a string of exactly 5 goes through Substring but
        /// comes back equal.
        /// </summary>
        private string DeleteExceededStringLimit(string input, int maxLength)
        {
            return input.Length >= maxLength ? input.Substring(0, maxLength) : input;
        }
    }
}
