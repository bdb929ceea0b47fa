/*
 * Defines two message-box enums: where the box is placed (screen center or one of two windows) and
 * which icon it shows. ScreenCenter and None come first, so each is its enum's default value 0.
 */
using DravoVel.Framework.Notify;
using DravoVel.WinUI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace DravoVel.WinUI.View.Windows
{
    #region Parameters
    /// <summary>
    /// 消息提示样式
    /// </summary>
    public enum DravovelMessageBoxLocal
    {
        ScreenCenter,
        DravovelConversationWindow,
        DravovelExpandWindow,
    }

    /// <summary>
    /// 消息提示的按钮图标
    /// </summary>
    public enum DravovelMessageBoxImage
    {
        None,
        Error,
        Warning,
        Information
    }

    #endregion
}
