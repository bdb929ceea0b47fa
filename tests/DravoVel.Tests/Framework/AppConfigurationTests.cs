/*
 * Tests AppConfiguration's singleton against client.conf and JSON files. Written settings must
 * reach the file and come back through both Read and ReadConfigToMemory. A missing key must give
 * the caller's default. A value read directly is cut, while TkForToast is kept whole in memory. A
 * parameter file that is not JSON gives null, and an empty one leaves the loaded settings in
 * place.
 */
using DravoVel.Framework.Configuration;

namespace DravoVel.Tests.Framework;

// client.conf goes through the kernel32 stand-in (stubs/kernel32).
public class AppConfigurationTests
{
    [Fact]
    public void Settings_are_written_to_client_conf_and_read_back_into_memory()
    {
        var config = AppConfiguration.Instance;
        config.ReadConfigToMemory();

        // The value alternates between 61 and 62, so the write always changes what is stored,
        // whatever an earlier run left behind.
        var speed = config.VoiceSpeed == 61 ? 62 : 61;
        config.VoiceSpeed = speed;
        Assert.Contains($"VoiceSpeed={speed}", File.ReadAllText(config.AppdataPath));
        Assert.Equal(speed.ToString(), config.Read("SettingView", "VoiceSpeed"));

        var voice = Guid.NewGuid().ToString("N");
        AppConfiguration.WritePrivateProfileString("SettingView", "VoiceId", voice, config.AppdataPath);
        config.ReadConfigToMemory();
        Assert.Equal(voice, config.VoiceId);
    }

    [Fact]
    public void Missing_keys_give_the_default_and_long_values_are_cut_except_the_toast_token()
    {
        var config = AppConfiguration.Instance;
        config.ReadConfigToMemory();
        Assert.Equal("fallback", config.Read("SettingView", "NoSuchKey", "fallback"));

        var token = Guid.NewGuid().ToString("N") + new string('t', 600);
        AppConfiguration.WritePrivateProfileString("User", "TkForToast", token, config.AppdataPath);
        // Read returns only the first 254 characters of the stored token, while ReadConfigToMemory
        // below must keep the whole value.
        Assert.Equal(token[..254], config.Read("User", "TkForToast"));
        config.ReadConfigToMemory();
        Assert.Equal(token, config.TkForToast);
    }

    [Fact]
    public void ReadFile_gives_default_for_a_file_that_is_not_json_and_an_empty_param_json_keeps_the_settings()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(path, "{\"UrlCsf\":\"http://127.0.0.1:1/csf\"}");
        Assert.Equal("http://127.0.0.1:1/csf", AppConfiguration.Instance.ReadFile<ParamConfiguration>(path).UrlCsf);

        File.WriteAllText(path, "not json");
        Assert.Null(AppConfiguration.Instance.ReadFile<ParamConfiguration>(path));
        File.Delete(path);

        var config = AppConfiguration.Instance;
        var param = config.ParamConfig;
        // The base folder may not exist yet in the fresh data folder. The empty file is deleted in
        // finally so it cannot affect other tests.
        Directory.CreateDirectory(config.BasePath);
        File.WriteAllText(config.ParamPath, "");
        try { config.ReadConfigToMemory(); }
        finally { File.Delete(config.ParamPath); }
        // Same compares references: an empty file must leave the already loaded ParamConfiguration
        // object in place.
        Assert.Same(param, config.ParamConfig);
    }
}
