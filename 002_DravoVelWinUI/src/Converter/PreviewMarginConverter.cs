/*
 * Computes a column width from two bound flags, read as hovered and tool-expanded. Both true gives
 * 36 pixels, only hovered gives 200, and not hovered gives 20. Any other input shape also yields
 * 20, so the column never collapses to zero.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace DravoVel.WinUI.Converter
{
    public class PreviewMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // 确保有两个值：isHovered 和 IsToolExpand
            if (values.Length == 2)
            {
                bool isHovered, IsToolExpand;
                var val = values[0];
                // If either value is not a bool, such as DependencyProperty.UnsetValue while
                // bindings are still resolving, the code skips to the 20-pixel default below.
                if(val is bool)
                {
                    isHovered = (bool)val;
                    val = values[1];
                    if(val is bool)
                    {
                        IsToolExpand = (bool)val;
                        if (isHovered&& IsToolExpand)
                        {
                            // 鼠标悬停且IsToolExpand为true时返回一个较小的固定宽度
                            return new GridLength(36, GridUnitType.Pixel);
                        }
                        else if (isHovered && !IsToolExpand)
                        {
                            // 鼠标悬停时返回一个固定宽度
                            return new GridLength(200, GridUnitType.Pixel);
                        }
                        else
                        {
                            // 鼠标离开时返回一个小宽度
                            return new GridLength(20, GridUnitType.Pixel);
                        }
                    }
                }
            }

            // 如果没有绑定到任何值，返回默认值
            return new GridLength(20, GridUnitType.Pixel);
        }

        /// <summary>
        /// Unlike the other converters here, this returns null rather than throwing
        /// NotImplementedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // 单向数据绑定，无需回传
            return null;
        }
    }
}
