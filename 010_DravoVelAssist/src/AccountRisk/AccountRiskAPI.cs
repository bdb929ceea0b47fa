/*
 * Sends account-risk requests to two HTTP endpoints and turns their JSON replies into simple
 * results. ApplyUnblock serializes the given model, posts it as JSON, and returns true only when
 * the HTTP call succeeds and the reply's success flag is set. AccountStatus issues a GET and
 * returns the parsed reply under the same conditions, or null otherwise. Both methods block the
 * calling thread on the async request through .Result, and they log exceptions instead of throwing
 * them.
 */
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Assist.Network;
using DravoVel.Model.Entity.AccountRisk;
using System.Text.Json;
using static DravoVel.Model.Entity.AccountRisk.AccountRiskModel;

namespace DravoVel.Assist.AccountRisk;

public class AccountRiskAPI
{
    /// <summary>
    /// Read once, when the class is first used; an empty config value falls back to the built-in
    /// address.
    /// </summary>
    public static readonly string ApplyUnblockUserUrl = string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig.ApplyUnblockUserUrl) ? "http://203.0.113.10:8080/api/enduser/userblacklist/applyUnblockUser" : AppConfiguration.Instance.ParamConfig.ApplyUnblockUserUrl;
    /// <summary>
    /// Resolved the same way as ApplyUnblockUserUrl, once, at type initialization, so later config
    /// changes are not picked up.
    /// </summary>
    public static readonly string AccountStatusUrl = string.IsNullOrEmpty(AppConfiguration.Instance.ParamConfig.AccountStatusUrl) ? "http://203.0.113.10:8080/api/enduser/userblacklist/status" : AppConfiguration.Instance.ParamConfig.AccountStatusUrl;

    public static bool ApplyUnblock(AccountRiskModel data)
    {
        try
        {
            Logs.Log("AccountRiskAPI ApplyUnblock");
            string content = data.SerializeByJsonNet();
            var request = new HttpRequest(ApplyUnblockUserUrl)
            {
                HttpWebRequest =
                {
                    ContentType = "application/json"
                }
            };

            // .Result waits for the post to finish. A faulted task surfaces as an exception that
            // the catch below turns into false.
            var result = request.PostSrtingRequestAsync(content, true).Result;
            if (result.StatusCode == Enums.HttpStatusCode.Success)
            {
                var resultContent = result.Result;
                if(resultContent != null)
                {
                    // System.Text.Json matches property names case-sensitively by default, so the
                    // reply's keys must match AccountRiskResult's member names exactly, for
                    // example success.
                    var response = JsonSerializer.Deserialize<AccountRiskResult>(resultContent);
                    if (response != null && response.success)
                    {
                        Logs.Log("AccountRiskAPI ApplyUnblock success");
                        return true;
                    }
                }
            }

            return false;
        }
        catch (Exception ex)
        {
            Logs.Log($"AccountRiskAPI UploadRiskData Exception:{ex.Message}");
            return false;
        }
    }
    /// <summary>
    /// AccountRiskManager relies on this result and additionally checks evritraId and handleResult
    /// on the returned data.
    /// </summary>
    public static AccountRiskStatusResult AccountStatus()
    {
        try
        {
            Logs.Log("AccountRiskAPI AccountStatus");

            var request = new HttpRequest(AccountStatusUrl);
            var result = request.GetRequestAsync().Result;
            if (result.StatusCode == Enums.HttpStatusCode.Success)
            {
                var resultContent = result.Result;
                if (resultContent != null)
                {
                    var response = JsonSerializer.Deserialize<AccountRiskStatusResult>(resultContent);
                    if (response != null && response.success)
                    {
                        return response;
                    }
                }
            }

            // A failed status, an empty body and success false all return null, so callers cannot
            // tell these cases apart.
            return null;
        }
        catch (Exception ex)
        {
            Logs.Log($"AccountRiskAPI AccountStatus Exception:{ex.Message}");
            return null;
        }
    }
}
