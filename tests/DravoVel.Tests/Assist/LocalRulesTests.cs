/*
 * Checks rules that run without any server: the RSA request signature, feature toggles read from
 * the feature file, file-size limits and SHA-256 hashing, and the phone, email, QQ and WeChat
 * contact checks. The file tests write real files, the configured feature file and a temporary
 * folder, and remove them in finally blocks whatever the outcome.
 */
using System.Security.Cryptography;
using System.Text;
using DravoVel.Assist.CloudService;
using DravoVel.Assist.FeatureConfig;
using DravoVel.Assist.FeedBack;
using DravoVel.Assist.LocalFile;
using DravoVel.Framework.Configuration;
using DravoVel.Model.Entity.Feature;

namespace DravoVel.Tests.Assist;

public class LocalRulesTests
{
    [Fact]
    public void Request_signature_is_SHA256withRSA_over_the_key_sorted_query()
    {
        using var rsa = RSA.Create(2048);
        var key = Convert.ToBase64String(rsa.ExportPkcs8PrivateKey());

        // The keys go in as timestamp, appId, nonce. The signature must verify over them sorted by
        // key, appId=app&nonce=n1&timestamp=1700000000, with SHA-256 and PKCS#1 v1.5 padding,
        // signed with a Base64 PKCS#8 private key.
        var sign = SignatureAlgorithm.Sign(new Dictionary<string, string> { { "timestamp", "1700000000" }, { "appId", "app" }, { "nonce", "n1" } }, key);

        var signed = Encoding.UTF8.GetBytes("appId=app&nonce=n1&timestamp=1700000000");
        Assert.True(rsa.VerifyData(signed, Convert.FromBase64String(sign), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
    }

    [Fact]
    public void Feature_toggles_saved_to_the_feature_file_are_read_back_and_applied()
    {
        var path = AppConfiguration.Instance.FeatureFuncConfigPath;
        var model = new FeatureConfigModel
        {
            Success = true,
            Data = new()
            {
                new FeatureModel { MachineName = "no-such-machine-family", IsContain = true },
                new FeatureModel { PERemoveModelList = new() { new PERemoveModel { SumType = "Service" }, new PERemoveModel { SumType = "Office", LittleTypeList = new() { "PPT" } } } },
            },
        };
        try
        {
            Assert.True(FileHelper.SaveFile(model, path));
            var helper = FeatureConfigHelper.GetInstance();
            helper.Init();

            Assert.Equal(2, helper.FeatureFunc.Data.Count);
            // No entry names this machine, so the entry without a machine name applies.
            Assert.False(helper.FeatureFunc.Data[0].IsEffect);
            Assert.True(helper.FeatureFunc.Data[1].IsEffect);
            // The Service entry has no sub-type list and gives true, while the Office entry lists
            // only PPT and gives false for Office as a whole.
            Assert.True(helper.InitPE("Service"));
            Assert.False(helper.InitPE("Office"));
        }
        finally
        {
            // The feature file sits at the app's configured path, so it is removed to keep later
            // tests and runs from reading it.
            File.Delete(path);
        }
    }

    [Fact]
    public void File_size_limits_round_down_to_whole_megabytes_and_sha256_is_lowercase_hex()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            string Sized(string name, long bytes)
            {
                var file = Path.Combine(dir, name);
                using var stream = File.Create(file);
                stream.SetLength(bytes);
                return file;
            }
            const long MB = 1024 * 1024;
            // Sizes round down to whole megabytes: 11 MB counts as 11 and is over 10, while one
            // byte less is 10.99 MB, taken as 10, and is not over.
            Assert.True(FileHelper.IsFileSizeGreaterThan10MB(Sized("11.bin", 11 * MB)));
            Assert.False(FileHelper.IsFileSizeGreaterThan10MB(Sized("10.9.bin", 11 * MB - 1)));
            // This check turns at 500 MB: 501 MB is over, and 501 MB less one byte counts as 500
            // and is not.
            Assert.True(FileHelper.IsFileSizeGreaterThan100MB(Sized("501.bin", 501 * MB)));
            Assert.False(FileHelper.IsFileSizeGreaterThan100MB(Sized("500.9.bin", 501 * MB - 1)));
            // A missing file counts as over the limit.
            Assert.True(FileHelper.IsFileSizeGreaterThan10MB(Path.Combine(dir, "missing.bin")));

            var abc = Path.Combine(dir, "abc.txt");
            File.WriteAllText(abc, "abc");
            // The expected value is the standard SHA-256 of "abc", written as lowercase hex.
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", FileHelper.CalculateSHA256(abc));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// Each field gets one passing row and failing rows that each break one thing: a phone with 10
    /// digits or starting with 2, a QQ number with a leading zero or only four digits, a WeChat id
    /// starting with a digit or of only five characters, and an email whose domain has no dot.
    /// </summary>
    [Theory]
    [InlineData("phone", "13800138000", true)]
    [InlineData("phone", "23800138000", false)]
    [InlineData("phone", "1380013800", false)]
    [InlineData("email", "a.b+c@example-mail.com", true)]
    [InlineData("email", "a@b", false)]
    [InlineData("qq", "10001", true)]
    [InlineData("qq", "01234", false)]
    [InlineData("qq", "1234", false)]
    [InlineData("wechat", "wx_user-1", true)]
    [InlineData("wechat", "1wxuser", false)]
    [InlineData("wechat", "wx123", false)]
    public void Contact_rules_sort_phone_email_qq_and_wechat(string kind, string input, bool expected)
    {
        // Any kind other than phone, email or qq goes to the WeChat check.
        var actual = kind switch
        {
            "phone" => input.IsValidatePhoneNumber(),
            "email" => input.IsEmail(),
            "qq" => input.IsQQ(),
            _ => input.IsWeChat(),
        };
        Assert.Equal(expected, actual);
    }
}
