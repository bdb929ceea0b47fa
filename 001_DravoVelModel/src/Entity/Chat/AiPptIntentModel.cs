/*
 * Chat entry whose exit button is enabled only when it is the last entry and the side last passed
 * in is Applet or null. The value is recomputed on each Notify_SideChanged message and each IsLast
 * change.
 */
using DravoVel.Framework.Notify;
using System.ComponentModel;

namespace DravoVel.Model.Entity.Chat
{
    public class AiPptIntentModel : ChatBaseModel
    {

        private bool _enableExitButton = true;

        public AiPptIntentModel(  )
        {
            // 订阅 Notify_SideChanged 消息，传参为标记，是Chat所见是Applet
            EventAggregator.Instance.Subscribe<object>("Notify_SideChanged",
                (o) => {
                    SetExitButtonState( o?.ToString() );
                 });

            // 订阅 IsLast 标记，如果是最后一个对话，则设置退出按钮状态为 true
            this.PropertyChanged += new PropertyChangedEventHandler( ( sender, e ) => {
                if (e.PropertyName == "IsLast")
                {
                    // Called with no side, so an IsLast change takes the null-side path and sets
                    // the button straight from IsLast.
                    SetExitButtonState();
                }
            } );
        }

        public bool EnableExitButton
        {
            get { return _enableExitButton; }
            set { SetProperty( ref _enableExitButton, value ); }
        }

        private void SetExitButtonState(string? side = null)
        {

            // Worked case: side "Chat" disables the button whatever IsLast is; side null or
            // "Applet" with IsLast true enables it.
            if (!(side == "Applet" || side == null))
            {
                EnableExitButton = false;
                return;
            }

            // 设置退出按钮是否可点
            EnableExitButton = IsLast;
        }

    }
}
