/*
 * Backs a license dialog that only needs closing. Its single OK command raises RequestClose with
 * ButtonResult.OK and no parameters. The title comes from the applicationName resource, the open
 * and close hooks do nothing, and CanCloseDialog never blocks closing.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;

namespace WebCamDriver.ViewModels
{
    public class LicenseDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Created on first read of OnOKClicked and reused afterwards.
        /// </summary>
        private DelegateCommand _onOKClicked;

        #region IDialogAware Implements

        /// <summary>
        /// ダイアログのタイトル
        /// </summary>
        public string Title => Properties.Resources.applicationName;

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
        }

        /// <summary>
        /// ダイアログが開いた時に発火されます。
        /// パラメータの受け渡しなどはここで行います。
        /// </summary>
        /// <param name="parameters">パラメータ</param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
        }

        #endregion

        #region Public Command Property

        /// <summary>
        /// OKボタンクリック
        /// </summary>
        public DelegateCommand OnOKClicked => _onOKClicked
                                                      ?? (_onOKClicked
                                                              = new DelegateCommand(() => CloseDialog()));

        #endregion

        #region Private Method

        /// <summary>
        /// OnOKClicked calls this without an argument, so isOK takes its default of true and the
        /// result is OK.
        /// </summary>
        private void CloseDialog(bool isOK = true)
        {
            var result = isOK ? ButtonResult.OK : ButtonResult.None;
            // When nothing has subscribed to RequestClose, the null-conditional call does nothing.
            RequestClose?.Invoke(new DialogResult(result));
        }
        #endregion
    }
}
