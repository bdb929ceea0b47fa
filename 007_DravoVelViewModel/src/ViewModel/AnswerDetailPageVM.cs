/*
 * View model for an answer detail page. LoadedCommand copies a chat model's question and answer
 * text into bindable properties. CopyContentCommand puts given text on the clipboard and signals a
 * copy tip both through an event and a bound flag. The Word and PDF commands both go through
 * ExportFile, which only publishes a file type and the text on the shared EventAggregator, leaving
 * the export itself to its subscribers.
 */
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Notify;
using DravoVel.Model.Entity;
using System;
using System.Windows;


namespace DravoVel.ViewModel.ViewModel
{
    public class AnswerDetailPageVM : VMBase
    {
        /// <summary>
        /// Raised with ChatTipInfoType.Copy after a successful clipboard copy, before
        /// IsShowSuccessTextTip turns true.
        /// </summary>
        public event EventHandler<ChatTipInfoType> ShowTxtTipFunction;

        private string _markdownText;
        public string MarkdownText
        {
            get { return _markdownText; }
            set { SetProperty(ref _markdownText, value); }
        }

        private string _markTitleText;
        public string MarkTitleText
        {
            get { return _markTitleText; }
            set { SetProperty(ref _markTitleText, value); }
        }

        /// <summary>
        /// Starts false, is set true only by a copy and is reset on each load.
        /// </summary>
        private bool _isShowSuccessTextTip = false;
        public bool IsShowSuccessTextTip
        {
            get { return _isShowSuccessTextTip; }
            set { SetProperty(ref _isShowSuccessTextTip, value); }
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        public RelayCommand<ChatBaseModel> LoadedCommand { get; set; }
        private void OnLoadedCommand(ChatBaseModel model)
        {
            Logs.Log("AnswerDetailPageVM OnLoadedCommand Model: " + model?.Equals(null));
            if (null == model)
            {
                return;
            }

            // Clearing the flag keeps a tip from an earlier copy from showing over a newly loaded
            // answer.
            IsShowSuccessTextTip = false;
            // Only CRLF pairs are removed, so "a\r\nb" becomes "ab" while a lone "\n" stays; a
            // null question stays null.
            MarkTitleText = model.ProblemChatText?.Replace("\r\n", "");
            MarkdownText = model.ChatText;
        }

        /// <summary>
        /// 隐藏详情
        /// </summary>
        public RelayCommand HideDetailCommand { get; set; }
        /// <summary>
        /// Only logs; the view model changes no state here.
        /// </summary>
        private void OnHideDetailCommand()
        {
            Logs.Log("AnswerDetailPageVM OnHideDetailCommand" );
        }

        /// <summary>
        /// 复制回答
        /// </summary>
        public RelayCommand<string> CopyContentCommand { get; set; }
        private void OnCopyContentCommand(string chat)
        {
            Logs.Log("AnswerDetailPageVM OnCopyContentCommand ChatText: " + chat);
            // Null or empty text leaves the clipboard untouched and shows no tip.
            if (string.IsNullOrEmpty(chat))
            {
                return;
            }

            // WPF clipboard calls need an STA thread, such as the UI thread that runs commands.
            Clipboard.SetDataObject(chat);
            ShowTxtTipFunction?.Invoke(this, ChatTipInfoType.Copy);
            IsShowSuccessTextTip = true;
        }


        /// <summary>
        /// 导出word
        /// </summary>
        public RelayCommand<string> ExportWordCommand { get; set; }
        private void OnExportWordCommand(string chatBase)
        {
            Logs.Log("AnswerDetailPageVM OnExportWordCommand Start");
            ExportFile(ChatSelectFileIconType.DOC, chatBase);
            Logs.Log("AnswerDetailPageVM OnExportWordCommand End");
        }

        /// <summary>
        /// 导出
        /// </summary>
        public RelayCommand<string> ExportPDFCommand { get; set; }
        private void OnExportPDFCommand(string chatBase)
        {
            Logs.Log("AnswerDetailPageVM OnExportPDFCommand Start");
            ExportFile(ChatSelectFileIconType.PDF, chatBase);
            Logs.Log("AnswerDetailPageVM OnExportPDFCommand End");
        }

        public AnswerDetailPageVM()
        {
            Logs.Log("AnswerDetailPageVM Constructor");
            LoadedCommand = new RelayCommand<ChatBaseModel>(OnLoadedCommand);
            HideDetailCommand = new RelayCommand(OnHideDetailCommand);
            CopyContentCommand = new RelayCommand<string>(OnCopyContentCommand);
            ExportWordCommand = new RelayCommand<string>(OnExportWordCommand);
            ExportPDFCommand = new RelayCommand<string>(OnExportPDFCommand);
        }


        /// <summary>
        /// 导出文件
        /// </summary>
        /// <param name="chatSelectFile"></param>
        /// <param name="chatBase"></param>
        private void ExportFile(ChatSelectFileIconType chatSelectFile, string chatBase)
        {
            Logs.Log("AnswerDetailPageVM ExportFile");
            // Item1 is the file type and Item2 the text; subscribers must cast the payload to this
            // exact Tuple type.
            var messageTuple = new Tuple<ChatSelectFileIconType, string>(chatSelectFile, chatBase);
            // Subscribers must register under this same key string.
            EventAggregator.Instance.Publish("Notify_EXPORTFILE", messageTuple);
        }
    }
}
