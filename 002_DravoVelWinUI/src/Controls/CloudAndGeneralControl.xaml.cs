/*
 * Code-behind for a user control with three bindable settings: UseCloud defaults to true,
 * UseDeviceSuggestion to false, and DeviceText to an empty string. The properties are plain
 * wrappers over their dependency properties.
 */
using System.Windows;

namespace DravoVel.WinUI.Controls
{
    public partial class CloudAndGeneralControl
    {
        /// <summary>
        /// These are registered without change callbacks, so setting them runs no code in this
        /// class.
        /// </summary>
        public static readonly DependencyProperty UseCloudProperty =
                DependencyProperty.Register("UseCloud", typeof(bool), typeof(CloudAndGeneralControl), new PropertyMetadata(true));

        public static readonly DependencyProperty UseDeviceSuggestionProperty =
                DependencyProperty.Register("UseDeviceSuggestion", typeof(bool), typeof(CloudAndGeneralControl), new PropertyMetadata(false));

        public static readonly DependencyProperty DeviceTextProperty =
                DependencyProperty.Register("DeviceText", typeof(string), typeof(CloudAndGeneralControl), new PropertyMetadata(string.Empty));

        public bool UseCloud
        {
            get { return (bool)GetValue(UseCloudProperty); }
            set { SetValue(UseCloudProperty, value); }
        }
        public bool UseDeviceSuggestion
        {
            get { return (bool)GetValue(UseDeviceSuggestionProperty); }
            set { SetValue(UseDeviceSuggestionProperty, value); }
        }
        public string DeviceText
        {
            get { return (string)GetValue(DeviceTextProperty); }
            set { SetValue(DeviceTextProperty, value); }
        }
        public CloudAndGeneralControl()
        {
            InitializeComponent();
        }
    }
}
