/*
 * Drives a camera search dialog. On open it asks the discovery store to find cameras if the store
 * allows it. It then follows that store's changes to enable or disable re-searching and to rebuild
 * the camera list. The list keeps only the cameras whose model name matches the supported list
 * held in the second store. Closing reports OK or None and passes the selected camera's IPv4
 * address under "SelectedItem". The store subscription made in the constructor is removed in
 * OnDialogClosed, so after closing, store changes no longer reach this view model.
 */
using CameraDiscoveryCore.Actions;
using CameraDiscoveryCore.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace WebCamDriver.ViewModels
{
    public class FindCameraDialogViewModel : BindableBase, IDialogAware
    {
        #region Constructor

        public FindCameraDialogViewModel(IStore<DiscoveryState> discoveryStore, IStore<Models.States.State> store)
        {
            _discoveryStore = discoveryStore;
            _store = store;

            // Subscribing here, before OnDialogOpened dispatches the first find request, means
            // state changes caused by that request already reach DiscoveryStateChanged.
            _discoveryStore.StateChanged += DiscoveryStateChanged;
        }

        #endregion

        #region Private Member

        private readonly IStore<DiscoveryState> _discoveryStore;

        private readonly IStore<Models.States.State> _store;

        private DelegateCommand _onCancelButtonClicked;

        private DelegateCommand _onOkButtonClicked;

        private DelegateCommand _reSearchButtonClicked;

        private ObservableCollection<ObservableDiscoveredCamera> _cameraList
            = new ObservableCollection<ObservableDiscoveredCamera>();

        private ObservableDiscoveredCamera _selectedCamera;

        /// <summary>
        /// Mirrors CanFind.Entity of the discovery state; it starts false, so re-search stays
        /// disabled until a change with CanFind.IsChanged arrives.
        /// </summary>
        private bool _canReSearchClick;

        #endregion

        #region Public Property

        public ObservableDiscoveredCamera SelectedCamera
        {
            get { return _selectedCamera; }
            set { SetProperty(ref _selectedCamera, value); }
        }

        public ObservableCollection<ObservableDiscoveredCamera> CameraList
        {
            get { return _cameraList; }
            // DiscoveryStateChanged assigns a whole new collection instead of editing items, so
            // bound views pick up the new list through this setter's change notification.
            set { SetProperty(ref _cameraList, value); }
        }

        public bool CanReSearchClick
        {
            get { return _canReSearchClick; }
            set { SetProperty(ref _canReSearchClick, value); }
        }

        #endregion

        #region IDialogAware Implements

        /// <summary>
        /// ダイアログのタイトル
        /// </summary>
        public string Title => Properties.Resources.searchCamera;

        /// <summary>
        /// ダイアログのクローズをリクエストするイベントです
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// ダイアログが閉じられる直前に発火されます。
        /// RequestCloseをハンドリングし、ダイアログを閉じる前にViewModelのプロパティを参照したり、何かしらの処理を行うことができます。
        /// ダイアログを閉じることをキャンセルしたい場合はfalseを返します。
        /// </summary>
        public bool CanCloseDialog()
        {
            return true;
        }

        /// <summary>
        /// ダイアログが閉じた時に発火されます。
        /// ここにダイアログのクローズ時の処理を記述します。
        /// </summary>
        public void OnDialogClosed()
        {
            // Removes the handler added in the constructor so the discovery store stops calling
            // into this view model once the dialog is gone.
            _discoveryStore.StateChanged -= DiscoveryStateChanged;
        }

        /// <summary>
        /// ダイアログが開いた時に発火されます。
        /// パラメータの受け渡しなどはここで行います。
        /// </summary>
        /// <param name="parameters">パラメータ</param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // Whether a search actually starts depends on CanFind in the store at this moment.
            DispatchFindCameraRequestAction();
        }

        #endregion

        #region Public Command Property

        /// <summary>
        /// Cancel closes with ButtonResult.None but still passes the SelectedItem parameter.
        /// </summary>
        public DelegateCommand OnCancelButtonClicked => _onCancelButtonClicked
                                                               ?? (_onCancelButtonClicked
                                                                       = new DelegateCommand(() => CloseDialog(false)));

        /// <summary>
        /// OK is enabled only while a camera is selected; ObservesProperty makes the command
        /// re-query that check whenever SelectedCamera raises a change.
        /// </summary>
        public DelegateCommand OnOkButtonClicked => _onOkButtonClicked
                                                            ?? (_onOkButtonClicked
                                                                = new DelegateCommand(
                                                                                      () => CloseDialog(true),
                                                                                      () => SelectedCamera != null)
                                                                    .ObservesProperty(() => SelectedCamera));

        /// <summary>
        /// Enablement follows CanReSearchClick, and the dispatch method checks CanFind in the store
        /// again before dispatching.
        /// </summary>
        public DelegateCommand ReSearchButtonClicked => _reSearchButtonClicked
                                                                ?? (_reSearchButtonClicked
                                                                        = new DelegateCommand(
                                                                                              () =>
                                                                                                  DispatchFindCameraRequestAction(),
                                                                                              () => CanReSearchClick)
                                                                            .ObservesProperty(
                                                                                              () =>
                                                                                                  CanReSearchClick));

        #endregion

        #region Private Method

        /// <summary>
        /// GoToState(03_Find_In_Progress) を呼びます
        /// </summary>
        private void DispatchFindCameraRequestAction()
        {
            // Reads CanFind straight from the store rather than from CanReSearchClick, so the
            // check holds even when the property has not yet caught up.
            if (_discoveryStore.GetState().CanFind.Entity)
            {
                _discoveryStore.Dispatch(new FindCameraRequestAction());
            }
        }

        /// <summary>
        /// DiscoveryState の変更イベントのハンドラ
        /// </summary>
        private void DiscoveryStateChanged()
        {
            var state = _discoveryStore.GetState();

            // Each part is refreshed only when its IsChanged flag is set; parts that did not
            // change are left as they are.
            if (state.CanFind.IsChanged)
            {
                CanReSearchClick = state.CanFind.Entity;
            }

            if (state.CameraInfoList.IsChanged)
            {
                CameraList = ExtractCameraList();
            }
        }

        /// <summary>
        /// Keeps a discovered camera when any supported key matches its model name. With keys
        /// {"AB-"} and models "AB-100" and "CD-200", only "AB-100" is kept; a "*" key keeps both,
        /// and an empty supported list gives an empty collection.
        /// </summary>
        private ObservableCollection<ObservableDiscoveredCamera> ExtractCameraList()
            => new ObservableCollection<ObservableDiscoveredCamera>(
                   _discoveryStore.GetState().CameraInfoList.Entity.Where(
                                                                          c => _store.GetState().ApplicationState
                                                                                     .SupportCameraList.Entity
                                                                                     .Any(l => IsMatchModelName(c.ModelName, l.Key)))
                                  .Select(c => new ObservableDiscoveredCamera(c)).ToList());

        private void CloseDialog(bool isOK)
        {
            // When nothing is selected, an empty string is sent as SelectedItem instead of null.
            var parameters = new DialogParameters
            {
                { "SelectedItem", (SelectedCamera == null) ? string.Empty : SelectedCamera.IPv4Address }
            };

            var result = isOK ? ButtonResult.OK : ButtonResult.None;
            RequestClose?.Invoke(new DialogResult(result, parameters));
        }

        /// <summary>
        /// モデル名の一致確認
        /// </summary>
        /// <returns>true：一致、fale：不一致</returns>
        internal static bool IsMatchModelName(string modelName, string key)
        {
            // Matching is a prefix check, so key "AB" matches "AB-100". The "*" test comes first,
            // so with that key modelName is never read.
            return key == "*" || modelName.StartsWith(key);
        }
        #endregion
    }
}
