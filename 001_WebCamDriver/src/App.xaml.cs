/*
 * Makes the application run as a single instance and wires up its Prism container. A named mutex,
 * tried without waiting at startup, decides whether this process is the first. A later process
 * restores and raises the running window, sets its mutex to null and shuts down; CreateShell and
 * the exit handler both check that null. The first instance keeps the system from sleeping until
 * exit, when it clears that request and releases the mutex. The container gets the application and
 * discovery Redux stores as shared instances, and five dialog views paired with their view models.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using CameraDiscoveryCore;
using CameraDiscoveryCore.Models.States;
using NLog;
using Prism.DryIoc;
using Prism.Ioc;
using Redux;
using WebCamDriver.Models;
using WebCamDriver.Models.Middlewares;
using WebCamDriver.Models.States;
using WebCamDriver.Properties;
using WebCamDriver.ViewModels;
using WebCamDriver.Views;

namespace WebCamDriver
{
    public partial class App : PrismApplication
    {
        #region P/Invoke

        /// <summary>
        /// Show command passed to ShowWindowAsync to restore a minimized window to its earlier size
        /// and position.
        /// </summary>
        private const int _sw_restore = 9;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Flags for SetThreadExecutionState: SystemRequired keeps the system from sleeping, and
        /// DisplayRequired keeps the display on. Continuous makes the request last until the next
        /// call instead of only resetting the idle timer once.
        /// </summary>
        [FlagsAttribute]
        public enum ExecutionState : uint
        {
            Null = 0,
            SystemRequired = 0x00000001,
            DisplayRequired = 0x00000002,
            Continuous = 0x80000000
        }

        [DllImport("kernel32.dll")]
        static extern ExecutionState SetThreadExecutionState(ExecutionState esFlags);
        #endregion


        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Named so that every process of this application opens the same system mutex. It is
        /// created without ownership, so only a successful WaitOne in the Startup handler makes
        /// this instance the owner.
        /// </summary>
        private Mutex mutex = new Mutex(false, "0FEDD83F-608E-449D-A04F-CF1D7C9F070C");

        /// <summary>
        /// A second instance, whose Startup handler has already called Shutdown, gets no shell, so
        /// no main window is closed and nothing is saved over the running instance's files.
        /// </summary>
        protected override Window CreateShell()
        {
            return mutex == null ? null : Container.Resolve<MainWindow>();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Each view model that resolves IStore<State> gets this one store, so all dispatched
            // actions and subscriptions see the same state.
            containerRegistry.RegisterInstance<IStore<State>>(StoreBuilder.Create(
                containerRegistry,
                FileIO.Instance,
                CameraProtocolFactory.Instance,
                ExecuteProcess.Instance));
            containerRegistry.RegisterInstance<IStore<DiscoveryState>>(DiscoveryStoreFactory.Create());

            // Dialogs are registered under their view names, which callers pass to
            // IDialogService.ShowDialog, as in nameof(FindCameraDialog).
            containerRegistry.RegisterDialog<CameraLogin, CameraLoginViewModel>();
            containerRegistry.RegisterDialog<FindCameraDialog, FindCameraDialogViewModel>();
            containerRegistry.RegisterDialog<MessageDialog, MessageDialogViewModel>();
            containerRegistry.RegisterDialog<VersionDialog, VersionDialogViewModel>();
            containerRegistry.RegisterDialog<LicenseDialog, LicenseDialogViewModel>();
        }

        /// <summary>
        /// A second start brings the running instance's window to the front and ends; the first
        /// one keeps the system awake until it exits.
        /// </summary>
        private void PrismApplicationStartup(object sender, StartupEventArgs e)
        {
            // A zero timeout tests the mutex without blocking; false means another process holds
            // it.
            if (!mutex.WaitOne(0, false))
            {
                var previous = GetPreviousProcess();
                if (previous != null)
                {
                    var handle = previous.MainWindowHandle;
                    // SetForegroundWindow does not un-minimize a window, so a minimized one is
                    // restored first.
                    if (IsIconic(handle))
                    {
                        ShowWindowAsync(handle, _sw_restore);
                    }
                    SetForegroundWindow(handle);
                }

                // The mutex belongs to the running instance, so this one only drops its handle
                // and PrismApplicationExit releases nothing.
                mutex.Close();
                mutex = null;
                Logger.Info("Another instance is running.");
                Shutdown();
                return;
            }

            // スリープ禁止
            SetThreadExecutionState(ExecutionState.Continuous | ExecutionState.SystemRequired);
        }

        /// <summary>
        ///     現在稼働しているプロセスを取得する
        /// </summary>
        private static Process GetPreviousProcess()
        {
            // Looks for another process with the same process name and the same executable path,
            // so a program that shares only the name is not picked. Returns the first match, or
            // null.
            var current = Process.GetCurrentProcess();

            foreach (var process in Process.GetProcessesByName(current.ProcessName))
            {
                // 自分自身のプロセスIDは無視する
                if (process.Id == current.Id)
                {
                    continue;
                }

                // プロセスのフルパス名を比較して同一のアプリケーションか検証
                if (string.Compare(
                    process.MainModule.FileName,
                    current.MainModule.FileName) == 0)
                {
                    // 同一アプリケーションを発見
                    return process;
                }
            }

            // 同一アプリケーションが見つからなかった
            return null;
        }

        /// <summary>
        /// Only the first instance, whose mutex is still set, clears the sleep block by passing
        /// Continuous alone and then releases ownership.
        /// </summary>
        private void PrismApplicationExit(object sender, ExitEventArgs e)
        {
            if (mutex != null)
            {
                // スリープ禁止解除
                SetThreadExecutionState(ExecutionState.Continuous);

                //Mutex開放
                mutex.ReleaseMutex();
                mutex.Close();
            }
        }
    }
}
