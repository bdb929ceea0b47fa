/*
 * Document types a knowledge-base file can have; values count up from 0 in the order listed.
 */
namespace DravoVel.Model.Entity
{
    /// <summary>
    /// 知识库文档类型
    /// </summary>
    public enum DocumentTypeEnum
    {
        Txt,
        Doc,
        Excel,
        Ppt,
        Zip,
        image,
        video,
        sound,
        pdf,
        msg
    }
}
