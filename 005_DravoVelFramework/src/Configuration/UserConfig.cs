/*
 * Holds in-memory values exposed through AppConfiguration.UserConfigModel; nothing in
 * AppConfiguration loads or saves this object.
 */
namespace DravoVel.Framework.Configuration
{
    /// <summary>
    /// ------------本地配置信息------------
    /// </summary>
    public class UserConfig
    {
        #region virtual assist
        public string VideoToken { get; set; }
        public long VideoTokenTimestamp { get; set; }

        public string VideoTokenDateTime { get; set; }
        #endregion
    }
}
