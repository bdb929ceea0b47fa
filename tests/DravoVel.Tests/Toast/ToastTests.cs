/*
 * Builds a per-process temp folder holding client.conf and param.json and starts an HttpListener
 * on a free loopback port that answers apply-status requests. It then points LocalConfig's private
 * paths at those files by reflection and calls ReadConfigForToast once. ToastTests shares this
 * fixture through IClassFixture, so its tests check the result of that single read. The
 * command-line test swaps Environment's private argument array and restores it afterwards.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using DravoVel.TostNotification;

namespace DravoVel.Tests.Toast
{
    /// <summary>
    /// The toast's config paths point at a temp folder (not the shared LocalApplicationData, which other tests use)
    /// holding client.conf, as the main program leaves it, and a param.json whose ApplyStatusUrl leads to a loopback
    /// stand-in of the apply-status service; then the toast reads its config once, as its window does on start.
    /// </summary>
    public class ToastFixture : IDisposable
    {
        /// <summary>
        /// The token and ApprovedId are written into client.conf and checked again by the listener.
        /// RejectedId is known only to the listener's table.
        /// </summary>
        public const string Token = "tk-5f1c", ApprovedId = "13800000001", RejectedId = "13800000002";
        /// <summary>
        /// The process id keeps test runs that overlap from sharing a folder.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "dravovel-toast-" + Environment.ProcessId);
        public string ConfPath => Path.Combine(Root, "client.conf");
        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, string> _statusById = new() { [ApprovedId] = "APPROVED", [RejectedId] = "REJECTED" };

        public ToastFixture()
        {
            // Binding to port 0 makes the system pick a free port. The probe is stopped so the
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            // Serve runs in the background until the listener stops. Its task is deliberately
            // discarded.
            _ = Serve();

            Directory.CreateDirectory(Root);
            // ReadConfigForToast reads the token from the [User] section and the applied id from
            // the [SettingView] section.
            File.WriteAllText(ConfPath, $"[User]\r\nTkForToast={Token}\r\n[SettingView]\r\nApplyEvritraId={ApprovedId}\r\n");
            File.WriteAllText(Path.Combine(Root, "param.json"), $"{{\"ApplyStatusUrl\":\"http://127.0.0.1:{port}/api/openBetaTest/getApplyStatus\"}}");
            // Both paths must be redirected before ReadConfigForToast, or it would read the shared
            // config location.
            typeof(LocalConfig).GetField("basePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(LocalConfig.Instance, ConfPath);
            typeof(LocalConfig).GetProperty("ParamPath").SetValue(LocalConfig.Instance, Path.Combine(Root, "param.json"));
            LocalConfig.Instance.ReadConfigForToast();
        }

        /// <summary>Stand-in service: the status applied for under the "phone" header, for the right token only.</summary>
        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                // Once Dispose stops the listener, GetContextAsync throws, and returning here ends
                // the loop.
                try { ctx = await _listener.GetContextAsync(); } catch { return; }
                var req = ctx.Request;
                // Both the token and a known "phone" header are required. A missing phone header
                // is coalesced to "" because ContainsKey throws on null.
                bool ok = req.Headers["token"] == Token && _statusById.ContainsKey(req.Headers["phone"] ?? "");
                var body = Encoding.UTF8.GetBytes(ok
                    ? $"{{\"success\":true,\"data\":{{\"openBetaTestApplyStatus\":\"{_statusById[req.Headers["phone"]]}\"}}}}"
                    : "{\"success\":false,\"data\":null}");
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(body);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            // An IOException while deleting is ignored so the listener is still stopped.
            try { Directory.Delete(Root, true); } catch (IOException) { }
            _listener.Stop();
        }
    }

    public class ToastTests : IClassFixture<ToastFixture>
    {
        readonly ToastFixture _fx;
        public ToastTests(ToastFixture fx) => _fx = fx;

        [Fact]
        public void CommandLine_EachKnownKeyTakesTheArgumentAfterIt()
        {
            // GetCommandLineArgs returns the contents of this private static field, so replacing
            // it changes what EntryPoint sees. The saved copy is restored in finally.
            var args = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static);
            var saved = Environment.GetCommandLineArgs();
            args.SetValue(null, new[] { "DravoVel.TostNotification.exe", "stray", "-PublicBeta", "-CommonCom", "hello", "-PublicBeta", "approved!", "-CommonCom" });
            try
            {
                var list = (List<CommandLineData>)typeof(EntryPoint).GetMethod("GetCommandLineArgs", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                // Expected: "stray" is ignored, and a -PublicBeta followed by another key gives no
                // entry. A trailing -CommonCom with nothing after it gives none either. Entries
                // appear in the order their values are met.
                Assert.Equal(new[] { "-CommonCom=hello", "-PublicBeta=approved!" }, list.Select(c => c.Key + "=" + c.Value));
            }
            finally
            {
                args.SetValue(null, saved);
            }
        }

        [Fact]
        public void Config_ReadsTokenAndAppliedId_AndBlanksTheToken()
        {
            Assert.Equal(ToastFixture.Token, LocalConfig.Instance.tokenForToast);
            Assert.Equal(ToastFixture.ApprovedId, LocalConfig.Instance.appliedId);
            // After reading, the token no longer appears in client.conf.
            Assert.DoesNotContain(ToastFixture.Token, File.ReadAllText(_fx.ConfPath));
        }

        [Fact]
        public void ApplyStatus_IsAskedAtApplyStatusUrl_WithTheReadTokenAndId()
        {
            // ApprovedId and RejectedId map to APPROVED and REJECTED through the listener's table.
            Assert.Equal(ApplyStatus.APPROVED, HttpHelper.GetApplyStatus(LocalConfig.Instance.appliedId, LocalConfig.Instance.tokenForToast));
            Assert.Equal(ApplyStatus.REJECTED, HttpHelper.GetApplyStatus(ToastFixture.RejectedId, LocalConfig.Instance.tokenForToast));
        }

        [Fact]
        public void ApplyStatus_UnsuccessfulAnswer_GivesNotEnabled()
        {
            // A wrong token gets success:false, which maps to NOT_ENABLED.
            Assert.Equal(ApplyStatus.NOT_ENABLED, HttpHelper.GetApplyStatus(ToastFixture.ApprovedId, "wrong-token"));
        }
    }
}
