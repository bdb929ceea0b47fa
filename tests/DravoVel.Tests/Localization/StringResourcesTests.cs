/*
 * Scans every .cs and .xaml file under the solution root for StringResources.<key> references and
 * requires each referenced property to return non-blank text while Culture is zh-CN. It also
 * passes groups of resource values to a theory that requires each group to be non-null and free of
 * duplicates. The first test changes the static StringResources.Culture and sets it back to null
 * in finally, so later tests read resources under the default culture again.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using DravoVel.Localization;

namespace DravoVel.Tests.Localization;

public class StringResourcesTests
{
    [Fact]
    public void Gives_text_for_every_key_the_code_reads_under_the_culture_the_app_sets()
    {
        // Walks up from the test output folder until DravoVel.sln appears. If no parent folder
        // holds it, Parent becomes null at the file-system root and the next FullName access
        // throws.
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "DravoVel.sln")))
        {
            root = root.Parent!;
        }

        // C# reads StringResources.<key>, XAML {x:Static loc:StringResources.<key>}; 006 itself and build output are skipped.
        var keys = Directory.EnumerateFiles(root.FullName, "*", SearchOption.AllDirectories)
            .Where(f => f.EndsWith(".cs") || f.EndsWith(".xaml"))
            .Where(f => !Path.GetRelativePath(root.FullName, f).Split(Path.DirectorySeparatorChar)
                .Any(d => d is "006_DravoVelLocalization" or "bin" or "obj"))
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"\bStringResources\.(\w+)").Select(m => m.Groups[1].Value))
            .Where(k => k is not (nameof(StringResources.Culture) or nameof(StringResources.ResourceManager)))
            .Distinct()
            .ToList();
        try
        {
            // CultureInfoManager sets zh-CN; with only the neutral resx the text falls back to it.
            StringResources.Culture = new CultureInfo("zh-CN");
            // Without this check, a scan that matched nothing would let Assert.All pass with no
            // keys tested.
            Assert.NotEmpty(keys);
            // GetProperty returns null for a key with no public property, so a misspelt reference
            // fails just as blank text does. The key is passed as the failure message.
            Assert.All(keys, k => Assert.False(string.IsNullOrWhiteSpace(typeof(StringResources).GetProperty(k)?.GetValue(null) as string), k));
        }
        finally
        {
            // Clearing the culture keeps zh-CN from leaking into other tests that read
            // StringResources.
            StringResources.Culture = null;
        }
    }

    // Each group is compared against one value in the code (switch, if/else chains, Equals).
    public static TheoryData<string[]> ComparedGroups => new()
    {
        new[] { StringResources.ChatTemplate_CommonUse, StringResources.ChatTemplate_WorkAssitant, StringResources.ChatTemplate_DeviceControl,
            StringResources.ChatTemplate_Service, StringResources.ChatTemplate_Meeting_Tools },
        new[] { StringResources.ChatTemplate_Ultimate_Performance, StringResources.ChatTemplate_Ultimate_Performance_BatteryEnergy,
            StringResources.ChatTemplate_Ultimate_Performance_BatteryFastCharging, StringResources.ChatTemplate_Open_Machine,
            StringResources.ChatTemplate_SoftEyeProtection, StringResources.InputBox_SetDesktopWallpaperTip },
        new[] { StringResources.ChatTemplate_DocumentSummary, StringResources.ChatTemplate_DocumentPolishing, StringResources.ChatTemplate_CommercialTranslation,
            StringResources.ChatTemplate_DocumentContinuation, StringResources.ChatTemplate_MailDigest, StringResources.ChatTemplate_Painter_Master },
        new[] { StringResources.Feedback_MisunderstaProblem, StringResources.Feedback_IncorrectAnswer, StringResources.Feedback_MisunderstaContext,
            StringResources.Feedback_IllegalInformationPresent },
        new[] { StringResources.AIPading_Assistant, StringResources.Work_Assistant, StringResources.Device_Assistant,
            StringResources.Work_Assistant_Ranslate_Passage, StringResources.General_QA_Assistant_Des },
        new[] { StringResources.Disk_Shop_JumpBaiyingService, StringResources.Disk_Online, StringResources.Disk_Shop_BaiYingService_DownloadPrefix },
        new[] { StringResources.Text_PlaceHolder, StringResources.Cloud_Text_PlaceHolder, StringResources.InputBox_SetDesktopWallpaperTip,
            StringResources.TextInputTip_Document, StringResources.TextInputTip_Email_Summary, StringResources.TextInputTip_ConferenceSummary,
            StringResources.TextInputTip_DocumentPolishing },
    };

    /// <summary>
    /// Groups are checked one at a time, so a value such as InputBox_SetDesktopWallpaperTip may
    /// appear in two groups without failing.
    /// </summary>
    [Theory]
    [MemberData(nameof(ComparedGroups))]
    public void Values_the_code_compares_are_distinct(string[] values)
    {
        Assert.All(values, Assert.NotNull);
        // The distinct count equals the length only when no two strings in the group are equal.
        // For example, if two of the five template names had the same text, Distinct would give 4
        // and the test would fail.
        Assert.Equal(values.Length, values.Distinct().Count());
    }
}
