namespace DravoVel.Assist.CloudVoice.STTConvertText;

public interface ISTTConvertTextService
{
    event Action<string> ResponseMessageNoticeEvent;

    event Action OnCloseNoticeEvent;

    /// <summary>
    /// 开始视频云转文本
    /// </summary>
    /// <returns></returns>
    Task<bool> StartVideo();

    /// <summary>
    /// 传递视频流
    /// </summary>
    /// <param name="videoByte"></param>
    /// <returns></returns>
    bool SendVideoData(byte[] videoByte);

    /// <summary>
    /// 结束视频云转文本
    /// </summary>
    /// <returns></returns>
    Task<bool> StopVideo();
}

/// <summary>
/// The order of the members fixes their numeric values, so inserting one in the middle changes any
/// stored or passed number.
/// </summary>
public enum STTType
{
    VideoEvritra,
    XF,
}
