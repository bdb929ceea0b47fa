/*
 * Keeps a horizontal trail of folder buttons in the Content panel, each storing its path in Tag.
 * When the trail is wider than the space allowed, the leading buttons are collapsed.
 * AddBtnFolderControl appends a button and adds its width to TotalWidth. Clicking a button, or
 * calling AutoBackMain, removes every button after it, and a click also raises
 * ExchangeFolderEvent. After each change SetLayout restyles the buttons so only the last one uses
 * NewKnowBaseBtnStyle, then hides leading buttons and shows tbSpit when Content is wider than
 * LimitWidth. LimitWidth is only set on Loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravoVel.WinUI.Controls
{
    /// <summary>
    /// KnowBaseDirectoryControl.xaml 的交互逻辑
    /// </summary>
    public partial class KnowBaseDirectoryControl : UserControl
    {
        /// <summary>
        /// Starting value for the width sum in SetLayout. Nothing in this class assigns it, so it
        /// stays at its default of 0.
        /// </summary>
        private double _iconWidth;
        public event Action<string, string> ExchangeFolderEvent;

        /// <summary>
        /// 0 until Loaded sets it to the control's width minus 50.
        /// </summary>
        public double LimitWidth { get; set; } = 0;
        /// <summary>
        /// Starts at 38, grows by each added button's ActualWidth and shrinks when buttons are
        /// removed. SetLayout compares it with LimitWidth.
        /// </summary>
        public double TotalWidth { get; set; } = 38;
        public KnowBaseDirectoryControl()
        {
            InitializeComponent();

            // Hooked to MouseUp with handledEventsToo set to true, so the handler runs even when a
            // child element has already marked the event handled.
            tbSpit.AddHandler(System.Windows.UIElement.MouseUpEvent, new System.Windows.Input.MouseButtonEventHandler(tbSpit_MouseLeftButtonDown), true);
            // Removing the handler before adding it keeps exactly one Loaded subscription.
            Loaded -= KnowBaseDirectoryControl_Loaded;
            Loaded += KnowBaseDirectoryControl_Loaded;
        }

        private void KnowBaseDirectoryControl_Loaded(object sender, RoutedEventArgs e)
        {
            LimitWidth = ActualWidth - 50;
        }

        private void tbSpit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // For children [A, B, C, D] with A and B collapsed, the first visible index is 2,
                // so B is returned. When nothing is hidden, a new detached Button comes back; its
                // Tag is null, so the removal below is skipped.
                var lastIswHiddenBtn = GetLastIsHiddenButton();
                ExchangeFolderEvent?.Invoke(lastIswHiddenBtn.Name, lastIswHiddenBtn.Tag as string);

                if (!string.IsNullOrEmpty(lastIswHiddenBtn.Tag as string))
                {
                    RemoveEndBtnFolderControl(lastIswHiddenBtn.Tag as string);
                }

                // Forces a layout pass so the ActualWidth values that SetLayout reads are current.
                Content.InvalidateMeasure();
                Content.InvalidateArrange();
                Content.UpdateLayout();

                SetLayout();

                // Runs after SetLayout, so every collapsed button is made visible again.
                for (int i = 0; i < Content.Children.Count; i++)
                {
                    if (Content.Children[i] is Button && !(Content.Children[i] as Button).IsVisible)
                    {
                        (Content.Children[i] as Button).Visibility = Visibility.Visible;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 获取第一个呈现的控件的tag
        /// </summary>
        /// <returns></returns>
        public string GetFirstIsVisible()
        {
            // Returns "" when no button is visible. It returns null when the first visible
            // button's Tag is not a string.
            string first = "";
            for (int i = 0; i < Content.Children.Count; i++)
            {
                if (Content.Children[i] is Button && (Content.Children[i] as Button).IsVisible)
                {
                    first = (Content.Children[i] as Button).Tag as string;
                    return first;
                }
            }
            return first;
        }

        /// <summary>
        /// 获取隐藏的位置
        /// </summary>
        /// <returns></returns>
        public int GetLastIsHiddenIndex()
        {
            // Returns the index of the first visible button, and 0 when the first child is visible
            // or none are.
            int lastIsHiddenBtn = 0;
            for (int i = 0; i < Content.Children.Count; i++)
            {
                if (Content.Children[i] is Button && (Content.Children[i] as Button).IsVisible)
                {
                    lastIsHiddenBtn = i;
                    return lastIsHiddenBtn;
                }
            }
            return lastIsHiddenBtn;
        }

        /// <summary>
        /// 获取第一个隐藏的控件
        /// </summary>
        /// <returns></returns>
        public Button GetLastIsHiddenButton()
        {
            var index = GetLastIsHiddenIndex();
            // An index of 0 means there is no hidden button in front of the first visible one.
            if (index > 0)
            {
                return Content.Children[index - 1] as Button;
            }
            return new Button();
        }

        /// <summary>
        /// 目录点击按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Folder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The event is raised before the buttons after the clicked one are removed.
                ExchangeFolderEvent?.Invoke((sender as Button).Name, (sender as Button).Tag as string);
                RemoveEndBtnFolderControl((sender as Button).Tag as string);
                SetLayout();
            }
            catch { }
        }

        public void AutoBackMain(string tag)
        {
            RemoveEndBtnFolderControl(tag);
            SetLayout();
        }

        /// <summary>
        /// 动态添加知识库文件夹控件
        /// </summary>
        public void AddBtnFolderControl(string name, string path)
        {
            try
            {
                Button btn = new Button();
                btn.Content = name;
                btn.Tag = path;
                btn.HorizontalAlignment = HorizontalAlignment.Left;
                btn.VerticalAlignment = VerticalAlignment.Top;
                btn.Margin = new System.Windows.Thickness(7, 4, 0, 0);
                btn.Click -= Folder_Click;
                btn.Click += Folder_Click;
                // Existing buttons are switched to the plain style so that only the newly added
                // button keeps the highlighted one.
                foreach (var child in Content.Children)
                {
                    if (child is Button)
                    {
                        (child as Button).Style = this.FindResource("KnowBaseBtnStyle") as System.Windows.Style;
                    }
                }
                btn.Style = this.FindResource("NewKnowBaseBtnStyle") as System.Windows.Style;

                Content.Children.Add(btn);
                // The layout pass gives the new button a real ActualWidth before it is added to
                // TotalWidth.
                Content.InvalidateMeasure();
                Content.InvalidateArrange();
                Content.UpdateLayout();

                TotalWidth += btn.ActualWidth;
                SetLayout();
            }
            catch { }
        }

        public bool CheckIsExistPath(string path)
        {
            bool isExist = false;
            for (int i = 0; i < Content.Children.Count; i++)
            {
                // The match is an exact, case-sensitive string comparison on Tag, and the loop
                // checks every child.
                if (Content.Children[i] is Button && ((Content.Children[i] as Button).Tag as string == path))
                {
                    isExist = true;
                }
            }
            return isExist;
        }

        /// <summary>
        /// 设置布局样式
        /// </summary>
        private void SetLayout()
        {
            // Restyles the trail: the last child gets NewKnowBaseBtnStyle and every other button
            // gets KnowBaseBtnStyle.
            for (int i = 0; i < Content.Children.Count; i++)
            {
                if (i == Content.Children.Count - 1)
                {
                    if (Content.Children[i] is Button)
                    {
                        (Content.Children[i] as Button).Style = this.FindResource("NewKnowBaseBtnStyle") as System.Windows.Style;
                    }
                }
                else if (Content.Children[i] is Button)
                {
                    (Content.Children[i] as Button).Style = this.FindResource("KnowBaseBtnStyle") as System.Windows.Style;
                }
            }

            string tag = "";

            // tbSpit is collapsed only when both the measured panel and TotalWidth fit. If only
            // the panel fits, tbSpit keeps its current visibility.
            if (Content.ActualWidth <= LimitWidth)
            {
                if (TotalWidth <= LimitWidth)
                {
                    tbSpit.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Example: LimitWidth 300 and panel width 420 give an excess of 120. Buttons 80,
                // 60 and 100 wide give running sums of 87, 154 and 261, so each of the last two
                // passes the threshold. The tag is overwritten each time, so it ends as the last
                // button's tag, and every button before the last one is hidden.
                var length = Content.ActualWidth - LimitWidth;
                var iconWid = _iconWidth;//箭头的宽度
                for (int i = 0; i < Content.Children.Count; i++)
                {
                    if (Content.Children[i] is Button)
                    {
                        iconWid = iconWid + (Content.Children[i] as Button).ActualWidth + 7;
                    }
                    if (iconWid >= length)
                    {
                        tag = (Content.Children[i] as Button).Tag as string;
                    }
                }

                if (!string.IsNullOrWhiteSpace(tag))
                {
                    HiddenStartBtnFolderControl(tag);
                    tbSpit.Visibility = Visibility.Visible;
                }

                Content.InvalidateMeasure();
                Content.InvalidateArrange();
                Content.UpdateLayout();

                // After the collapsed buttons measure 0 wide, the last button's MaxWidth is capped
                // to LimitWidth minus the widths of the buttons still shown.
                var addLenth = (double)0;
                if (Content.ActualWidth > LimitWidth)
                {
                    for (int i = 0; i < Content.Children.Count; i++)
                    {
                        if (i == Content.Children.Count - 1)
                        {
                            if (Content.Children[i] is Button)
                            {
                                (Content.Children[i] as Button).MaxWidth = LimitWidth - addLenth;
                            }
                        }
                        else if (Content.Children[i] is Button)
                        {
                            addLenth = addLenth + (Content.Children[i] as Button).ActualWidth;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 移除当前点击按钮之后的所有按钮控件
        /// </summary>
        /// <param name="tag"></param>
        private void RemoveEndBtnFolderControl(string tag)
        {
            int index = 0;
            for (int i = 0; i < Content.Children.Count; i++)
            {
                // Tags are compared by string value. When nothing matches,
                // index stays 0 and every button after the first is removed.
                if (Content.Children[i] is Button && (Content.Children[i] as Button).Tag as string == tag)
                {
                    // The last matching button wins, so with duplicate tags the trail is cut after
                    // the final match.
                    index = i;
                }
            }
            // Clicking the last button removes nothing.
            if (index == Content.Children.Count - 1)
            {
                return;
            }
            for (int i = index + 1; i < Content.Children.Count; i++)
            {
                // Widths are subtracted before the buttons are removed, because they are no longer
                // readable afterwards.
                TotalWidth -= (Content.Children[i] as FrameworkElement).ActualWidth;
            }
            Content.Children.RemoveRange(index + 1, Content.Children.Count - (index + 1));
        }

        /// <summary>
        /// 隐藏指定tag之前按钮
        /// </summary>
        /// <param name="tag"></param>
        private void HiddenStartBtnFolderControl(string tag)
        {
            // Uses the same last-match search. When no tag matches, the index stays 0 and nothing
            // is hidden.
            int index = 0;
            for (int i = 0; i < Content.Children.Count; i++)
            {
                if (Content.Children[i] is Button && (Content.Children[i] as Button).Tag as string == tag)
                {
                    index = i;
                }
            }
            for (int i = 0; i < Content.Children.Count; i++)
            {
                if (i < index && Content.Children[i] is Button)
                {
                    (Content.Children[i] as Button).Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
