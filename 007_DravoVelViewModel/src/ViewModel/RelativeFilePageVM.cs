/*
 * Lists files related to a chat answer and previews them. LoadedCommand receives the file list and
 * an optional file to preview. It rebuilds Files through RelevantFileBusiness.GetFileModels from
 * the files' paths, then previews that file once loading has finished. Preview only accepts image,
 * PDF, TXT, JSON, LOG and CSV files that have a preview path; it sets ShowPreview and
 * PreviewSource, and the stop command clears both. OTHER files get an error toast instead.
 * CheckFileAddInputCommand hands a file to VMLocator.OnTransmitDataChanged.
 */
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Localization;
using DravoVel.Model;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.Business;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DravoVel.ViewModel.ViewModel
{
    public class RelativeFilePageVM : VMBase
    {
        private ObservableCollection<FileModel> _files = new ObservableCollection<FileModel>();
        public ObservableCollection<FileModel> Files
        {
            get
            {
                return _files;
            }
            set
            {
                this.SetProperty(ref _files, value);
            }
        }

        private string _relativeName;
        public string RelativeName
        {
            get
            {
                return _relativeName;
            }
            set
            {
                this.SetProperty(ref _relativeName, value);
            }
        }

        private bool _showPreview;
        public bool ShowPreview
        {
            get { return _showPreview; }
            set { this.SetProperty(ref _showPreview, value); }
        }

        private string _previewSource;
        public string PreviewSource
        {
            get { return _previewSource; }
            set { this.SetProperty(ref _previewSource, value); }
        }

        #region 集合
        public RelayCommand<Tuple<List<FileModel>, FileModel>> LoadedCommand { get; set; }
        /// <summary>
        /// Item1 is the list to show and Item2 the file to open; the preview runs after the await
        /// so Files is already rebuilt.
        /// </summary>
        private async void OnLoadedCommand(Tuple<List<FileModel>, FileModel> tupleData)
        {
            Logs.Log("RelativeFilePageVM OnLoadedCommand");
            var files = tupleData.Item1;
            var file = tupleData.Item2;

            if (files == null) 
            {
                Logs.Log("RelativeFilePageVM OnLoadedCommand Files null");
                return;
            }
            await LoadData(files);

            if (file != null)
            {
                OnPreviewFileCommand(file);
            }
        }

        public RelayCommand<FileModel> PreviewFileCommand { get; set; }
        /// <summary>
        /// OTHER gets an error toast before anything else. A null file or an empty preview path
        /// then returns silently, and types outside the supported list are ignored without a toast.
        /// </summary>
        private void OnPreviewFileCommand(FileModel file)
        {
            Logs.Log("RelativeFilePageVM OnPreviewFileCommand");
            if (file != null && file.FileType == Model.Entity.ChatSelectFileIconType.OTHER)
            {
                VMLocator.Instance.MainVM.ShowToastControl(Model.Enums.ToastType.Error, StringResources.Preview_File_NotSupport);
                return;
            }

            if (string.IsNullOrEmpty(file?.PreviewPath))
            {
                return;
            }
            // 支持：图片、pdf、txt、json、log、csv
            if (file.FileType == ChatSelectFileIconType.Image ||
                file.FileType == ChatSelectFileIconType.PDF ||
                file.FileType == ChatSelectFileIconType.TXT ||
                file.FileType == ChatSelectFileIconType.JSON ||
                file.FileType == ChatSelectFileIconType.LOG || 
                file.FileType == ChatSelectFileIconType.CSV)
            {
                ShowPreview = true;
                PreviewSource = file.PreviewPath;
            }
        }

        public RelayCommand<FileModel> CheckFileAddInputCommand { get; set; }
        private void OnCheckFileAddInputCommand(FileModel fileModel)
        {
            Logs.Log("RelativeFilePageVM OnCheckFileAddInputCommand");
            VMLocator.Instance.OnTransmitDataChanged(fileModel);
        }

        public RelayCommand StopPreviewFileCommand { get; set; }
        private void OnStopPreviewFileCommand()
        {
            Logs.Log("RelativeFilePageVM OnStopPreviewFileCommand");
            ShowPreview = false;
            // The source is set to the blank-page URL instead of being left on the last previewed
            // path.
            PreviewSource = "about:blank";
        }
        #endregion

        public RelativeFilePageVM()
        {
            Logs.Log("RelativeFilePageVM Constructor");

            LoadedCommand = new RelayCommand<Tuple<List<FileModel>, FileModel>>(OnLoadedCommand);
            PreviewFileCommand = new RelayCommand<FileModel>(OnPreviewFileCommand);
            StopPreviewFileCommand = new RelayCommand(OnStopPreviewFileCommand);
            CheckFileAddInputCommand = new RelayCommand<FileModel>(OnCheckFileAddInputCommand);
        }

        /// <summary>
        /// IsBusy is set true for the duration and reset afterwards even after an exception, since
        /// the catch swallows it. An empty or null list leaves Files cleared.
        /// </summary>
        private async Task LoadData(List<FileModel> files)
        {
            Logs.Log("RelativeFilePageVM LoadData Begin");
            IsBusy = true;
            try
            {
                // The old items are cleared first, so the list is empty while the new models are
                // built.
                Files?.Clear();

                if (files != null && files.Count > 0)
                {
                    string[] paths = files.Select(p => p.Path).ToArray();
                    await Task.Run(() =>
                    {
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
                        {
                            // Files is replaced with a new collection rather than refilled, so
                            // bindings see a property change.
                            Files = RelevantFileBusiness.GetFileModels(paths);
                        });
                    });
                }
            }
            catch (System.Exception ex)
            {
                Logs.Log("RelativeFilePageVM LoadData Exception: " + ex.Message);
            }
            IsBusy = false;
            Logs.Log("RelativeFilePageVM LoadData End");
        }
    }
}
