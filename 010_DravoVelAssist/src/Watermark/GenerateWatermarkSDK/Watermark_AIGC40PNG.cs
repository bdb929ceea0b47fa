/*
 * Wraps a native watermark library. It writes the low five bytes of an id into a native input
 * buffer and asks the library to render a watermark image with the given size, scale and alpha. It
 * then copies the result into a managed MemoryStream. Both native buffers are initialised before
 * use and freed once the bytes have been copied out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace DravoVel.Assist.Watermark.GenerateWatermarkSDK
{
    public class Watermark_AIGC40PNG
    {
        /// <summary>
        /// JnaBuffer is passed by ref so the native side can set its buf pointer and len fields.
        /// </summary>
        [DllImport("watermark_AIGC40PNG0122ALIYUN108.dll", CallingConvention = CallingConvention.Cdecl)]
        static private extern void jnaBuffer_init(ref JnaBuffer obj);

        [DllImport("watermark_AIGC40PNG0122ALIYUN108.dll", CallingConvention = CallingConvention.Cdecl)]
        static private extern void jnaBuffer_free(ref JnaBuffer obj);

        [DllImport("watermark_AIGC40PNG0122ALIYUN108.dll", CallingConvention = CallingConvention.Cdecl)]
        static private extern int jnaBuffer_alloc(ref JnaBuffer obj, long cap);

        [DllImport("watermark_AIGC40PNG0122ALIYUN108.dll", CallingConvention = CallingConvention.Cdecl)]
        static private extern int jnaBuffer_resize(ref JnaBuffer obj, long len);

        [DllImport("watermark_AIGC40PNG0122ALIYUN108.dll", CallingConvention = CallingConvention.Cdecl)]
        static private extern int embed_watermark_AIGC40PNG0122ALIYUN(ref JnaBuffer watermarkBits,
            float scale, int width, int height, int afa, ref JnaBuffer outputImageByte);

        /// <summary>
        /// Copies len bytes from the native pointer and writes them to filePath. It throws when
        /// there is no pointer or the length is zero.
        /// </summary>
        private static void WriteToFile(JnaBuffer outputImageByte, string filePath)
        {
            if (outputImageByte.buf != IntPtr.Zero && outputImageByte.len > 0)
            {
                byte[] bytes = new byte[outputImageByte.len];
                Marshal.Copy(outputImageByte.buf, bytes, 0, (int)outputImageByte.len);
                File.WriteAllBytes(filePath, bytes);
            }
            else
            {
                throw new InvalidOperationException("outputImageByte is not properly initialized or is empty.");
            }
        }

        /// <summary>
        /// Same copy as WriteToFile, but the bytes go into a new MemoryStream, which starts at
        /// position 0 and can be read directly.
        /// </summary>
        private static MemoryStream WriteToMemory(JnaBuffer outputImageByte)
        {
            if (outputImageByte.buf != IntPtr.Zero && outputImageByte.len > 0)
            {
                byte[] bytes = new byte[outputImageByte.len];
                Marshal.Copy(outputImageByte.buf, bytes, 0, (int)outputImageByte.len);
                return new MemoryStream(bytes);
            }
            throw new InvalidOperationException("outputImageByte is not properly initialized or is empty.");
        }

        /// <summary>
        /// If the native call returns nonzero, the result is an empty MemoryStream, so callers
        /// detect failure by checking Length.
        /// </summary>
        public static Stream GenerateWatermarkIMG(ulong id,
            int width = 600, int height = 600, int scale = 1, int alpha = 8, string outputImgPath = "")
        {
            // Initial watermark buffer and image buffer.
            JnaBuffer watermarkBits = new JnaBuffer();
            jnaBuffer_init(ref watermarkBits);
            // Sized to five bytes, matching the id bytes written below.
            var resultJna = jnaBuffer_resize(ref watermarkBits, 5);

            // 输出图片
            JnaBuffer outputImageByte = new JnaBuffer();
            jnaBuffer_init(ref outputImageByte);
            ulong integerValue = id;
            byte[] byteArray = new byte[5];
            // Splits the low 40 bits little-endian: id 0x0102030405 gives the bytes 05 04 03 02
            // 01. Any bits above 40 are dropped.
            byteArray[0] = (byte)(integerValue & 0xFF);
            byteArray[1] = (byte)((integerValue >> 8) & 0xFF);
            byteArray[2] = (byte)((integerValue >> 16) & 0xFF);
            byteArray[3] = (byte)((integerValue >> 24) & 0xFF);
            byteArray[4] = (byte)((integerValue >> 32) & 0xFF);

            Marshal.Copy(byteArray, 0, watermarkBits.buf, byteArray.Length);

            Stopwatch sw = new Stopwatch();

            // embed the watermark with config parameter
            float scaleValue = scale;
            sw.Start();
            // A return value of 0 counts as success below; the elapsed time is only printed to the
            // console.
            int ret = embed_watermark_AIGC40PNG0122ALIYUN(ref watermarkBits, scaleValue, width, height, alpha, ref outputImageByte);
            sw.Stop();
            Console.WriteLine($"One time: {sw.Elapsed.TotalSeconds:f2}");

            // 创建一个MemoryStream对象
            Stream stream = new MemoryStream();
            if (ret == 0)
            {
                // The copy into a managed array happens before the free calls below, so the
                // returned stream does not depend on native memory.
                stream = WriteToMemory(outputImageByte);
            }

            // release the jnbuffer
            jnaBuffer_free(ref watermarkBits);
            jnaBuffer_free(ref outputImageByte);

            
            return stream;
        }

    }

}
