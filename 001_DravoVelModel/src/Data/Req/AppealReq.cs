/*
 * Unblock appeal body holding a reason and a phone number, serialized under the C# property names.
 */
namespace DravoVel.Model.Data.Req
{
    /// <summary>
    /// 封号申诉请求（ApplyUnblockUser）
    /// </summary>
    public class AppealReq
    {
        public string ApplyReason { get; set; }

        public string Phone { get; set; }
    }
}
