/*
 * Shows template categories as toggle buttons and a set of template buttons for each category,
 * with the data coming in through six dependency properties. ToggleButton_Click marks the clicked
 * category as checked in TemplateTypeDataList, matching on its caption, and makes one of five
 * named elements visible. Template button clicks raise one of two events.
 * SendChatAssistantButton_Click always raises SelectDeviceAndAssistantEvent, and so does
 * AssistantButton_Click for three specific localized captions. Other assistant buttons raise
 * SelectAssistantEvent. Handlers receive the clicked button as sender and true as the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravoVel.Framework;
using DravoVel.Localization;
using DravoVel.Model.Entity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DravoVel.WinUI.Controls
{
    /// <summary>
    /// 模板分类
    /// </summary>
    public partial class TemplateClassification : UserControl
    {
        /// <summary>
        /// 模板分类数据
        /// </summary>
        public static readonly DependencyProperty TemplateTypeDataListProperty = DependencyProperty.Register("TemplateTypeDataList", typeof(List<TemplateTypeModel>), typeof(TemplateClassification));
        public List<TemplateTypeModel> TemplateTypeDataList
        {
            get { return (List<TemplateTypeModel>)GetValue(TemplateTypeDataListProperty); }
            set { SetValue(TemplateTypeDataListProperty, value); }
        }
        /// <summary>
        /// 热榜数据
        /// </summary>
        public static readonly DependencyProperty PopularTemplateDataProperty = DependencyProperty.Register("PopularTemplateData", typeof(List<AssistantClassModel>), typeof(TemplateClassification));
        /// <summary>
        /// Like the other four lists below, this is registered without metadata, so it starts as
        /// null and setting it runs no code in this control.
        /// </summary>
        public List<AssistantClassModel> PopularTemplateData
        {
            get { return (List<AssistantClassModel>)GetValue(PopularTemplateDataProperty); }
            set { SetValue(PopularTemplateDataProperty, value); }
        }
        /// <summary>
        /// 工作助手数据
        /// </summary>
        public static readonly DependencyProperty WorkTemplateDataProperty = DependencyProperty.Register("WorkTemplateData", typeof(List<AssistantClassModel>), typeof(TemplateClassification));
        public List<AssistantClassModel> WorkTemplateData
        {
            get { return (List<AssistantClassModel>)GetValue(WorkTemplateDataProperty); }
            set { SetValue(WorkTemplateDataProperty, value); }
        }
        /// <summary>
        /// 设备控制数据
        /// </summary>
        public static readonly DependencyProperty DeviceTemplateDataProperty = DependencyProperty.Register("DeviceTemplateData", typeof(List<AssistantClassModel>), typeof(TemplateClassification));
        public List<AssistantClassModel> DeviceTemplateData
        {
            get { return (List<AssistantClassModel>)GetValue(DeviceTemplateDataProperty); }
            set { SetValue(DeviceTemplateDataProperty, value); }
        }
        /// <summary>
        /// 会议助手数据
        /// </summary>
        public static readonly DependencyProperty MeetingTemplateDataProperty = DependencyProperty.Register("MeetingTemplateData", typeof(List<AssistantClassModel>), typeof(TemplateClassification));
        public List<AssistantClassModel> MeetingTemplateData
        {
            get { return (List<AssistantClassModel>)GetValue(MeetingTemplateDataProperty); }
            set { SetValue(MeetingTemplateDataProperty, value); }
        }
        /// <summary>
        /// 邀约服务数据
        /// </summary>
        public static readonly DependencyProperty ServiceTemplateDataProperty = DependencyProperty.Register("ServiceTemplateData", typeof(List<AssistantClassModel>), typeof(TemplateClassification));
        public List<AssistantClassModel> ServiceTemplateData
        {
            get { return (List<AssistantClassModel>)GetValue(ServiceTemplateDataProperty); }
            set { SetValue(ServiceTemplateDataProperty, value); }
        }
        /// <summary>
        /// InitializeComponent loads the markup and connects the named elements (commonItem,
        /// workItem, deviceItem, meetingItem, serviceItem) that ToggleButton_Click shows and hides,
        /// so it has to run before any click.
        /// </summary>
        public TemplateClassification()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 选择的模板事件
        /// </summary>
        public event EventHandler<bool> SelectAssistantEvent;
        /// <summary>
        /// 选择的模板事件
        /// </summary>
        public event EventHandler<bool> SelectDeviceAndAssistantEvent;
        /// <summary>
        /// 助手模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssistantButton_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            // The button's Content is compared with == against three localized captions; a match
            // sends the click down the device-and-assistant path instead of the plain assistant
            // path.
            if (btn.Content == StringResources.ChatTemplate_Ultimate_Performance || btn.Content == StringResources.ChatTemplate_SoftEyeProtection || btn.Content == StringResources.ChatTemplate_TemporaryDeparture)
            {
                SelectDeviceAndAssistantEvent?.Invoke(sender, true);
            }
            else
            {
                // Every other caption, including any that is not in the string resources, raises
                // SelectAssistantEvent.
                SelectAssistantEvent?.Invoke(sender, true);
            }
        }
        /// <summary>
        /// 设备、会议、邀约模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendChatAssistantButton_Click(object sender, RoutedEventArgs e)
        {
            // There is no caption check here: every button wired to this handler reaches
            // SelectDeviceAndAssistantEvent, the same event the three special captions in
            // AssistantButton_Click reach.
            SelectDeviceAndAssistantEvent?.Invoke(sender, true);
        }

        /// <summary>
        /// 选项卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // The Start and End entries bracket the handler; End is written even when the sender
            // is not a ToggleButton and nothing changes.
            Logs.Log("TemplateClassification ToggleButton_Click Start");
            var toggle = sender as ToggleButton;
            if (toggle != null)
            {
                // Clears every category's IsChecked first. ToList forces the lazy Select to run;
                // without it the lambda would never execute. TemplateTypeDataList must be set
                // before any toggle is clicked.
                TemplateTypeDataList.Select(item => { item.IsChecked = false; return item; }).ToList();
                // Then checks each item whose TemplateTypeName equals the toggle's text, so only
                // matching items end up checked; two items with the same name would both be
                // checked. The cast requires Content to be a string.
                TemplateTypeDataList.Select(obj => { if (obj.TemplateTypeName == (string)toggle.Content) { obj.IsChecked = true; } return obj; }).ToList();
                // Each branch shows exactly one of the five elements and collapses the other four;
                // for example, a toggle labelled ChatTemplate_Service leaves only serviceItem
                // visible.
                switch (toggle.Content)
                {
                    case var content when content == StringResources.ChatTemplate_CommonUse:
                        commonItem.Visibility = Visibility.Visible;
                        workItem.Visibility = Visibility.Collapsed;
                        deviceItem.Visibility = Visibility.Collapsed;
                        meetingItem.Visibility = Visibility.Collapsed;
                        serviceItem.Visibility = Visibility.Collapsed;
                        break;
                    case var content when content == StringResources.ChatTemplate_WorkAssitant:
                        commonItem.Visibility = Visibility.Collapsed;
                        workItem.Visibility = Visibility.Visible;
                        deviceItem.Visibility = Visibility.Collapsed;
                        meetingItem.Visibility = Visibility.Collapsed;
                        serviceItem.Visibility = Visibility.Collapsed;
                        break;
                    case var content when content == StringResources.ChatTemplate_DeviceControl:
                        commonItem.Visibility = Visibility.Collapsed;
                        workItem.Visibility = Visibility.Collapsed;
                        deviceItem.Visibility = Visibility.Visible;
                        meetingItem.Visibility = Visibility.Collapsed;
                        serviceItem.Visibility = Visibility.Collapsed;
                        break;
                    case var content when content == StringResources.ChatTemplate_Service:
                        commonItem.Visibility = Visibility.Collapsed;
                        workItem.Visibility = Visibility.Collapsed;
                        deviceItem.Visibility = Visibility.Collapsed;
                        meetingItem.Visibility = Visibility.Collapsed;
                        serviceItem.Visibility = Visibility.Visible;
                        break;
                    // No meeting caption is tested: any text that matches none of the four cases
                    // above, including the meeting category's own, shows meetingItem.
                    default:
                        commonItem.Visibility = Visibility.Collapsed;
                        workItem.Visibility = Visibility.Collapsed;
                        deviceItem.Visibility = Visibility.Collapsed;
                        meetingItem.Visibility = Visibility.Visible;
                        serviceItem.Visibility = Visibility.Collapsed;
                        break;
                }
            }
            Logs.Log("TemplateClassification ToggleButton_Click End");
        }
    }
}
