using DravoVel.Framework.Notify;
using DravoVel.WinUI.Extensions;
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
        /// <summary>
        /// Where the message box is placed: screen centre or over one of the two app windows.
        /// </summary>
        ScreenCenter,
        DravovelConversationWindow,
        DravovelExpandWindow,
    }

    /// <summary>
    /// 消息提示的结果
    /// </summary>
    public enum DravovelMessageBoxResult
    {
        /// <summary>
        /// None is the result when no button was chosen.
        /// </summary>
        None,
        OK,
        Cancel,
        Yes,
        No
    }


    /// <summary>
    /// 消息提示的按钮
    /// </summary>
    public enum DravovelMessageBoxButton
    {
        /// <summary>
        /// 只有一个按钮
        /// </summary>
        OK,
        /// <summary>
        /// 有两个按钮
        /// </summary>
        OKCancel,
        /// <summary>
        /// Two buttons, giving Yes or No.
        /// </summary>
        YesNo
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
