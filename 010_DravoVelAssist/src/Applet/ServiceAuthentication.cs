/*
 * Fetches and caches an AI access token for applets from a token server. GetAiTokenAsync returns
 * the cached token unless one of three things holds: the token expires within a 60-second margin,
 * the caller asks for a new one, or a login event has flagged a user change. In those cases it
 * builds a signed request through GetAITokenAsync, parses the reply and stamps the cache with the
 * current Unix second. The login subscription is registered when Instance is first created, so
 * logins before that point are not seen. Failures give null instead of an exception.
 */
using DravoVel.Assist.CloudService;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using DravoVel.Assist.EvritraId;
using DravoVel.Framework;
using DravoVel.Framework.Notify;

#nullable disable
namespace DravoVel.Assist.Applet;

public class ServiceAuthentication
{
  /// <summary>
  /// Subscribing inside the factory means the handler is registered once, together with the single
  /// instance.
  /// </summary>
  private static readonly Lazy<ServiceAuthentication> lazy = new(() =>
  {

        //订阅account handle的事件，订阅登录登出状态
        EventAggregator.Instance.Subscribe<bool>("Notify_AccountStatus", ChangeUser);

        return new ServiceAuthentication();
  });
  /// <summary>
  /// Static and shared across calls. Logout events, which pass false, leave it untouched.
  /// </summary>
  private static bool isUserchanged = false;
  private static string Url = "/api/m/ai/token/v2";
  private Model.Data.Resp.AppletAiTokenResp<Model.Data.Resp.DataConent> _aiToken;

  public static ServiceAuthentication Instance => lazy.Value;

  /// <summary>
  /// Only a login, true, marks a change. A false value is ignored.
  /// </summary>
  public static void ChangeUser(bool islogin)
  {
      if (islogin)
      {
          isUserchanged = true;
      }
  }

  public async Task<Model.Data.Resp.AppletAiTokenResp<Model.Data.Resp.DataConent>> GetAiTokenAsync(bool needNew = false)
  {
    //调用SDK返回AiToken缓存
    if (IsAiTokenInvalidate(_aiToken, 60) || needNew || isUserchanged)
    {
        Model.Data.Resp.AppletAiTokenResp<Model.Data.Resp.DataConent> response = JsonSerializeAssist.DeserializeByJsonNet<Model.Data.Resp.AppletAiTokenResp<Model.Data.Resp.DataConent>>(await GetAITokenAsync(AccountManager.Token, AccountManager.UserName));
        // Any code other than 10000 counts as failure. The previous cache and the user-change flag
        // then stay as they were, so the next call tries again.
        if (response == null || response.Code != 10000 || response.Data == null)
        {
            Logs.Log("GetAITokenAsync Get new AiToken failed");
            return null;
        }
        Logs.Log("GetAITokenAsync Get new AiToken success");
        // The user change counts as handled only once the new user's token is in hand.
        isUserchanged = false;
        _aiToken = response;
        // Records the fetch time so IsAiTokenInvalidate can compare the token's age with
        // ExpiresIn.
        _aiToken.Data.CurrentSecond = GetNowSecond();
    }
    return _aiToken;
  }

  private async Task<string> GetAITokenAsync(string token, string username)
  {
    // Without a login token no request is sent, and an empty string is returned.
    if (string.IsNullOrEmpty(token))
      return string.Empty;
    string lspcAppid = CommonInfoProd.AppID;
    string guid = Guid.NewGuid().ToString();
    string realm = CommonInfoProd.REALM;
    string realusername = username;
    string timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
    string version = "1.0";
    string str = "-";
    string lpsust = token;
    // The signed fields mirror the request body below. The signature uses the key sign_type, while
    // the body sends signType and adds sign itself, which is not part of the signed set.
    var dictionary = new Dictionary<string, string>()
    {
      {
        "lpsust",
        lpsust
      },
      {
        "realm",
        realm
      },
      {
        "clientVersion",
        str
      },
      {
        "hashSn",
        str
      },
      {
        "evritraId",
        str
      },
      {
        "realusername",
        realusername
      },
      {
        "uuid",
        str
      },
      {
        "appId",
        lspcAppid
      },
      {
        "nonce",
        guid
      },
      {
        "sign_type",
        CommonInfoProd.SignType
      },
      {
        "timestamp",
        timestamp
      },
      {
        "version",
        version
      }
    };
    string sign = SignatureAlgorithm.Sign(dictionary, CommonInfoProd.PrivateKey);

    string content = JsonConvert.SerializeObject(new
    {
      lpsust = lpsust,
      realm = realm,
      clientVersion = str,
      hashSn = str,
      evritraId = str,
      realusername = realusername,
      uuid = str,
      appId = lspcAppid,
      nonce = guid,
      sign = sign,
      signType = CommonInfoProd.SignType,
      timestamp = timestamp,
      version = version
    }, Formatting.Indented);
    string response = string.Empty;
    try
    {
      // Network errors are logged and leave an empty string, which is the same result a missing
      // token gives.
      response = await HttpClientWrapper.Post(CommonInfoProd.XiaotianAiTokenServer + Url, content);
    }
    catch (Exception ex)
    {
      Logs.Log("GetAITokenAsync failed exception message : " + ex.Message);
    }
    return response;
  }

  private bool IsAiTokenInvalidate(Model.Data.Resp.AppletAiTokenResp<Model.Data.Resp.DataConent> token, int buffer)
  {
    long nowSecond = GetNowSecond();
    // Example: a token fetched at second 1000 with ExpiresIn 3600 is still valid at second 4659,
    // because 4659-1000-60 = 3599. From second 4660 on, 3600 >= 3600 and the token counts as
    // expired.
    if (token == null || token.Data == null || nowSecond - token.Data.CurrentSecond - (long) buffer >= token.Data.ExpiresIn)
    {
      Logs.Log("IsAiTokenInvalidate cached token invalid need get new token");
      return true;
    }
    Logs.Log("IsAiTokenInvalidate cached token valid indate");
    return false;
  }

  private long GetNowSecond()
  {
    // Whole seconds since the Unix epoch in UTC, with the fraction truncated by the cast.
    return (long) (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
  }
}
