/*
 * Sends a chat request to the cloud or local backend and puts the panel in a waiting state, writes
 * text out as a PDF file, and switches the panel into temporary avatar mode. SendRequestAsync
 * first resets the manual-stop flag and runs the waiting handler, then routes the request. Unless
 * an error is reported, it marks the matching status as waiting and records the attached file
 * paths. OnLeaveTheRoomCommand waits out dual fusion mode and checks the service query result. It
 * then tries the LSM command with ActiveTempAvatar as a fallback, sets shared StateManager flags,
 * subscribes to LSM state changes and starts the timer.
 */
using DravoVel.Assist;
using DravoVel.Communication.LSM;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Framework.ExtendFields;
using DravoVel.Framework.Notify;
using DravoVel.Framework.Office;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.Model.Enums;
using DravoVel.ViewModel.Business;
using DravoVel.ViewModel.Global;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace DravoVel.ViewModel.ViewModel
{
    public partial class ChatPanelVM : VMBase
    {
        public async Task SendRequestAsync(ChatReq request, bool isAddIn = false)
        {
			Logs.Log("ChatPanelVM SendRequestAsync Begin");
            SetIsManualStop(false);
            await ChatWaitingReceiveHandler(request, isAddIn);
            EntityResult<bool> response = null;

            // A message equal to the assistant string gets a self-cognition reply and no response
            // object, so response stays null, the error check below is false and the else branch
            // still sets the waiting status.
            if (request.Msg == StringResources.AIPading_Assistant)
            {
                ChatBusiness.SelfCognition();
            }
            else if (request.IsUseCloud)
            {
                response = await ChatBusiness.SendChatCloudRequestAsync(request);
            }
            else
            {
                response = await ChatBusiness.SendChatLocalRequestAsync(request);
            }

            // Only an explicit HasError of true counts as failure, so a null response takes the
            // success branch.
            if (response?.HasError == true)
            {
                Logs.Log("ChatPanelVM SendRequestAsync Send faild");

                CreateNoResultCard(new ChatAnswerNullModel() { ChatText = StringResources.ChatAnswer_SendFailed });
            }
            else
            {
                if (request.IsUseCloud)
                {
                    //云端
                    CloudChatStatus = ChatMessageStatus.RequestWaiting;
                    // Attached file paths go into _inviteList only for a non-add-in request with
                    // at least one file; otherwise the earlier list is left as it was.
                    if (CloudFileListData != null && CloudFileListData.Count > 0 && !isAddIn)
                    {
                        _inviteList = CloudFileListData?.Select(p => p.Path).ToArray();
                    }
                }
                else
                {

                    ChatStatus = ChatMessageStatus.RequestWaiting;
					if (LocalFileListData != null && LocalFileListData.Count > 0 && !isAddIn)
					{
						_inviteList = LocalFileListData.Select(p => p.Path).ToArray();
					}
				}
				// Runs synchronously on the WPF dispatcher, so the file list refresh and history
				// update touch UI-bound state from the UI thread.
				Application.Current.Dispatcher.Invoke(
                        () =>
                    {
						RefreshFileList();
						if (!isAddIn)
						{
							InValidHistoryWhenCloudChanged(RouteCloud, 1);
						}
					});
            }
        }
		#region  
		/// <summary>
		/// Because this is async void, callers cannot await it, so any exception, including one
		/// from the PDF conversion, is caught and logged here.
		/// </summary>
		private async void ExportTextToPdf(string outputPath1, string text,string attributeValue)
        {
            try
            {
                Logs.Log($"ChatPanelVM ExportTextToPdf");
				var outputPath = outputPath1+"\\output.txt";
				// The text is written to a hidden output.txt in the target folder; that file is
				// the conversion input and is deleted once the PDF has been made.
				FileStream file = new FileStream(outputPath, FileMode.OpenOrCreate);
				FileInfo fileInfo = new FileInfo(outputPath);
				fileInfo.Attributes |= FileAttributes.Hidden; // 设置文件属性
				StreamWriter stdoutWriter = new StreamWriter(file);
				stdoutWriter.WriteLine(text);
				stdoutWriter.Close();
				// The PDF goes in the same folder and is named after the current time to the
				// second, in yyyyMMddHHmmss form.
				var outputPath2= outputPath1+"\\"+DateTime.Now.ToString("yyyyMMddHHmmss")+".pdf";
				await PDFMaster.ConvertToPdfAsync(outputPath, outputPath2);

				File.Delete(outputPath);
				FileExtend.SetPdfFile(outputPath2, attributeValue);
			}
			catch (Exception ex)
            {
				Logs.Log($"ChatPanelVM ExportTextToPdf"+ex.ToString());
			}
		}
        #endregion  
        private async void OnLeaveTheRoomCommand(ChatTemporaryAvatarModel chatTemporaryAvatar)
		{
            Logs.Log("ChatPanelVM OnLeaveTheRoomCommand Begin");
			if (StateManager.IsDualFusionMode)
			{
				Logs.Log("ChatPanelVM OnLeaveTheRoomCommand DualFusionMode Exist");
				DisableDualFusionExit(false);

				// After the exit request, this polls every 100 ms until dual fusion mode is
				// cleared, with no time limit.
				while (StateManager.IsDualFusionMode)
				{
					await Task.Delay(100);
				}
			}

			string reValue = string.Empty;
			var serCommand = MainServiceCommandControl.IsUsingLVC(ref reValue);
			// Only the Success code lets the flow go on, and the query reply is then read from
			// reValue; any other code ends the command silently.
			if (serCommand != ServiceCommandCode.Success)
			{
				return;
			}

			// Trailing NUL characters are trimmed from the reply before parsing, and the data
			// property must be the string "1" for the flow to continue.
			JsonElement messageCommandObj = JsonDocument.Parse(reValue.TrimEnd('\x0000')).RootElement;
			JsonElement data = messageCommandObj.GetProperty("data");
			var msg = data.GetString();
			Logs.Log($"ChatPanelVM CreateTemporaryAvatarCard Using LVC: {msg}");
			if ("1" != msg)
			{
				ToastModel toastModel = new ToastModel()
				{
					ToastType = ToastType.Error,
					Content = StringResources.ChatAnswer_NoLVC
				};
				EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);
				return;
			}


			// If the LSM command fails, activating the temporary avatar through ChatBusiness is
			// the fallback; only when both fail is the flag cleared and an error toast shown.
			bool isOk = await LSMCommandControl.SendLSMCommandAsync(LSMCommand.TipDravovelQuitState);
			if (!isOk)
			{
				isOk = await ChatBusiness.ActiveTempAvatar();
				if (!isOk)
				{
					Logs.Log("ChatPanelVM OnLeaveTheRoomCommand ActiveTempAvatar Fail");
					ToastModel toastModel = new ToastModel()
					{
						ToastType = ToastType.Error,
						Content = StringResources.TemporaryAvatar_OpenFailed
					};
					EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toastModel);
					StateManager.IsTempAvatarActive = false;
					return;
				}
			}
			StateManager.IsTempAvatarActive = true;

			ToastModel toast = new ToastModel()
			{
				ToastType = ToastType.Info,
				Content = StringResources.TemporaryAvatar_UsingVirtualAvatar,
				FirstButtonContent = StringResources.TemporaryAvatar_ComeBackNow,
				FirstButtonCommand = ExitTemporaryAvatarAsync,
			};
			EventAggregator.Instance.Publish("Notify_ShowBtnToast", toast);

			// Removing the handler before adding it keeps a single subscription when the command
			// runs more than once.
			LSMCommandConnect.LSMConnectCommandChanged -= LSMCommandConnect_LSMConnectCommandChanged;
			LSMCommandConnect.LSMConnectCommandChanged += LSMCommandConnect_LSMConnectCommandChanged;
			LSMCommandConnect.GetDravoVelAllStateForever();

			// These flags switch the card from the leave-room view to the avatar tip and recording
			// view before the timer starts.
			chatTemporaryAvatar.IsShowTemporaryAvatarTip = true;
			chatTemporaryAvatar.IsShowLeaveTheRoom = false;
			chatTemporaryAvatar.IsShowLoadingAvatar = false;
			chatTemporaryAvatar.IsShowRecording = true;
			timer.Start();

            Logs.Log("ChatPanelVM OnLeaveTheRoomCommand Begin");
		}
    }
}
