/*
 * Settings for a message box: title, content and button texts, optional confirm and cancel
 * callbacks, and a flag that is true when a chat bubble raised the box.
 */
using System;

namespace DravoVel.Model.Entity.PromptBox
{
    public class MesBoxModel
    {
        /// <summary>
        /// Both callbacks are nullable, so check each one for null before invoking it.
        /// </summary>
        public Action? ConfirmButtonCollback { get; set; }

        public Action? CancelButtonCollback { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public string TitleText { get; set; }

        public string ContentText { get; set; }

        //由聊天气泡生成==true
        public bool IsChat { get; set; } 
    }
}
