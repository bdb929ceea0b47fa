/*
 * Builds a full-screen watermark image for the logged-in account. The account id is exchanged for
 * a mapping id through WatermarkMappingInterface, and Watermark_AIGC40PNG renders an image at the
 * primary screen's pixel size. That image is wrapped in a frozen DrawingImage scaled back to WPF
 * units. A lazily created singleton keeps a cached ratio so that every scale calculation agrees
 * with the main window's WPF transform.
 */
using DravoVel.Assist.CloudService;
using DravoVel.Assist.EvritraId;
using DravoVel.Assist.Watermark.GenerateWatermarkSDK;
using DravoVel.Assist.Watermark.MappingService;
using DravoVel.Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DravoVel.Assist.Watermark
{
    public class ImplicitWartmark
    {
        /// <summary>
        /// DESKTOPVERTRES and DESKTOPHORZRES are GetDeviceCaps indices; the SM_ values are
        /// GetSystemMetrics indices for the primary screen's width and height.
        /// </summary>
        private const int DESKTOPVERTRES = 117;
        private const int DESKTOPHORZRES = 118;

        private const int SM_CXSCREEN = 0;

        private const int SM_CYSCREEN = 1;

        [DllImport("User32.dll", EntryPoint = "GetDC")]
        static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("User32.dll", EntryPoint = "ReleaseDC")]
        static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("User32.dll", EntryPoint = "GetSystemMetrics")]
        private static extern int GetSystemMetrics(int hWnd);

        public static ImplicitWartmark Instance => lazy.Value;
        private static readonly Lazy<ImplicitWartmark> lazy = new Lazy<ImplicitWartmark>(() =>
        {
            return new ImplicitWartmark();
        });


        /// <summary>
        /// Returns null when the account id is missing or zero, when no mapping id comes back, or
        /// when rendering yields an empty stream. A non-numeric account id throws from ulong.Parse.
        /// </summary>
        public async Task<ImageSource> GenerateWatermarkIMGSourceAsync(int alpha)
        {
            Logs.Log("ImplicitWartmark GenerateWatermarkIMGSourceAsync Begin");
            float dpi = GetDPI();
            Logs.Log($"ImplicitWartmark GenerateWatermarkIMGSourceAsync DPI : {dpi}");
            // At scale 1.5, a 1280×720 DIP primary screen gives a 1920×1080 pixel image.
            int workHeight = (int)(SystemParameters.PrimaryScreenHeight * dpi);
            int workWidth = (int)(SystemParameters.PrimaryScreenWidth * dpi);

            string accountID = AccountManager.LID;
            ulong evritraId = ulong.Parse(accountID ?? "0");
            if (evritraId == 0) { return null; }
            // The mapping id is also stored in shared CommonInfoProd state, not only used locally.
            CommonInfoProd.MappingID = await WatermarkMappingInterface.GetMappingID(evritraId);
            if (string.IsNullOrEmpty(CommonInfoProd.MappingID))
            {
                Logs.Log("ImplicitWartmark GenerateWatermarkIMGSourceAsync get mappingID failed");
                return null;

            }
            Stream memory = Watermark_AIGC40PNG.GenerateWatermarkIMG(ulong.Parse(CommonInfoProd.MappingID), workWidth, workHeight, 1, alpha);
            if (memory.CanRead && memory.Length > 0)
            {
                ImageSource imageSource = CreateBitmapImage(memory);

                Logs.Log("ImplicitWartmark GenerateWatermarkIMGSourceAsync End");
                return imageSource;
            }
            Logs.Log("ImplicitWartmark GenerateWatermarkIMGSourceAsync generate Watermark failed");
            return null;
        }

        /// <summary>
        /// OnLoad reads the whole stream during EndInit, so the stream is not needed afterwards.
        /// Dividing by the same scale maps pixels back to WPF units, e.g. 1920 px / 1.5 = 1280, so
        /// the drawing covers the screen.
        /// </summary>
        private ImageSource CreateBitmapImage(Stream sourceStream)
        {
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.CacheOption = BitmapCacheOption.OnLoad; // 设置为OnLoad到内存
            img.StreamSource = sourceStream; // 设置流源
            img.EndInit();
            img.Freeze(); // 冻结图像以提升性能
            float dpi = GetDPI();
            return new DrawingImage(new ImageDrawing(img, new Rect(0, 0, img.PixelWidth / dpi, img.PixelHeight / dpi)));
        }
        #region 获取DPI
        /// <summary>
        /// Cached ratio of the WPF device scale to the Win32 horizontal ratio; -1 means not yet
        /// computed, and it is set once per instance.
        /// </summary>
        private float radio = -1;
        /// <summary>
        /// Multiplies the Win32 logical-to-physical width ratio by radio and rounds to two
        /// decimals. Because radio is set to wpfScale / ratioX on the first call, that first result
        /// equals the WPF scale: with ratioX 1.0 and WPF 1.5, radio is 1.5 and the result is 1.5.
        /// </summary>
        private float GetDPI()
        {
            int physicalWidth = GetSystemMetrics(SM_CXSCREEN);
            int physicalHeight = GetSystemMetrics(SM_CYSCREEN);

            IntPtr hDC = GetDC(IntPtr.Zero);
            int logicalWidth = GetDeviceCaps(hDC, DESKTOPHORZRES);
            int logicalHeight = GetDeviceCaps(hDC, DESKTOPVERTRES);
            // The screen DC is needed only for the two GetDeviceCaps queries, so it is released
            // right after them.
            ReleaseDC(IntPtr.Zero, hDC);

            float dpiScaleFactorX = (float)logicalWidth / physicalWidth;
            float dpiScaleFactorY = (float)logicalHeight / physicalHeight;
            if (radio == -1)
            {
                var dpiScale = GetCurrentScreenDPI();
                radio = (float)(dpiScale / dpiScaleFactorX);
            }
            dpiScaleFactorX = dpiScaleFactorX * radio;
            return (float)Math.Round(dpiScaleFactorX, 2);

        }

        /// <summary>
        /// Returns M11 of the main window's device transform, e.g. 1.25 at 120 DPI, or 1 when the
        /// window has no presentation source yet.
        /// </summary>
        private double GetCurrentScreenDPI()
        {
            var source = PresentationSource.FromVisual(Application.Current.MainWindow);
            if (source?.CompositionTarget != null)
            {
                // 获取水平和垂直DPI
                return source.CompositionTarget.TransformToDevice.M11; // 通常，M11和M22是相同的，表示相同的水平和垂直缩放
            }
            return 1;
        }
    }
    #endregion
}
