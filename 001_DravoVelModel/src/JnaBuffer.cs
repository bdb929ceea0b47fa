using System;
using System.Runtime.InteropServices;

namespace DravoVel.Model
{
    /// <summary>
    /// Sequential layout mirrors a native struct field by field; changing the order or type of any
    /// field misaligns the memory that is shared with it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct JnaBuffer
    {
        /// <summary>
        /// 缓冲区
        /// </summary>
        public IntPtr buf;
        //偏移值
        public long off;
        /// 当前长度置为0
        public long len;
        /// 缓冲区总长度
        public long cap;
        /// 内存已修改标志
        public long md;
        /// 「保留字段，为了兼容算法中对象结构体而补充」
        public long fd;
        /// 是否只读  值非0是只读
        public Int32 ro;
    }
}
