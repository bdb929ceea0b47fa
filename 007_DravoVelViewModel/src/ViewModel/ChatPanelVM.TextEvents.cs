namespace DravoVel.ViewModel.ViewModel
{
    using DravoVel.ViewModel.Business;
    using System.Windows.Controls;
    using System.Windows;
    using System;


    public partial class ChatPanelVM : VMBase
    {
        #region Attribute
        /// <summary>
        /// 文本框字数限制的事件
        /// </summary>
        public event EventHandler<bool> TxtLengthFunction;
        /// <summary>
        /// 文本框字数限制的文案提示
        /// </summary>
        public event EventHandler<DravoVel.Model.Entity.ChatTipInfoType> ShowTxtTipFunction;

        /// <summary>
        /// 控制问答加载中
        /// </summary>
        public event Action AskToInputChanged;

        #endregion
    }
}
