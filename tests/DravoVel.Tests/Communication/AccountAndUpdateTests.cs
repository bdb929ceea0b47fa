/*
 * Runs two tests against the service process shared through the "Service" collection fixture. The
 * first registers a native callback for seal notices and writes a BLOCK status into the fixture's
 * account file. It then sets the LID and expects the notice, the same result from the query, and
 * PROCESSING once an appeal is sent. Afterwards it deletes the file and sends an empty LID. The
 * second registers an UpdateHandel and unregisters the service-side handle as a cancel would. It
 * then expects a check started from settings to still end with "CheckUpdate Finish" and an update.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using DravoVel.Communication.Service;
using DravoVel.Framework;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Req;
using DravoVel.Model.Data.Resp;
using DravoVel.Model.Entity;
using DravoVel.ViewModel.ViewModel.Update;

namespace DravoVel.Tests.Communication
{
    /// <summary>
    /// The sealed-account path and the update check after a cancel, against the service stand-in.
    /// </summary>
    [Collection("Service")]
    public class AccountAndUpdateTests(ServiceStandIn service)
    {
        // Native code keeps calling the handler, so it stays referenced.
        static readonly List<Pipe_CallBack> Handlers = new();

        [Fact]
        public async Task A_sealed_account_is_told_at_sign_in_and_its_appeal_is_processing()
        {
            var notices = new BlockingCollection<string>();
            Pipe_CallBack handler = ptr => notices.Add(Marshal.PtrToStringUTF8(ptr));
            lock (Handlers)
                Handlers.Add(handler);
            Assert.True(await MainServiceCommandControl.RegisterSealAccountAsync(handler));
            // The status file must be in place before the LID is set, because the notice is
            // expected as a result of setting the LID.
            File.WriteAllText(service.AccountStatus, "{\"evritraId\":\"42\",\"handleResult\":\"BLOCK\"}");
            try
            {
                Assert.True(await MainServiceCommandControl.AccountSetLIDAsync(new BaseReq { Lid = "42" }.SerializeByJsonNet()));

                // The notice arrives on a native callback thread, so TryTake waits up to 5 seconds
                // for it.
                Assert.True(notices.TryTake(out var notice, 5000));
                Assert.Equal("BLOCK", notice.DeserializeByJsonNet<BaseResp<AppealResp>>().Data.HandleResult);
                Assert.Equal("BLOCK", (await MainServiceCommandControl.GetIfSealAccount()).DeserializeByJsonNet<BaseResp<AppealResp>>().Data.HandleResult);
                var appeal = await MainServiceCommandControl.SubmitAppealAsync(new AppealReq { ApplyReason = "not me", Phone = "123" }.SerializeByJsonNet());
                Assert.True(appeal.DeserializeByJsonNet<BaseResp<ResultResp>>().Data.Result);
                Assert.Equal("PROCESSING", (await MainServiceCommandControl.GetIfSealAccount()).DeserializeByJsonNet<BaseResp<AppealResp>>().Data.HandleProgress);
            }
            finally
            {
                File.Delete(service.AccountStatus);
                // An empty BaseReq is sent to undo the LID set above, so later tests in the
                // collection do not start with it.
                await MainServiceCommandControl.AccountSetLIDAsync(new BaseReq().SerializeByJsonNet());
            }
        }

        [Fact]
        public async Task A_check_from_settings_after_a_cancel_still_gets_its_status()
        {
            var update = new UpdateHandel();
            var statuses = new BlockingCollection<UpdateModel>();
            update.UpdateSettingVMEvent += statuses.Add;
            await update.RegisterHandle();
            UpdateServiceCommandControl.UnregisterUpdateHandle();

            // Setting IsFristCheck to 1 before CheckUpdate is what this test takes as a check
            // started from settings.
            UpdateHandel.IsFristCheck = 1;
            update.CheckUpdate();

            UpdateModel status;
            // Intermediate statuses are drained until the finish one arrives. Each wait allows 10
            // seconds, so the test fails if the gap between any two statuses is longer than that.
            do Assert.True(statuses.TryTake(out status, 10000)); while (status.Status != "CheckUpdate Finish");
            Assert.True(status.Data.update);
            // Unregistering again leaves the service with no update handle when the other tests
            // run.
            UpdateServiceCommandControl.UnregisterUpdateHandle();
        }
    }
}
