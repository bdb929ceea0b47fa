/*
 * Converts between base64 text, byte arrays, memory streams and WPF image objects.
 * Base64ToImageSource, ImagePathToBitmapImage and Base64ToByteArray let exceptions reach the
 * caller. The remaining three catch any exception, log its message and return null.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace DravoVel.Framework.Extension
{
    public static class SmartExtension
    {

        /// <summary>
        /// Applicable to images with a base64 string length of no more than 3200
        /// 륻쫴죄Base64俚륜눔낚똑꼇낚뜩관儺맒될3200돨暠
        /// </summary>
        /// <param name="base64String"></param>
        public static ImageSource Base64ToImageSource(this string base64String)
        {
            // Malformed input throws FormatException here; ImageSourceConverter then decodes the
            // image from the stream, which starts at position zero.
            var bytes = Convert.FromBase64String(base64String);
            var memoryStream = new MemoryStream(bytes);
            var converter = new ImageSourceConverter();
            var imageSource = (ImageSource)converter.ConvertFrom(memoryStream);
            return imageSource;
        }

        /// <summary>
        /// Convert Path To BitmapImage
        /// 쉥쨌쓺쫴뻠혜댕槻댕BitmapImage斤口
        /// </summary>
        public static BitmapImage ImagePathToBitmapImage(this string imagePath)
        {
            using (var stream = new FileStream(imagePath, FileMode.Open, FileAccess.Read))
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad makes EndInit read the whole file into memory, so the image stays valid
                // after the using block closes the file stream.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                // A frozen bitmap is read-only and can be handed to other threads, such as the UI
                // thread.
                bitmap.Freeze();

                return bitmap;
            }
        }

        /// <summary>
        /// base64 strinf convent to Byte[]
        /// base64俚륜눔櫓瘻뻣냥俚쌘鑒莉
        /// </summary>
        public static byte[] Base64ToByteArray(this string base64String)
        {
            // Unlike the string helpers below, nothing here catches the FormatException thrown for
            // invalid base64.
            var bytes = Convert.FromBase64String(base64String);
            return bytes;
        }

        /// <summary>
        /// convert MemoryStream to ImagSource
        /// 瘻뻣MemoryStream瘻뻠ImageSource
        /// </summary>
        public static ImageSource StreamToImageSource(this MemoryStream stream)
        {
            try
            {
                var imageSource = new ImageSourceConverter();
                return (ImageSource)imageSource.ConvertFrom(stream);
            }
            catch (Exception ex)
            {
                // A failed conversion shows up only in the log; the caller just receives null.
                Logs.Log("Cannot convert MemoryStream to ImageSource: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 쉥memroystream瘻뻠俚륜눔
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public static string StreamToBase64String(this MemoryStream ms)
        {
            try
            {
                if (ms == null)
                    return null;
                // ToArray copies the full contents regardless of the stream's Position, so a
                // stream that was just written need not be rewound first.
                return Convert.ToBase64String(ms.ToArray());
            }
            catch (Exception ex)
            {

                Logs.Log("Cannot convert memoryStream to string: " + ex.Message);
                return null;

            }
        }

        /// <summary>
        /// convert string to base64 string
        /// 俚륜눔瘻뻠俚륜눔돨Base64俚륜눔
        /// </summary>
        public static string StringToBase64String(this string originalStr)
        {
            try
            {
                if (originalStr == null)
                    return null;
                // The text is encoded as UTF-8 before base64, so "hi" becomes bytes 0x68 0x69 and
                // then "aGk=".
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(originalStr));
            }
            catch (Exception ex)
            {
                Logs.Log("Cannot convert originalStr to base64string: " + ex.Message);

                return null;

            }
        }
    }
}
