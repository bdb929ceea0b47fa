/*
 * Code-behind for a feedback form. Radio buttons pick a reason, which is mapped to a
 * LikeFeedbackType name by matching their text against localized strings. The submit button sends
 * the typed text and that type through FeedBackAPI. It then publishes Notify_FeedbackPopup so that
 * subscribers such as ChatOperateControl close the popup, and it clears the text box and every
 * radio button. The two fields carry the selection from the radio handler to the submit handler.
 */
using DravoVel.Assist.FeedBack;
using DravoVel.Framework;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model.Entity.FeedBack;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DravoVel.WinUI.Controls
{
    public partial class FeedbackControl : UserControl
    {
        private string _description = string.Empty;
        private string _likeFeedbackType = string.Empty;
        public FeedbackControl()
        {
            InitializeComponent();
        }

        private async void SubmitTo_Click(object sender, RoutedEventArgs e)
        {
            Logs.Log($"{nameof(FeedbackControl)} SubmitTo_Click Start");
            // The typed text overwrites any description set by a radio click. Submission is
            // skipped only when both the text and the chosen type are empty.
            _description = InputTB.Text.ToString();
            if (string.IsNullOrEmpty(_description) && string.IsNullOrEmpty(_likeFeedbackType))
            {
                return;
            }
            var feedback = new FeedBackToCardData
            {
                description = _description,
                content = null,
                feedbackType = _likeFeedbackType
            };
            // This case arises only when text was typed without choosing a reason; such feedback
            // is sent as OTHERS.
            if (string.IsNullOrEmpty(feedback.feedbackType)) 
            {
                feedback.feedbackType = LikeFeedbackType.OTHERS.ToString();
            }

            var isSuccess = await FeedBackAPI.Instance.SendFeedbackAsync(feedback);

            // The popup is notified whether or not the send succeeded; isSuccess is only logged.
            EventAggregator.Instance.Publish("Notify_FeedbackPopup", StringResources.Already_Feedback);
            InputTB.Text = string.Empty;
            // _likeFeedbackType is not cleared here, so the last chosen type carries over to the
            // next submission.
            ClearRadioButtonsChecked(feedbackGrid);
            Logs.Log($"{nameof(FeedbackControl)} SubmitTo_Click End isSuccess{isSuccess}");
        }

        /// <summary>
        /// Walks the visual tree depth first, unchecking radio buttons and recursing into every
        /// other element; the children of radio buttons are not searched.
        /// </summary>
        private void ClearRadioButtonsChecked(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child == null)
                {
                    return;
                }
                if (child is RadioButton radioButton)
                {
                    if (radioButton.IsChecked == true)
                    {
                        radioButton.IsChecked = false;
                    }
                }
                else
                {
                    ClearRadioButtonsChecked(child);
                }
            }
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            Logs.Log($"{nameof(FeedbackControl)} RadioButton_Click Start");
            var radioButton = e.Source as RadioButton;
            // e.Source is the clicked radio button. Its text becomes the description and selects
            // the type by exact match against four localized strings; any other text maps to
            // OTHERS.
            if (string.IsNullOrEmpty(radioButton.Content.ToString()))
            {
                return;
            }
            _description = radioButton.Content.ToString();
            if (_description == StringResources.Feedback_MisunderstaProblem)
            {
                _likeFeedbackType = LikeFeedbackType.MISUNDERSTANDING.ToString();
            }
            else if (_description == StringResources.Feedback_IncorrectAnswer)
            {
                _likeFeedbackType = LikeFeedbackType.WRONG_ANSWER.ToString();
            }
            else if (_description == StringResources.Feedback_MisunderstaContext)
            {
                _likeFeedbackType = LikeFeedbackType.CONTEXT_MISUNDERSTANDING.ToString();
            }
            else if (_description == StringResources.Feedback_IllegalInformationPresent)
            {
                _likeFeedbackType = LikeFeedbackType.ILLEGAL_INFORMATION.ToString();
            }
            else
            {
                _likeFeedbackType = LikeFeedbackType.OTHERS.ToString();
            }
            Logs.Log($"{nameof(FeedbackControl)} RadioButton_Click End");
        }
    }
}
