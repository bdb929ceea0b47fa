/*
 * Adds watermarks to image bytes. ImageBatchProcess encodes the visible-text options in code page
 * 936 and packs the numeric watermark ID into five bytes. ImageProcess copies the image into a
 * native buffer, calls the embed function, and returns the result as a MemoryStream, or an empty
 * stream when the call returns non-zero. AddTextWatermark works separately, drawing white text
 * onto a PNG copy with System.Drawing. AliVisibleWatermarkOptions holds the defaults and turns
 * them into the options string.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DravoVel.Model
{
    /// <summary>
    /// The native functions follow the JnaBuffer pattern: init, resize, copy bytes, set len, call,
    /// then free.
    /// </summary>
    public class WatermarkImageProcess
    {
        //从watermark_AIGC40IMG0122ALIYUN108.dll中读取下面的函数
        [DllImport(@"watermark_AIGC40IMG0122ALIYUN108.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void jnaBuffer_init(ref JnaBuffer obj);

        [DllImport(@"watermark_AIGC40IMG0122ALIYUN108.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void jnaBuffer_free(ref JnaBuffer obj);

        [DllImport(@"watermark_AIGC40IMG0122ALIYUN108.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int jnaBuffer_alloc(ref JnaBuffer obj, long cap);

        [DllImport(@"watermark_AIGC40IMG0122ALIYUN108.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int jnaBuffer_resize(ref JnaBuffer obj, long len);

        [DllImport(@"watermark_AIGC40IMG0122ALIYUN108.dll", CallingConvention = CallingConvention.Cdecl)]

        public static extern int embed_watermark_into_image_file_AIGC40IMG0122ALIYUN(
            ref JnaBuffer input_image_byte,
            ref JnaBuffer str,
            int level,
            int jpeg_quality,
            ref JnaBuffer visable_str,
            ref JnaBuffer ouput_image_byte);
        
        /// <summary>
        /// Copies a filled native buffer into a file, replacing any existing file, and throws
        /// InvalidOperationException when the buffer pointer is null or the length is zero.
        /// </summary>
        private static void WriteToFile(JnaBuffer jnaBuffer, string filePath)
        {
            // 检查 jnaBuffer.buf 是否有效
            if (jnaBuffer.buf != IntPtr.Zero && jnaBuffer.len > 0)
            {
                // 创建一个足够大的字节数组来存储缓冲区的数据
                byte[] data = new byte[jnaBuffer.len];

                // 将非托管内存复制到字节数组
                Marshal.Copy(jnaBuffer.buf, data, 0, (int)jnaBuffer.len);

                // 将字节数组写入文件
                File.WriteAllBytes(filePath, data);
            }
            else
            {
                throw new InvalidOperationException("JnaBuffer is not properly initialized or is empty.");
            }
        }

        /// <summary>
        /// Copies the native output into a new managed array before its buffer is freed. The
        /// resulting MemoryStream is at position 0, and an empty or null buffer throws
        /// InvalidOperationException.
        /// </summary>
        private static MemoryStream WriteToMemory(JnaBuffer outputImageByte)
        {
            if (outputImageByte.buf != IntPtr.Zero && outputImageByte.len > 0)
            {
                // 将数据从非托管内存复制到托管字节数组
                byte[] imageData = new byte[outputImageByte.len];
                Marshal.Copy(outputImageByte.buf, imageData, 0, (int)outputImageByte.len);
                return new MemoryStream(imageData);
            }
            else
            {
                throw new InvalidOperationException("outputImageByte is not properly initialized or is empty.");
            }
        }
        // 将文件读入 JnaBuffer 并执行处理
        private static Stream ImageProcess(byte[] fileData, JnaBuffer watermark_data, JnaBuffer visiable_str_data, int level, int jpeg_quality)
        {
            // 初始化 JnaBuffer 对象
            JnaBuffer input_image_data = new JnaBuffer();
            // Owns the input and output buffers; the watermark and visible-text buffers belong to
            // the caller, which frees them.
            jnaBuffer_init(ref input_image_data);
            // 设置输入图像数据
            jnaBuffer_resize(ref input_image_data, fileData.Length);
            Marshal.Copy(fileData, 0, input_image_data.buf, fileData.Length);
            input_image_data.len = fileData.Length;

            JnaBuffer output_image_data = new JnaBuffer();
            jnaBuffer_init(ref output_image_data);

            // 调用处理函数
            int res = embed_watermark_into_image_file_AIGC40IMG0122ALIYUN(
                ref input_image_data,
                ref watermark_data,
                level,
                jpeg_quality,
                ref visiable_str_data,
                ref output_image_data);

            // 将处理后的图像数据写入到内存流
            Stream result = new MemoryStream();
            // A non-zero result leaves result as the empty MemoryStream made above, so callers get
            // a zero-length stream instead of an exception.
            if (res == 0)
            {
                result = WriteToMemory(output_image_data);
            }

            // 清理资源
            jnaBuffer_free(ref input_image_data);
            jnaBuffer_free(ref output_image_data);

            return result;
        }

        /// <summary>
        /// level and jpeg_quality pass straight through to the native embed call. The stream is
        /// cast to MemoryStream, which matches ImageProcess, since it returns only MemoryStream
        /// instances.
        /// </summary>
        public static Stream ImageBatchProcess(byte[] fileData, AliVisibleWatermarkOptions options, int level, int jpeg_quality)
        {
            string str = options.ToOptionsString();

            JnaBuffer str_data = new JnaBuffer();
            jnaBuffer_init(ref str_data);
            // On .NET Core only a few encodings are built in, so the code-page provider must be
            // registered before GetEncoding(936) can succeed.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // The options string, for example "visible:AI Generated Image;mode:pos;…", is encoded
            // with code page 936 rather than UTF-8.
            byte[] byteStr = Encoding.GetEncoding(936).GetBytes(str);
            jnaBuffer_resize(ref str_data, byteStr.Length);
            Marshal.Copy(byteStr, 0, str_data.buf, byteStr.Length);
            str_data.len = byteStr.Length;

            var watermark_data = new JnaBuffer();
            jnaBuffer_init(ref watermark_data);
            jnaBuffer_resize(ref watermark_data, 5);
            long watermarkID = options.WatermarkID;
            // The low 40 bits of the ID go in little-endian order and higher bits are dropped; an
            // ID of 258 gives bytes {2, 1, 0, 0, 0}.
            byte[] byte1 = new byte[5]
            {
                (byte) watermarkID,
                (byte) (watermarkID >> 8),
                (byte) (watermarkID >> 16),
                (byte) (watermarkID >> 24),
                (byte) (watermarkID >> 32)
            };

            Marshal.Copy(byte1, 0, watermark_data.buf, byte1.Length);
            var imageResult = new MemoryStream();
            // Only UnauthorizedAccessException and DirectoryNotFoundException are caught and
            // printed to the console; after either one the method returns the initial empty
            // MemoryStream.
            try
            {
                imageResult = (MemoryStream)ImageProcess(fileData, watermark_data, str_data, level, jpeg_quality);
            }
            catch (UnauthorizedAccessException ex)
            {
                Console.WriteLine("Access denied: " + ex.Message);
            }
            catch (DirectoryNotFoundException ex)
            {
                Console.WriteLine("Directory not found: " + ex.Message);
            }
            jnaBuffer_free(ref watermark_data);
            jnaBuffer_free(ref str_data);
            return imageResult;
        }

        /// <summary>
        /// Redraws the image onto a new bitmap of the same size, writes the text in white at 7
        /// points, and returns PNG bytes rewound to position 0. The font file has to exist next to
        /// the executable, or AddFontFile throws.
        /// </summary>
        public static MemoryStream AddTextWatermark(Stream inputImagePath, string watermarkText)
        {
            string fontFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SourceHanSansCN-Normal.otf");

            PrivateFontCollection pfc = new PrivateFontCollection();

            pfc.AddFontFile(fontFilePath);

            // The input stream has to hold an image GDI+ can decode, or Image.FromStream throws
            // ArgumentException.
            using (Image image = Image.FromStream(inputImagePath))
            using (Bitmap bitmap = new Bitmap(image.Width, image.Height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                graphics.DrawImage(image, 0, 0, image.Width, image.Height);

                // Uses the first family loaded from the font file; the size is in points, the
                // default unit of this Font constructor.
                Font font = new Font(pfc.Families[0], 7);
                Brush brush = new SolidBrush(Color.White); // 设置字体颜色为白色

                StringFormat format = new StringFormat
                {
                    Alignment = StringAlignment.Near, // 水平方向靠左
                    LineAlignment = StringAlignment.Near // 垂直方向靠上
                };

                SizeF textSize = graphics.MeasureString(watermarkText, font);

                // With Near alignment the point is the text's top-left corner; a 1000×500 image
                // puts it at (20, 10).
                float x = image.Width * 0.02f; // X 坐标为图片宽度的 2%
                float y = image.Height * 0.02f; // Y 坐标为图片高度的 2%

                graphics.DrawString(watermarkText, font, brush, new PointF(x, y), format);
                // 将图像保存到内存流
                MemoryStream ms = new MemoryStream();
                // The result is always PNG whatever the input format, and the Seek lets callers
                // read from the start.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Seek(0, SeekOrigin.Begin);
                return ms;
            }
        }
    }

    /// <summary>
    /// Defaults for the visible watermark: gray text "AI Generated Image" at size 10 in "pos" mode,
    /// placed at 10% across and 95% down.
    /// </summary>
    public class AliVisibleWatermarkOptions
    {
        public string Visible { get; set; } = "AI Generated Image";
        public string Mode { get; set; } = "pos";
        public int FontSize { get; set; } = 10;
        public string FontColor { get; set; } = "0x808080";
        public string FontTransparent { get; set; } = "0";
        public float PosX { get; set; } = 0.1f;
        public float PosY { get; set; } = 0.95f;

        /// <summary>
        /// FontPath is fixed here to the font file in the application base directory, the same file
        /// AddTextWatermark loads.
        /// </summary>
        public AliVisibleWatermarkOptions(long watermarkID)
        {
            WatermarkID = watermarkID;
            FontPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SourceHanSansCN-Normal.otf");
        }
        public long WatermarkID { get; set; }
        public int Angle { get; set;}
        public string FontPath { get; set; }
        /// <summary>
        /// Writes nine key:value pairs in a fixed order, with every pair but the last ending in
        /// ';'. PosX and PosY are formatted with the current culture, so the decimal separator
        /// follows the machine's locale.
        /// </summary>
        public string ToOptionsString()
        {
            var sb = new StringBuilder();
            sb.Append("visible").Append(":").Append(Visible).Append(";");
            sb.Append("mode").Append(":").Append(Mode).Append(";");
            sb.Append("fontSize").Append(":").Append(FontSize).Append(";");
            sb.Append("fontColor").Append(":").Append(FontColor).Append(";");
            sb.Append("fontTransparent").Append(":").Append(FontTransparent).Append(";");
            sb.Append("angle").Append(":").Append(Angle).Append(";");
            sb.Append("pos_x").Append(":").Append(PosX).Append(";");
            sb.Append("pos_y").Append(":").Append(PosY).Append(";");
            // fontPath is written last and without a trailing ';'.
            sb.Append("fontPath").Append(":").Append(FontPath);

            return sb.ToString();
        }
    }

}
