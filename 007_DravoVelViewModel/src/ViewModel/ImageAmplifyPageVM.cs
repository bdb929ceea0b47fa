/*
 * Shows one enlarged image and acts on it. LoadedCommand stores the ImageInfo, and every action
 * command then reads its ImageDataWatermarked base64 string, so the image must be loaded first.
 * Download asks the user for a folder, while open-in-photo uses the configured image folder; both
 * call SavaFile, which decodes the string and writes a timestamped .png, returning an empty string
 * on failure. Set-wallpaper instead sends the base64 image inside a device request through
 * ChatBusiness. The success-tip flag is set by a successful download and also by the
 * "Notify_ShowTip" event subscribed in the constructor.
 */
using DravoVel.Assist.NativeLauncher;
using DravoVel.Framework;
using DravoVel.Framework.Command;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Notify;
using DravoVel.Localization;
using DravoVel.Model;
using DravoVel.Model.Data;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.Business;
using System;
using System.IO;
using System.Windows.Forms;

namespace DravoVel.ViewModel.ViewModel
{
    public class ImageAmplifyPageVM : VMBase
    {

        /// <summary>
        /// Null until LoadedCommand receives a non-null model; the download, open and wallpaper
        /// commands all dereference it.
        /// </summary>
        private ImageInfo _chatAnswerImage;

        /// <summary>
        /// Raised with Save_Image only after a download has written a file, alongside setting
        /// IsShowSuccessTextTip.
        /// </summary>
        public event EventHandler<ChatTipInfoType> ShowTxtTipFunction;

        private bool _isShowSuccessTextTip;
        /// <summary>
        /// Set true by a successful download, and set to whatever value arrives on
        /// "Notify_ShowTip".
        /// </summary>
        public bool IsShowSuccessTextTip
        {
            get { return _isShowSuccessTextTip; }
            set { this.SetProperty(ref _isShowSuccessTextTip, value); }
        }

        #region 全局命令
        public RelayCommand<ImageInfo> LoadedCommand { get; set; }
        private void OnLoadedCommand(ImageInfo model)
        {
            // Because of the null-conditional, a null model logs an empty value instead of
            // throwing.
            Logs.Log("ImageAmplifyPageVM OnLoadedCommand Model: " + (model?.Equals(null)));
            // A null model keeps any previously loaded image.
            if (model == null)
            {
                return;
            }
            _chatAnswerImage = model;
        }

        public RelayCommand DownloadImageCommand { get; set; }
        private void OnDownloadImageCommand()
        {
            Logs.Log("ImageAmplifyPageVM OnDownloadImageCommand Start");
            try
            {
                using (var folderBrowserDialog = new FolderBrowserDialog())
                {
                    folderBrowserDialog.Description = StringResources.Select_Export_Folder;
                    folderBrowserDialog.ShowNewFolderButton = true;

                    // Cancelling the dialog writes nothing and raises no tip.
                    if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        var savePath = SavaFile(_chatAnswerImage.ImageDataWatermarked, folderBrowserDialog.SelectedPath);
                        // The tip is raised only when SavaFile returns a path.
                        if (!string.IsNullOrEmpty(savePath))
                        {
                            ShowTxtTipFunction?.Invoke(this, ChatTipInfoType.Save_Image);
                            IsShowSuccessTextTip = true;
                        }
                    }
                }
                Logs.Log("ImageAmplifyPageVM OnDownloadImageCommand End");
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or the save is logged and swallowed, so the
                // command never throws to the bound control.
                Logs.Log("ImageAmplifyPageVM OnDownloadImageCommand Start" + ex.Message);
            }
        }

        public RelayCommand UsePhotoOpenCommand { get; set; }
        private void OnUsePhotoOpenCommand()
        {
            try
            {
                var path = AppConfiguration.Instance.ImageFilePath;
                // SavaFile writes straight into this folder, and File.WriteAllBytes does not
                // create missing directories, so the folder is created here first.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                var savePath = SavaFile(_chatAnswerImage.ImageDataWatermarked, path);
                // An empty result covers missing image data, a missing folder and any decode or
                // write error, all of which SavaFile reports the same way.
                if (string.IsNullOrEmpty(savePath))
                {
                    Logs.Log("ImageAmplifyPageVM OnUsePhotoOpenCommand fild : path is null");
                    return;
                }
                WindowsLauncher.LaunchPhoto(savePath);
            }
            catch (Exception ex)
            {
                Logs.Log("ImageAmplifyPageVM OnUsePhotoOpenCommand error :" + ex.Message);
            }
        }

        public RelayCommand SetWallpaperCommand { get; set; }
        private void OnSetWallpaperCommand()
        {
            try
            {
                VMLocator.Instance.OnClearTextFunction(false);
                // Each request gets a fresh GUID as Lid. The intention is sent as the enum
                // member's name, and the image travels as base64 next to the PE payload.
                var req = new DeviceReq
                {
                    Lid = Guid.NewGuid().ToString(),
                    Intention = ChatIntention.INTENTION_DEVICE_PATH.ToString(),
                    PEData = SetDeviceData("device_control_set_wallpaper"),
                    ImageBase64 = _chatAnswerImage.ImageDataWatermarked,
                };
                ChatBusiness.DeviceCommand(req);
            }
            catch (Exception ex)
            {
                Logs.Log("ImageAmplifyPageVM OnSetWallpaperCommand error :" + ex.Message);
            }
        }

        /// <summary>
        /// The only varying field is VantageType; all five IntentsList flags are always sent as 0.
        /// </summary>
        private DevicePEReq SetDeviceData(string type)
        {
            var peData = new DevicePEReq
            {
                Content = new DeviceIntentsList()
                {
                    IntentsList = new ShowPEType
                    {
                        Beast = 0,
                        EnergySaving = 0,
                        RapidCharge = 0,
                        FlipToStart = 0,
                        EyeCare = 0,
                    }
                },
                VantageType = type,

            };
            return peData;
        }

        /// <summary>
        /// Returns the written file path, or an empty string when either argument is null or empty
        /// or when decoding or writing throws (for example, a FormatException from invalid base64).
        /// Callers test for empty instead of catching.
        /// </summary>
        private string SavaFile(string base64, string path)
        {
            try
            {
                Logs.Log("ImageAmplifyPageVM SavaFile param base64 :" + base64 + " , path :" + path);
                if (string.IsNullOrEmpty(base64) || string.IsNullOrEmpty(path))
                {
                    return string.Empty;
                }
                byte[] bytes = Convert.FromBase64String(base64);
                // The name is the local time as a 14-digit yyyyMMddHHmmss stamp plus ".png",
                // joined to the folder with a backslash.
                var savePath = path + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
                File.WriteAllBytes(savePath, bytes);
                return savePath;
            }
            catch (Exception ex)
            {
                Logs.Log("ImageAmplifyPageVM SavaFile error :" + ex.Message);
                return string.Empty;
            }
        }

        #endregion

        public ImageAmplifyPageVM()
        {
            Logs.Log("ImageAmplifyPageVM Constructor");

            LoadedCommand = new RelayCommand<ImageInfo>(OnLoadedCommand);
            DownloadImageCommand = new RelayCommand(OnDownloadImageCommand);
            UsePhotoOpenCommand = new RelayCommand(OnUsePhotoOpenCommand);
            SetWallpaperCommand = new RelayCommand(OnSetWallpaperCommand);

            // Lets other components show or hide the success tip through the shared event
            // aggregator.
            EventAggregator.Instance.Subscribe<bool>("Notify_ShowTip", OnShowTip);
        }

        private void OnShowTip(bool show)
        {
            Logs.Log("ImageAmplifyPageVM OnShowTip Show: " + show);
            IsShowSuccessTextTip = show;
        }
    }
}
