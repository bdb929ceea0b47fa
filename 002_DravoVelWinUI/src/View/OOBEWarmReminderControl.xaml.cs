/*
 * Drives the first-run reminder: the user opens the license, generative-service and youth reminder
 * links before agreeing, and then a sequence of guide panels is shown. Each link opens its
 * document in the side panel via Notify_SideChanged, bolds its text and sets a read flag that is
 * pushed into OOBEWarmReminderVM. After GotIt, configuration flags are written and the model panel
 * appears; the toggle and new-chat buttons then step to the create and knowledge panels. The
 * Notify_ShowOOBENextPage and Notify_CloseWarmSteps events can show the model panel or hide every
 * guide panel from elsewhere, and Close logs out and exits.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using DravoVel.Assist.EvritraId;
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.ViewModel;
using DravoVel.ViewModel.ViewModel;
using System;
using System.Windows.Navigation;
using DravoVel.Model.Enums;
using DravoVel.Model.Entity;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// OOBEWarmReminderControl.xaml 的交互逻辑
    /// </summary>
    public partial class OOBEWarmReminderControl : UserControl
    {
        /// <summary>
        /// Default metadata gives false, so each read flag starts unset until its link handler sets
        /// it.
        /// </summary>
        public static readonly DependencyProperty IsLicenseReadProperty = DependencyProperty.Register(nameof(IsLicenseRead), typeof(bool), typeof(OOBEWarmReminderControl), new PropertyMetadata());
        public bool IsLicenseRead
        {
            get => (bool)GetValue(IsLicenseReadProperty);
            set => SetValue(IsLicenseReadProperty, value);
        }
        public static readonly DependencyProperty IsServiceAgreementReadProperty = DependencyProperty.Register(nameof(IsServiceAgreementRead), typeof(bool), typeof(OOBEWarmReminderControl), new PropertyMetadata());
        public bool IsServiceAgreementRead
        {
            get => (bool)GetValue(IsServiceAgreementReadProperty);
            set => SetValue(IsServiceAgreementReadProperty, value);
        }
        public static readonly DependencyProperty IsReminderYoungReadProperty = DependencyProperty.Register(nameof(IsReminderYoungRead), typeof(bool), typeof(OOBEWarmReminderControl), new PropertyMetadata());
        public bool IsReminderYoungRead
        {
            get => (bool)GetValue(IsReminderYoungReadProperty);
            set => SetValue(IsReminderYoungReadProperty, value);
        }
        OOBEWarmReminderVM _viewModel = new OOBEWarmReminderVM();
        public OOBEWarmReminderControl()
        {
            InitializeComponent();
            // The bindings below have no Source, so they resolve against this view model through
            // DataContext; OneWayToSource writes the control's value into the view model and never
            // reads it back.
            DataContext = _viewModel;
            // The read flags the links set are carried to the view model, whose IsAgreeBtnEnabled
            // enables Agree once all three are true.
            SetBinding(IsLicenseReadProperty, new Binding(nameof(OOBEWarmReminderVM.LicenseIsRead)) { Mode = BindingMode.OneWayToSource });
            SetBinding(IsServiceAgreementReadProperty, new Binding(nameof(OOBEWarmReminderVM.GenerativeIsRead)) { Mode = BindingMode.OneWayToSource });
            SetBinding(IsReminderYoungReadProperty, new Binding(nameof(OOBEWarmReminderVM.ReminderYoungIsRead)) { Mode = BindingMode.OneWayToSource });
            // These subscriptions let other parts of the app show the model panel or hide every
            // guide panel.
            EventAggregator.Instance.Subscribe("Notify_ShowOOBENextPage", Notify_ShowOOBENextPage);
            EventAggregator.Instance.Subscribe("Notify_CloseWarmSteps", Notify_CloseWarmSteps);
        }

        private void Hyperlink_LicenseRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Switches the link text to the bundled Heavy font and bold to mark it as opened; the
            // other two links follow the same pattern.
            reminder.FontFamily = new FontFamily("/DravoVel.WinUI;Component/Font/#思源黑体 CN Heavy");
            reminder.FontWeight = FontWeights.Bold;
            // The list carries the side-panel mode and the key of the document to show.
            EventAggregator.Instance.Publish<List<object>>("Notify_SideChanged", new List<object>() { SideExtendMode.OOBEDetail, "License" });
            // Setting the flag pushes true into LicenseIsRead through the one-way-to-source
            // binding.
            IsLicenseRead = true;
        }

        private void Hyperlink_GenerativeRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            generative.FontFamily = new FontFamily("/DravoVel.WinUI;Component/Font/#思源黑体 CN Heavy");
            generative.FontWeight = FontWeights.Bold;
            EventAggregator.Instance.Publish<List<object>>("Notify_SideChanged", new List<object>() { SideExtendMode.OOBEDetail, "Generative" });
            IsServiceAgreementRead = true;
        }

        private void Hyperlink_YoungRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            young.FontFamily = new FontFamily("/DravoVel.WinUI;Component/Font/#思源黑体 CN Heavy");
            young.FontWeight = FontWeights.Bold;
            EventAggregator.Instance.Publish<List<object>>("Notify_SideChanged", new List<object>() { SideExtendMode.OOBEDetail, "Young" });
            IsReminderYoungRead = true;
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            Logs.Log($"OOBEWarmReminderWindow ToggleButton_Click Start");
            modelBorder.Visibility = Visibility.Collapsed;
            creatBorder.Visibility = Visibility.Visible;
            knowledgeBorder.Visibility = Visibility.Collapsed;
            // The bottom margin follows the input area height; an InputHight of 100 gives a bottom
            // margin of 76.
            creatBorder.Margin = new Thickness(20, 0, 20, VMLocator.Instance.MainVM.InputHight - 24);
            Logs.Log($"OOBEWarmReminderWindow ToggleButton_Click End");
        }

        private void CreateNewChatBtn_Click(object sender, RoutedEventArgs e)
        {
            Logs.Log($"OOBEWarmReminderWindow CreateNewChatBtn_Click Start");
            modelBorder.Visibility = Visibility.Collapsed;
            creatBorder.Visibility = Visibility.Collapsed;
            knowledgeBorder.Visibility = Visibility.Visible;
            // Resets creatBorder's margin even though it is now hidden.
            creatBorder.Margin = new Thickness(0, 10, 30, 0);
            Logs.Log($"OOBEWarmReminderWindow CreateNewChatBtn_Click End");
        }

        private void GotItButton_Click(object sender, RoutedEventArgs e)
        {
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
            // Three configuration flags are written, then SetNextPage runs on the view model
            // before the panels change.
            AppConfiguration.Instance.OobeArgeeFlag = false;
            AppConfiguration.Instance.OobeYouthFlag = true;
            AppConfiguration.Instance.OobeNextFlag = false;
            _viewModel.SetNextPage();
            // Calls the notification handler directly so the local click and the
            // Notify_ShowOOBENextPage event produce the same panel state.
            Notify_ShowOOBENextPage();
        }

        private void Notify_ShowOOBENextPage()
        {
            YouthGrid.Visibility = Visibility.Collapsed;
            modelBorder.Visibility = Visibility.Visible;
            knowledgeBorder.Visibility = Visibility.Collapsed;
            // Bottom margin is InputHight + 26, for example 126 for an input height of 100.
            modelBorder.Margin = new Thickness(0, 0, 20, VMLocator.Instance.MainVM.InputHight + 26);
        }

        private void Notify_CloseWarmSteps()
        {
            // Hides all three guide panels but leaves YouthGrid as it is.
            modelBorder.Visibility = Visibility.Collapsed;
            creatBorder.Visibility = Visibility.Collapsed;
            knowledgeBorder.Visibility = Visibility.Collapsed;
        }

        private async void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The view model's timer is stopped first, and logout is awaited so it finishes before
            // the application shuts down.
            _viewModel.StopTimer();
            await AccountManager.LogoutAsync();
            Application.Current.Shutdown();
        }
    }
}
