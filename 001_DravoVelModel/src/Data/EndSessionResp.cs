/*
 * Carries the "id" string that the JSON reply returns for a newly created session.
 */
using System.Text.Json.Serialization;

namespace DravoVel.Model.Data
{
    public class EndSessionResp
    {
        //id：表示本次已新建会话的id（通过此id可以进行历史会话创建时间、标题等信息的查询（暂未实现））
        [JsonPropertyName("id")]
        public string Id { get; set; }
    }


}
