/*
 * Writes metadata text into an image through the native AIGCExif.dll library. Process copies the
 * image bytes and the UTF-8 text of AliImageMetaDataParameter into native buffers, calls addXMPKV,
 * and copies the native output back into a MemoryStream. All three buffers are freed in a finally
 * block once the output has been read.
 */
using DravoVel.Framework;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;

namespace DravoVel.Model
{
    

    /// <summary>
    /// The extern functions all work on a JnaBuffer passed by ref. Each buffer has to be set up by
    /// jnaBuffer_init before it is resized or used, and released with jnaBuffer_free afterwards.
    /// </summary>
    public class ImageMetadataProcess
    {
        //从AIGCExif.dll中读取下面的函数
        [DllImport(@"AIGCExif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void jnaBuffer_init(ref JnaBuffer obj);

        [DllImport(@"AIGCExif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void jnaBuffer_free(ref JnaBuffer obj);

        [DllImport(@"AIGCExif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int jnaBuffer_alloc(ref JnaBuffer obj, long cap);

        [DllImport(@"AIGCExif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int jnaBuffer_resize(ref JnaBuffer obj, long len);

        [DllImport(@"AIGCExif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int jnaBuffer_writefile(ref JnaBuffer obj, string path, int append);

        [DllImport(@"AIGCExif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int addXMPKV(ref JnaBuffer input_image, ref JnaBuffer key_json_byte, ref JnaBuffer output_image);

        

        /// <summary>
        /// Returns a MemoryStream at position 0 holding the new image, or null after logging when
        /// the native output is empty or has no buffer.
        /// </summary>
        public static MemoryStream Process(byte[] imageBytes, AliImageMetaDataParameter metaData)
        {
            var input_imageByte = new JnaBuffer();
            var output_imageByte = new JnaBuffer();
            var key_json_byte = new JnaBuffer();
            // 初始化 JnaBuffer 对象
            jnaBuffer_init(ref input_imageByte);
            // The output buffer is only initialized here; addXMPKV fills it.
            jnaBuffer_init(ref output_imageByte);
            jnaBuffer_init(ref key_json_byte);

            // The metadata arrives as the semicolon-separated key:value text, for example
            // "ServiceProvider:…;ContentId:c1;Time:…;", encoded as UTF-8.
            var byteData = Encoding.UTF8.GetBytes(metaData.ToParameterString());
            // 设置key_json_byte 
            jnaBuffer_resize(ref key_json_byte, byteData.Length);
            Marshal.Copy(byteData, 0, key_json_byte.buf, byteData.Length);
            // len is set after the copy so the native side reads exactly byteData.Length bytes.
            key_json_byte.len = byteData.Length;

            // The image goes through the same steps as the key buffer: resize, copy the bytes,
            // then record the length.
            jnaBuffer_resize(ref input_imageByte, imageBytes.Length);
            Marshal.Copy(imageBytes, 0, input_imageByte.buf, imageBytes.Length);
            input_imageByte.len = imageBytes.Length;

            // The int returned by addXMPKV is not read; success is judged only from the output
            // buffer below.
            addXMPKV(ref input_imageByte, ref key_json_byte, ref output_imageByte);
            try
            {

                // The output is copied into a managed array before the finally block frees the
                // native memory, so the returned stream does not point at freed memory.
                if (output_imageByte.buf != IntPtr.Zero && output_imageByte.len > 0)
                {
                    // 将数据从非托管内存复制到托管字节数组
                    byte[] imageData = new byte[output_imageByte.len];
                    Marshal.Copy(output_imageByte.buf, imageData, 0, (int)output_imageByte.len);

                    return new MemoryStream(imageData);
                }
                else
                {
                    Logs.Log("JnaBuffer is not properly initialized or is empty for processing image meta data.");
                    return null;
                }
            }
            finally
            {
                // 清理资源
                jnaBuffer_free(ref input_imageByte);
                // Input, key and output buffers are all freed here, on both the return and the
                // null path.
                jnaBuffer_free(ref key_json_byte);
                jnaBuffer_free(ref output_imageByte);
            }

        }

        
    }
}
