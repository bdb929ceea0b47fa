/*
 * Pages through the slides of a ChatAnswerPPTIndexModel. LoadData sets the slide list, the
 * selected slide, a 1-based PageIndex and PageTotal. SwitchPageCommand then moves PageIndex within
 * 1..Slides.Count and keeps SelectedPPTPage equal to Slides[PageIndex - 1]. The selected slide can
 * be opened in PowerPoint through COM interop, with the application held in pptApp until the
 * "Notify_QuitPPT" event quits and releases it. It can also be sent as JSON over a named pipe, and
 * a failed AddinResp becomes a warning toast published as "Notify_ShowChatPanelToast".
 */
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.NamedPipe;
using DravoVel.Framework.Notify;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Chat;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DravoVel.ViewModel.ViewModel
{
    public class PPTRelatedPagesVM : VMBase
    {
        private ChatAnswerPPTIndexModel _pPTModels = new ChatAnswerPPTIndexModel();
        public ChatAnswerPPTIndexModel PPTModels
        {
            get
            {
                return _pPTModels;
            }
            set
            {
                this.SetProperty(ref _pPTModels, value);
            }
        }

        private ChatAnswerPPTItem _selectedPPTPage;
        public ChatAnswerPPTItem SelectedPPTPage
        {
            get { return _selectedPPTPage; }
            set
            {
                this.SetProperty(ref _selectedPPTPage, value);
            }
        }

        /// <summary>
        /// 1-based position of SelectedPPTPage in Slides; stays 0 until LoadData runs.
        /// </summary>
        private int _pageIndex;
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                this.SetProperty(ref _pageIndex, value);
            }
        }

        private int _pageTotal;
        public int PageTotal
        {
            get { return _pageTotal; }
            set
            {
                this.SetProperty(ref _pageTotal, value);
            }
        }


        #region 命令绑定
        public RelayCommand<List<PPTModel>> LoadedCommand { get; set; }

        public RelayCommand OpenPPTSourceFileCommand { get; set; }

        public RelayCommand<bool> SwitchPageCommand { get; set; }
        /// <summary>
        /// true moves forward and false moves back, with no wrap-around. With 5 slides, forward at
        /// PageIndex 5 and back at PageIndex 1 both do nothing.
        /// </summary>
        private void OnSwitchPageCommand(bool foo)
        {
            // 向上
            if (foo)
            {
                if (PageIndex < PPTModels.Slides.Count)
                {
                    PageIndex++;
                    // PageIndex is 1-based, so subtracting 1 gives the list index; going from 2 to
                    // 3 selects Slides[2].
                    SelectedPPTPage = PPTModels.Slides[PageIndex - 1];
                }
            }
            // 向下
            else
            {
                if (PageIndex > 1)
                {
                    PageIndex--;
                    SelectedPPTPage = PPTModels.Slides[PageIndex - 1];
                }
            }
        }

        #endregion

        public PPTRelatedPagesVM()
        {
            Logs.Log("PPTRelatedPagesVM Constructor");

            LoadedCommand = new RelayCommand<List<PPTModel>>(OnLoadedCommand);
            OpenPPTSourceFileCommand = new RelayCommand(OnOpenPPTSourceFileCommand);
            SwitchPageCommand = new RelayCommand<bool>(OnSwitchPageCommand);
            InsertPPTPageCommand = new RelayCommand(OnInsertPPTPageCommand);

            EventAggregator.Instance.Subscribe<bool>("Notify_QuitPPT", ChatPanelVM_QuitPPT);
        }

        /// <summary>
        /// Quits PowerPoint and releases the COM object, then collects and waits for finalizers so
        /// any remaining interop wrappers are freed. The null check makes repeated quit events
        /// harmless.
        /// </summary>
        private void ChatPanelVM_QuitPPT(bool value)
        {
            if (pptApp != null)
            {
                pptApp?.Quit();
                Marshal.ReleaseComObject(pptApp);
                pptApp = null;
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// A null selectPage falls back to the first slide. An empty Slides list throws on
        /// Slides[0], which is logged. In that case PPTModels has already been replaced, but
        /// PageIndex and PageTotal keep their old values. A selectPage not found in the list gives
        /// IndexOf -1, so PageIndex becomes 0.
        /// </summary>
        public void LoadData(ChatAnswerPPTIndexModel pageList, ChatAnswerPPTItem selectPage)
        {
            Logs.Log("PPTRelatedPagesVM LoadData Begin");
            try
            {
                if (pageList != null)
                {
                    PPTModels = pageList;
                    SelectedPPTPage = selectPage ?? pageList.Slides[0];
                    PageIndex = PPTModels.Slides.IndexOf(SelectedPPTPage) + 1;
                    PageTotal = PPTModels.Slides.Count;
                }
            }
            catch (System.Exception ex)
            {
                Logs.Log("PPTRelatedPagesVM LoadData Exception: " + ex.Message);
            }
            Logs.Log("PPTRelatedPagesVM LoadData End");
        }

        /// <summary>
        /// Set by OnOpenPPTSourceFileCommand, which overwrites it on each call, and released and
        /// nulled by ChatPanelVM_QuitPPT.
        /// </summary>
        private Application pptApp;
        public System.Action QuitPPT;

        /// <summary>
        /// Only logs; the slide data comes in through LoadData instead.
        /// </summary>
        private void OnLoadedCommand(List<PPTModel> files)
        {
            Logs.Log("PPTRelatedPagesVM OnLoadedCommand");
        }

        private void OnOpenPPTSourceFileCommand()
        {
            Logs.Log("PPTRelatedPagesVM OnOpenPPTSourceFileCommand model:");
            if (SelectedPPTPage != null)
            {
                // 打开ppt
                pptApp = new ApplicationClass();
                Presentation pre = pptApp.Presentations.Open(SelectedPPTPage.FilePath);
                // SelectedPPTPage.Slide indexes PowerPoint's Slides collection, which is 1-based,
                // not the 0-based list used for paging.
                Slide slide = pre.Slides[SelectedPPTPage.Slide];
                pptApp.Visible = MsoTriState.msoTrue;
                slide.Select();
                pptApp.Activate();
            }
        }

        public RelayCommand InsertPPTPageCommand { get; set; }
        /// <summary>
        /// Serializes the selected slide with BitMapConverter registered in the options and sends
        /// it to the pipe server named by _DravoVelToPPTName.
        /// </summary>
        private async void OnInsertPPTPageCommand()
        {
            if (SelectedPPTPage != null)
            {
                JsonSerializerOptions opts = new JsonSerializerOptions();
                opts.Converters.Add(new BitMapConverter());
                var page = JsonSerializeAssist.SerializeByJsonNet(SelectedPPTPage, opts);
                Logs.Log("OnInsertPPTPageCommand page : " + page);

                var result = await NamedPipeClient.SendMessageToServerAsync(page, NamedPipeClient._DravoVelToPPTName);
                Logs.Log("OnInsertPPTPageCommand result : " + result);

                var obj = JsonSerializeAssist.DeserializeByJsonNet<AddinResp>(result);
                // A toast appears only when the reply parses and reports Result false; a reply
                // that cannot be parsed into an object shows nothing.
                if (obj != null && !obj.Result)
                {
                    var toast = new ToastModel
                    {
                        ToastType = Model.Enums.ToastType.Warm,
                        Content = obj.Message
                    };
                    EventAggregator.Instance.Publish("Notify_ShowChatPanelToast", toast);
                }
            }
        }
    }
}
