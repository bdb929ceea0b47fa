namespace DravoVel.ViewModel.Global
{
    /// <summary>
    /// 知识库子文件夹信息
    /// </summary>
    public class KnowBaseDirectoryInfo
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string LastWriteTime { get; set; }
    }

    /// <summary>
    /// 文档解析状态（KnowledgeModel.DocumentStatus）
    /// </summary>
    public enum DOCUMENTPARSESTATUS
    {
        DOCUMENTWAITTING = 0,   // 等待解析
        DOCUMENTPARSING = 1,    // 解析中
        DOCUMENTPARSED = 2,     // 解析完成
        DOCUMENTANALYSEFAIL = 3 // 解析失败
    }
}
