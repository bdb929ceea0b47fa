/*
 * Keeps app-wide UI state in static properties and reports each real change through one static
 * PropertyChanged event. Listeners subscribe to that event because there is no instance to
 * observe. The class also exposes a single shared ChatManager. TurnsProperty is the exception: it
 * raises no notification.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;

namespace DravoVel.ViewModel.Global
{
    public class StateManager
    {
        /// <summary>
        /// Created once when the type initializes and readonly, so ChatManager always returns this
        /// same instance.
        /// </summary>
        private static readonly ChatManager _ChatManager = new ChatManager();
        public static event EventHandler<PropertyChangedEventArgs> PropertyChanged;
        public static ChatManager ChatManager => _ChatManager;
        /// <summary>
        /// Sender is null because the state is static; handlers must tell properties apart by
        /// PropertyName alone.
        /// </summary>
        protected static void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            StateManager.PropertyChanged?.Invoke(null, e);
        }
        /// <summary>
        /// CallerMemberName fills propertyName with the calling setter's name, such as
        /// IsChatConnect. The Equals check skips both the assignment and the event when the value
        /// is unchanged, so setting IsPublicBeta to false while it is false raises nothing.
        /// </summary>
        private static void SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (!Equals(storage, value))
            {
                storage = value;
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }

        #region GlobalStatus

        private static bool _isDualFusionMode = false;
        public static bool IsDualFusionMode
        {
            get { return _isDualFusionMode; }
            set { SetProperty(ref _isDualFusionMode, value); }
        }

        private static bool _isTempAvatarActive = false;
        public static bool IsTempAvatarActive
        {
            get { return _isTempAvatarActive; }
            set { SetProperty(ref _isTempAvatarActive, value); }
        }

        /// <summary>
        /// The side panel starts hidden; assigning Hide again compares equal and fires no event.
        /// </summary>
        private static SideExtendMode _currentSideExtend = SideExtendMode.Hide;
        public static SideExtendMode CurrentSideExtend
        {
            get { return _currentSideExtend; }
            set { SetProperty(ref _currentSideExtend, value); }
        }

        private static bool _videoMainSwitch = false;
        public static bool VideoMainSwitch
        {
            get { return _videoMainSwitch; }
            set { SetProperty(ref _videoMainSwitch, value); }
        }

        private static bool _isChatConnect = false;
        public static bool IsChatConnect
        {
            get { return _isChatConnect; }
            set { SetProperty(ref _isChatConnect, value); }
        }

        private static bool _isHavingDocumentAnalysing = false;
        public static bool IsHavingDocumentAnalysing
        {
            get { return _isHavingDocumentAnalysing; }
            set { SetProperty(ref _isHavingDocumentAnalysing, value); }
        }

        private static bool _isPublicBeta = false;
        public static bool IsPublicBeta
        {
            get { return _isPublicBeta; }
            set { SetProperty(ref _isPublicBeta, value); }
        }

        private static bool _isUpdateChecking = false;
        public static bool IsUpdateChecking
        {
            get { return _isUpdateChecking; }
            set { SetProperty(ref _isUpdateChecking, value); }
        }

        private static bool _isUpdateDownloadOrInstall = false;
        public static bool IsUpdateDownloadOrInstall
        {
            get { return _isUpdateDownloadOrInstall; }
            set { SetProperty(ref _isUpdateDownloadOrInstall, value); }
        }

        private static bool _isNeedSetExtremeMode = false;
        public static bool IsNeedSetExtremeMode
        {
            get { return _isNeedSetExtremeMode; }
            set { SetProperty(ref _isNeedSetExtremeMode, value); }
        }

        private static bool _isDgpuModeChanged = false;
        public static bool IsDGPUModeChanged
        {
            get { return _isDgpuModeChanged; }
            set { SetProperty(ref _isDgpuModeChanged, value); }
        }

        #endregion

        #region MainPageStatus
        /// <summary>
        /// Auto-property: writes bypass SetProperty and raise no PropertyChanged, so bound views
        /// will not refresh by themselves.
        /// </summary>
        public static int TurnsProperty { get; set; }

        #endregion

    }
}
