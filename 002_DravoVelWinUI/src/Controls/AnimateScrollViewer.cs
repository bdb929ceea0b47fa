/*
 * Provides an attached AlwaysScrollToEnd flag for any ScrollViewer. Setting it true jumps the
 * viewer to the end and hooks a shared static ScrollChanged handler, and setting it false unhooks
 * it. While hooked, each growth in content height pushes the viewer back to the bottom. Every
 * scroll change also reports to VMLocator.Instance.OnShowButtomFunction whether the viewer is away
 * from the bottom.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DravoVel.ViewModel;

namespace DravoVel.WinUI.Controls
{
    public class AnimateScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty AlwaysScrollToEndProperty =
            DependencyProperty.RegisterAttached("AlwaysScrollToEnd", typeof(bool), typeof(AnimateScrollViewer),
                new PropertyMetadata(false, AlwaysScrollToEndChanged));

        private static bool _autoScroll = false;
        /// <summary>
        /// Runs only when the flag's value actually changes, so setting true again does not
        /// subscribe the same viewer twice; one static handler serves every viewer.
        /// </summary>
        private static void AlwaysScrollToEndChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ScrollViewer scrollViewer)
            {
                if (e.NewValue is bool bNewValue && bNewValue)
                {
                    scrollViewer.ScrollToEnd();
                    scrollViewer.ScrollChanged += ScrollChanged;
                }
                else
                {
                    scrollViewer.ScrollChanged -= ScrollChanged;
                }
            }
        }
        public static bool GetAlwaysScrollToEnd(ScrollViewer scroll)
        {
            if (scroll == null)
            {
                throw new ArgumentNullException("scroll");
            }
            return (bool)scroll.GetValue(AlwaysScrollToEndProperty);
        }
        public static void SetAlwaysScrollToEnd(ScrollViewer scroll, bool alwaysScrollToEnd)
        {
            if (scroll == null)
            {
                throw new ArgumentNullException("scroll");
            }
            scroll.SetValue(AlwaysScrollToEndProperty, alwaysScrollToEnd);
        }

        /// <summary>
        /// Passing ExtentHeight as the offset overshoots the scrollable range, and ScrollViewer
        /// clamps it to its last position, which is the bottom.
        /// </summary>
        private static void ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;

            if (scrollViewer == null)
                return;

            // 仅在内容增加时自动滚动到底部
            if (e.ExtentHeightChange > 0)
            {
                // 确保滚动到内容底部
                scrollViewer.ScrollToVerticalOffset(scrollViewer.ExtentHeight);
            }

            // Runs on every scroll change, including the one the forced scroll above causes, so
            // the reported flag follows both user and automatic scrolling.
            if (IsScrollViewerAtBottom(scrollViewer))
            {
                VMLocator.Instance.OnShowButtomFunction(false);
            }
            else {
                VMLocator.Instance.OnShowButtomFunction(true);
            }
        }

        /// <summary>
        /// Allows one pixel of slack: with an extent of 1000 and a viewport of 400, any offset of
        /// 599 or more counts as the bottom.
        /// </summary>
        private static bool IsScrollViewerAtBottom(ScrollViewer scrollViewer)
        {
            double verticalOffset = scrollViewer.VerticalOffset; // 当前滚动位置
            double extentHeight = scrollViewer.ExtentHeight;     // 滚动内容的总高度
            double viewportHeight = scrollViewer.ViewportHeight; // 可视区域的高度
            // 检查是否已经滚动到底部
            return verticalOffset >= extentHeight - viewportHeight - 1;
        }
    }
}
