/*
 * Settings for one toast: its type, content, an optional first button label and action, a
 * DownCount that starts at 2, and a ShowToHome flag.
 */
using DravoVel.Model.Enums;
using System;

namespace DravoVel.Model.Entity
{
    public class ToastModel
    {
        public int DownCount { get; set; } = 2;

        public ToastType ToastType { get; set; }//0 通知、1 全屏OOBE、2 需要用户确认

        public string Content { get; set; } = null;

        public string FirstButtonContent { get; set; } = null;

        /// <summary>
        /// FirstButtonCommand starts null, so a toast without a button carries no action to invoke.
        /// </summary>
        public Action FirstButtonCommand { get; set; } = null;

        public bool ShowToHome { get; set; } = false;
    }
}
