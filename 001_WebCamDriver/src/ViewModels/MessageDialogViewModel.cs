/*
 * Backs a Prism message dialog with up to two buttons. OnDialogOpened reads the message, button
 * type and message type from the dialog parameters. Setting the button type lays out both buttons,
 * and setting the message type picks the title. A click maps the stored button type to a
 * ButtonResult and raises RequestClose with it.
 */
using System;
using System.Windows;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using WebCamDriver.Models.States;
using WebCamDriver.Properties;

namespace WebCamDriver.ViewModels
{
    public class MessageDialogViewModel : BindableBase, IDialogAware
    {
        #region Fields
        private string _message;
        private MessageButtonType _messageButtonType;

        private Visibility _leftButtonVisibility;
        private string _leftButtonText;

        private Visibility _rightButtonVisibility;
        private string _rightButtonText;

        private MessageType _messageType;
        private DelegateCommand _onLeftButtonClicked;
        private DelegateCommand _onRightButtonClicked;
        private string _title;
        #endregion

        #region Properties
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Gets or sets the text in dialog.
        /// </summary>
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public MessageButtonType MessageButtonType
        {
            get => _messageButtonType;
            set
            {
                // The value is stored before the layout helpers run because the click commands
                // later read _messageButtonType. An unlisted value is still stored, but the
                // buttons keep their previous layout.
                SetProperty(ref _messageButtonType, value);

                switch (value)
                {
                    case MessageButtonType.Ok:
                        Ok();
                        break;
                    case MessageButtonType.OkCancel:
                        OkCancel();
                        break;
                    case MessageButtonType.YesNo:
                        YesNo();
                        break;
                    default:
                        return;
                }
            }
        }


        public Visibility LeftButtonVisibility
        {
            get => _leftButtonVisibility;
            set
            {
                SetProperty(ref _leftButtonVisibility, value);
                // Both default flags are computed from the left button's visibility, so they need
                // explicit notifications here. The right button's setter raises none because the
                // flags never read it.
                RaisePropertyChanged(nameof(IsLeftButtonDefault));
                RaisePropertyChanged(nameof(IsRightButtonDefault));
            }
        }


        public string LeftButtonText
        {
            get => _leftButtonText;
            set => SetProperty(ref _leftButtonText, value);
        }

        /// <summary>
        /// The left button is the default only when it is visible. For YesNo this makes Yes the
        /// default button.
        /// </summary>
        public bool IsLeftButtonDefault => _leftButtonVisibility == Visibility.Visible;

        public Visibility RightButtonVisibility
        {
            get => _rightButtonVisibility;
            set => SetProperty(ref _rightButtonVisibility, value);
        }

        public string RightButtonText
        {
            get => _rightButtonText;
            set => SetProperty(ref _rightButtonText, value);
        }

        /// <summary>
        /// This is the exact negation of IsLeftButtonDefault, so exactly one button is default. For
        /// Ok the left button is Hidden, so the lone right OK button becomes the default.
        /// </summary>
        public bool IsRightButtonDefault => _leftButtonVisibility != Visibility.Visible;


        public MessageType MessageType
        {
            get => _messageType;
            set
            {
                SetProperty(ref _messageType, value);
                // Any value outside the three cases throws, but only after _messageType has
                // already been stored.
                Title = value switch
                {
                    MessageType.Error => Resources.error,
                    MessageType.Warning => Resources.warning,
                    MessageType.Confirm => Resources.confirm,
                    _ => throw new Exception("Unknown message type.")
                };
            }
        }


        public DelegateCommand OnLeftButtonClicked => _onLeftButtonClicked ?? (_onLeftButtonClicked = new DelegateCommand(() =>
        {
            // The left button is visible only for OkCancel and YesNo, so every other type is
            // treated as Yes.
            var button = _messageButtonType == MessageButtonType.OkCancel ? ButtonResult.OK : ButtonResult.Yes;
            CloseDialog(button);
        }));

        public DelegateCommand OnRightButtonClicked => _onRightButtonClicked ?? (_onRightButtonClicked = new DelegateCommand(() =>
        {
            // For Ok the right button is the only OK button, so it returns OK rather than Cancel.
            var button = _messageButtonType switch
            {
                MessageButtonType.OkCancel => ButtonResult.Cancel,
                MessageButtonType.YesNo => ButtonResult.No,
                MessageButtonType.Ok => ButtonResult.OK,
                _ => throw new Exception("Unknown button type")
            };
            CloseDialog(button);
        }));

        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Closing is never vetoed, so every RequestClose raised here closes the dialog.
        /// </summary>
        public bool CanCloseDialog() => true;

        public void OnDialogClosed()
        {
        }

        /// <summary>
        /// The steps run in order. If the message type is unknown, the message and button layout
        /// are already applied when MessageType throws.
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters.GetValue<string>("message");
            MessageButtonType = parameters.GetValue<MessageButtonType>("button-type");
            MessageType = parameters.GetValue<MessageType>("message-type");
        }

        private void Ok()
        {
            // Hidden rather than Collapsed keeps the left button's layout space, so the right
            // button stays in place.
            LeftButtonVisibility = Visibility.Hidden;
            RightButtonVisibility = Visibility.Visible;
            RightButtonText = Resources.ok;
        }

        private void OkCancel()
        {
            LeftButtonVisibility = Visibility.Visible;
            LeftButtonText = Resources.ok;
            RightButtonVisibility = Visibility.Visible;
            RightButtonText = Resources.cancel;
        }

        private void YesNo()
        {
            LeftButtonVisibility = Visibility.Visible;
            LeftButtonText = Resources.yes;
            RightButtonVisibility = Visibility.Visible;
            RightButtonText = Resources.no;
        }

        private void CloseDialog(ButtonResult button)
        {
            // The null-conditional call skips the event when nothing has subscribed, so no result
            // is delivered in that case.
            RequestClose?.Invoke(new DialogResult(button));
        }
        #endregion
    }
}
