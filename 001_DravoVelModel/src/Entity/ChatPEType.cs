/*
 * Lists four PE categories. Their order fixes the underlying values 0 through 3.
 */
namespace DravoVel.Model.Entity
{
    /// <summary>
    /// PE类型：通用问答、通用任务、设备操作、会议
    /// </summary>
    public enum ChatPEType
    {
        CommonUse, Work, Device, Meeting
    }


}
