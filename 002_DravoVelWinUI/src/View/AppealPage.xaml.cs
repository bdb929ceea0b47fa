/*
 * Lets a user submit an account appeal with a reason and a contact, and reports the outcome as
 * toasts. Both fields are checked in order before anything is sent; the request is serialized to
 * JSON and sent through MainServiceCommandControl. The reply is parsed into
 * BaseResp<AppealResponse>, and only a true Result counts as success, after which the side panel
 * is hidden. Cancel hides the side panel through the same Notify_SideChanged event without sending
 * anything.
 */
using System.Net.Http;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Framework.Notify;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Req;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel;

namespace DravoVel.WinUI.View
{
    /// <summary>
    /// AppealPage.xaml 的交互逻辑
    /// </summary>
    public partial class AppealPage : UserControl
    {
        public AppealPage()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
            Logs.Log($"{nameof(AppealPage)} Submit cancel.");
        }

        private async void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            Logs.Log($"{nameof(AppealPage)} Submit appeal begin.");
            // The reason is checked before the contact, so with both empty only the reason warning
            // appears; every toast on this page sets ShowToHome to false.
            if (string.IsNullOrEmpty(tbAppeal.Text))
            {
                ToastModel model = new() { ToastType = ToastType.Warm, Content = Localization.StringResources.SealAccount_AppealContent, ShowToHome = false };
                EventAggregator.Instance.Publish("Notify_ShowToast", model);
                return;
            }
            else if (string.IsNullOrEmpty(tbContanct.Text))
            {
                ToastModel model = new() { ToastType = ToastType.Warm, Content = Localization.StringResources.SealAccount_AppealContact, ShowToHome = false };
                EventAggregator.Instance.Publish("Notify_ShowToast", model);
                return;
            }
            string result = await MainServiceCommandControl.SubmitAppealAsync(JsonSerializeAssist.SerializeByJsonNet(new AppealReq()
            {
                ApplyReason = tbAppeal.Text,
                Phone = tbContanct.Text
            }));

            Logs.Log($"{nameof(AppealPage)} Submit appeal completedly. The service result : {result}");
            if (!string.IsNullOrEmpty(result))
            {
                // Trailing NUL characters are stripped so the reply can be parsed as JSON.
                result = result.TrimEnd('\0');
                var appealResp = JsonSerializeAssist.DeserializeByJsonNet<BaseResp<AppealResponse>>(result);
                // A null reply object, null Data or a false Result all fall through to the error
                // toast.
                if (appealResp?.Data?.Result == true)
                {
                    ToastModel model = new() { ToastType = ToastType.Info, Content = Localization.StringResources.SealAccount_AppealSuccess, ShowToHome = false };
                    EventAggregator.Instance.Publish("Notify_ShowToast", model);
                    // The 2-second wait leaves the success toast visible before the panel is
                    // hidden.
                    await Task.Delay(2000);

                    EventAggregator.Instance.Publish("Notify_SideChanged", SideExtendMode.Hide);
                }
                else
                {
                    ToastModel model = new() { ToastType = ToastType.Error, Content = Localization.StringResources.SealAccount_AppealError, ShowToHome = false };
                    EventAggregator.Instance.Publish("Notify_ShowToast", model);
                }
            }
            else
            {
                // A null or empty reply string from the service is treated as a failure.
                ToastModel model = new() { ToastType = ToastType.Error, Content = Localization.StringResources.SealAccount_AppealError, ShowToHome = false };
                EventAggregator.Instance.Publish("Notify_ShowToast", model);
            }
            Logs.Log($"{nameof(AppealPage)} Submit appeal end.");
        }
    }
    /// <summary>
    /// Reply payload of the appeal call; only its boolean result field is read.
    /// </summary>
    public class AppealResponse
    {
        /// <summary>
        /// Maps the JSON key result to Result under System.Text.Json.
        /// </summary>
        [JsonPropertyName("result")]
        public bool Result { get; set; }
    }
}
