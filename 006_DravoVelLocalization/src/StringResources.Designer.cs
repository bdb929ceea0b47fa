namespace DravoVel.Localization {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DravoVel.Localization.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string A_photo {
            get {
                return ResourceManager.GetString("A_photo", resourceCulture);
            }
        }
        
        public static string AccountDisabled {
            get {
                return ResourceManager.GetString("AccountDisabled", resourceCulture);
            }
        }
        
        public static string AccountDisabled_ApplyUnblocking {
            get {
                return ResourceManager.GetString("AccountDisabled_ApplyUnblocking", resourceCulture);
            }
        }
        
        public static string AccountDisabledNote {
            get {
                return ResourceManager.GetString("AccountDisabledNote", resourceCulture);
            }
        }
        
        public static string AccountUnblocking {
            get {
                return ResourceManager.GetString("AccountUnblocking", resourceCulture);
            }
        }
        
        public static string AccountUnblocking_Contact {
            get {
                return ResourceManager.GetString("AccountUnblocking_Contact", resourceCulture);
            }
        }
        
        public static string AccountUnblocking_Contact_Tip {
            get {
                return ResourceManager.GetString("AccountUnblocking_Contact_Tip", resourceCulture);
            }
        }
        
        public static string AccountUnblocking_Reason {
            get {
                return ResourceManager.GetString("AccountUnblocking_Reason", resourceCulture);
            }
        }
        
        public static string AccountUnblocking_Reason_Tip {
            get {
                return ResourceManager.GetString("AccountUnblocking_Reason_Tip", resourceCulture);
            }
        }
        
        public static string AccountUnblocking_Submit_FailTip {
            get {
                return ResourceManager.GetString("AccountUnblocking_Submit_FailTip", resourceCulture);
            }
        }
        
        public static string AccountUnblocking_Submit_SuccessTip {
            get {
                return ResourceManager.GetString("AccountUnblocking_Submit_SuccessTip", resourceCulture);
            }
        }
        
        public static string AccountUnblocking_Tooltip {
            get {
                return ResourceManager.GetString("AccountUnblocking_Tooltip", resourceCulture);
            }
        }
        
        public static string Add_Knowledge {
            get {
                return ResourceManager.GetString("Add_Knowledge", resourceCulture);
            }
        }
        
        public static string DravoVel_StayTuned {
            get {
                return ResourceManager.GetString("DravoVel_StayTuned", resourceCulture);
            }
        }
        
        public static string DravoVel_StayTuned_DeviceAssistant {
            get {
                return ResourceManager.GetString("DravoVel_StayTuned_DeviceAssistant", resourceCulture);
            }
        }
        
        public static string DravoVel_StayTuned_Knowledgebase {
            get {
                return ResourceManager.GetString("DravoVel_StayTuned_Knowledgebase", resourceCulture);
            }
        }
        
        public static string DravoVel_StayTuned_WorkAssistant {
            get {
                return ResourceManager.GetString("DravoVel_StayTuned_WorkAssistant", resourceCulture);
            }
        }
        
        public static string AIPading_Assistant {
            get {
                return ResourceManager.GetString("AIPading_Assistant", resourceCulture);
            }
        }
        
        public static string AIPaintingMode {
            get {
                return ResourceManager.GetString("AIPaintingMode", resourceCulture);
            }
        }
        
        public static string AiPPTCloudButtonContent {
            get {
                return ResourceManager.GetString("AiPPTCloudButtonContent", resourceCulture);
            }
        }
        
        public static string AiPPTCloudButtonHeader {
            get {
                return ResourceManager.GetString("AiPPTCloudButtonHeader", resourceCulture);
            }
        }
        
        public static string Already_Cancel_Feedback {
            get {
                return ResourceManager.GetString("Already_Cancel_Feedback", resourceCulture);
            }
        }
        
        public static string Already_Feedback {
            get {
                return ResourceManager.GetString("Already_Feedback", resourceCulture);
            }
        }
        
        public static string AnswerDetail_Export {
            get {
                return ResourceManager.GetString("AnswerDetail_Export", resourceCulture);
            }
        }
        
        public static string AnswerDetail_Name {
            get {
                return ResourceManager.GetString("AnswerDetail_Name", resourceCulture);
            }
        }
        
        public static string AnswerMode {
            get {
                return ResourceManager.GetString("AnswerMode", resourceCulture);
            }
        }
        
        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        public static string Ask_AI_Now {
            get {
                return ResourceManager.GetString("Ask_AI_Now", resourceCulture);
            }
        }
        
        public static string Ask_CardHelpOpen_Service {
            get {
                return ResourceManager.GetString("Ask_CardHelpOpen_Service", resourceCulture);
            }
        }
        
        public static string Asswer_AIPaintingMode {
            get {
                return ResourceManager.GetString("Asswer_AIPaintingMode", resourceCulture);
            }
        }
        
        public static string BigPPTPage_From {
            get {
                return ResourceManager.GetString("BigPPTPage_From", resourceCulture);
            }
        }
        
        public static string BigPPTPage_PageCount {
            get {
                return ResourceManager.GetString("BigPPTPage_PageCount", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Chat_Device_BeastMode {
            get {
                return ResourceManager.GetString("Chat_Device_BeastMode", resourceCulture);
            }
        }
        
        public static string Chat_MicphoneVolume_High {
            get {
                return ResourceManager.GetString("Chat_MicphoneVolume_High", resourceCulture);
            }
        }
        
        public static string Chat_MicphoneVolume_Mute {
            get {
                return ResourceManager.GetString("Chat_MicphoneVolume_Mute", resourceCulture);
            }
        }
        
        public static string Chat_OpenMicrosoftPPT {
            get {
                return ResourceManager.GetString("Chat_OpenMicrosoftPPT", resourceCulture);
            }
        }
        
        public static string Chat_PerformanceButton {
            get {
                return ResourceManager.GetString("Chat_PerformanceButton", resourceCulture);
            }
        }
        
        public static string Chat_PerformanceInfo {
            get {
                return ResourceManager.GetString("Chat_PerformanceInfo", resourceCulture);
            }
        }
        
        public static string Chat_PPTMade_Preview {
            get {
                return ResourceManager.GetString("Chat_PPTMade_Preview", resourceCulture);
            }
        }
        
        public static string Chat_Use_Cloud {
            get {
                return ResourceManager.GetString("Chat_Use_Cloud", resourceCulture);
            }
        }
        
        public static string ChatAnsere_WorkRelevantDoc {
            get {
                return ResourceManager.GetString("ChatAnsere_WorkRelevantDoc", resourceCulture);
            }
        }
        
        public static string ChatAnswer_CloudBuild {
            get {
                return ResourceManager.GetString("ChatAnswer_CloudBuild", resourceCulture);
            }
        }
        
        public static string ChatAnswer_CreateOutlookInvite {
            get {
                return ResourceManager.GetString("ChatAnswer_CreateOutlookInvite", resourceCulture);
            }
        }
        
        public static string ChatAnswer_DraftInvitation {
            get {
                return ResourceManager.GetString("ChatAnswer_DraftInvitation", resourceCulture);
            }
        }
        
        public static string ChatAnswer_ExportPDF {
            get {
                return ResourceManager.GetString("ChatAnswer_ExportPDF", resourceCulture);
            }
        }
        
        public static string ChatAnswer_ExportWord {
            get {
                return ResourceManager.GetString("ChatAnswer_ExportWord", resourceCulture);
            }
        }
        
        public static string ChatAnswer_InstallLSM {
            get {
                return ResourceManager.GetString("ChatAnswer_InstallLSM", resourceCulture);
            }
        }
        
        public static string ChatAnswer_LocalBuild {
            get {
                return ResourceManager.GetString("ChatAnswer_LocalBuild", resourceCulture);
            }
        }
        
        public static string ChatAnswer_NavStoreDowload {
            get {
                return ResourceManager.GetString("ChatAnswer_NavStoreDowload", resourceCulture);
            }
        }
        
        public static string ChatAnswer_NoLVC {
            get {
                return ResourceManager.GetString("ChatAnswer_NoLVC", resourceCulture);
            }
        }
        
        public static string ChatAnswer_NoLVCUsing {
            get {
                return ResourceManager.GetString("ChatAnswer_NoLVCUsing", resourceCulture);
            }
        }
        
        public static string ChatAnswer_NoResultTip {
            get {
                return ResourceManager.GetString("ChatAnswer_NoResultTip", resourceCulture);
            }
        }
        
        public static string ChatAnswer_RespondAnalyzing {
            get {
                return ResourceManager.GetString("ChatAnswer_RespondAnalyzing", resourceCulture);
            }
        }
        
        public static string ChatAnswer_RespondGenerating {
            get {
                return ResourceManager.GetString("ChatAnswer_RespondGenerating", resourceCulture);
            }
        }
        
        public static string ChatAnswer_RespondInferring {
            get {
                return ResourceManager.GetString("ChatAnswer_RespondInferring", resourceCulture);
            }
        }
        
        public static string ChatAnswer_RespondResponding {
            get {
                return ResourceManager.GetString("ChatAnswer_RespondResponding", resourceCulture);
            }
        }
        
        public static string ChatAnswer_SendFailed {
            get {
                return ResourceManager.GetString("ChatAnswer_SendFailed", resourceCulture);
            }
        }
        
        public static string ChatAnswer_StartLoading {
            get {
                return ResourceManager.GetString("ChatAnswer_StartLoading", resourceCulture);
            }
        }
        
        public static string ChatAnswer_StopLoading {
            get {
                return ResourceManager.GetString("ChatAnswer_StopLoading", resourceCulture);
            }
        }
        
        public static string ChatAnswer_WorkDisclaimer {
            get {
                return ResourceManager.GetString("ChatAnswer_WorkDisclaimer", resourceCulture);
            }
        }
        
        public static string ChatAnswer_WorkProblem {
            get {
                return ResourceManager.GetString("ChatAnswer_WorkProblem", resourceCulture);
            }
        }
        
        public static string ChatAnswer_WorkRegenerate {
            get {
                return ResourceManager.GetString("ChatAnswer_WorkRegenerate", resourceCulture);
            }
        }
        
        public static string ChatAnswer_WorkStatus {
            get {
                return ResourceManager.GetString("ChatAnswer_WorkStatus", resourceCulture);
            }
        }
        
        public static string ChatAnswert_ExpandwindClose {
            get {
                return ResourceManager.GetString("ChatAnswert_ExpandwindClose", resourceCulture);
            }
        }
        
        public static string ChatAnswert_ExpandwindOpen {
            get {
                return ResourceManager.GetString("ChatAnswert_ExpandwindOpen", resourceCulture);
            }
        }
        
        public static string ChatAnswert_WorkSchedule {
            get {
                return ResourceManager.GetString("ChatAnswert_WorkSchedule", resourceCulture);
            }
        }
        
        public static string ChatCard_DocRefine {
            get {
                return ResourceManager.GetString("ChatCard_DocRefine", resourceCulture);
            }
        }
        
        public static string ChatCard_DocSummary {
            get {
                return ResourceManager.GetString("ChatCard_DocSummary", resourceCulture);
            }
        }
        
        public static string ChatCard_EmailSummary {
            get {
                return ResourceManager.GetString("ChatCard_EmailSummary", resourceCulture);
            }
        }
        
        public static string ChatCard_MeetingInvite {
            get {
                return ResourceManager.GetString("ChatCard_MeetingInvite", resourceCulture);
            }
        }
        
        public static string ChatCard_MeetingSummary {
            get {
                return ResourceManager.GetString("ChatCard_MeetingSummary", resourceCulture);
            }
        }
        
        public static string ChatCard_PPTGenerate {
            get {
                return ResourceManager.GetString("ChatCard_PPTGenerate", resourceCulture);
            }
        }
        
        public static string ChatContentIsNull {
            get {
                return ResourceManager.GetString("ChatContentIsNull", resourceCulture);
            }
        }
        
        public static string ChatDevice_Btn_Confirm {
            get {
                return ResourceManager.GetString("ChatDevice_Btn_Confirm", resourceCulture);
            }
        }
        
        public static string ChatHistory_Batch_Deletion {
            get {
                return ResourceManager.GetString("ChatHistory_Batch_Deletion", resourceCulture);
            }
        }
        
        public static string ChatHistory_Cancel_CheckAll {
            get {
                return ResourceManager.GetString("ChatHistory_Cancel_CheckAll", resourceCulture);
            }
        }
        
        public static string ChatHistory_CheckAll {
            get {
                return ResourceManager.GetString("ChatHistory_CheckAll", resourceCulture);
            }
        }
        
        public static string ChatHistory_Conversation_List {
            get {
                return ResourceManager.GetString("ChatHistory_Conversation_List", resourceCulture);
            }
        }
        
        public static string ChatHistory_Delete_Tips {
            get {
                return ResourceManager.GetString("ChatHistory_Delete_Tips", resourceCulture);
            }
        }
        
        public static string ChatHistory_NoBtn {
            get {
                return ResourceManager.GetString("ChatHistory_NoBtn", resourceCulture);
            }
        }
        
        public static string ChatHistory_OKBtn {
            get {
                return ResourceManager.GetString("ChatHistory_OKBtn", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Adjusting_Resolution {
            get {
                return ResourceManager.GetString("ChatTemplate_Adjusting_Resolution", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Adjusting_Resolution_Des {
            get {
                return ResourceManager.GetString("ChatTemplate_Adjusting_Resolution_Des", resourceCulture);
            }
        }
        
        public static string ChatTemplate_CloudBasedModel {
            get {
                return ResourceManager.GetString("ChatTemplate_CloudBasedModel", resourceCulture);
            }
        }
        
        public static string ChatTemplate_CommercialCopy {
            get {
                return ResourceManager.GetString("ChatTemplate_CommercialCopy", resourceCulture);
            }
        }
        
        public static string ChatTemplate_CommercialTranslation {
            get {
                return ResourceManager.GetString("ChatTemplate_CommercialTranslation", resourceCulture);
            }
        }
        
        public static string ChatTemplate_CommercialTranslation_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_CommercialTranslation_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_CommonUse {
            get {
                return ResourceManager.GetString("ChatTemplate_CommonUse", resourceCulture);
            }
        }
        
        public static string ChatTemplate_ConferenceSummary {
            get {
                return ResourceManager.GetString("ChatTemplate_ConferenceSummary", resourceCulture);
            }
        }
        
        public static string ChatTemplate_ConferenceSummary_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_ConferenceSummary_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_ConferenceTranslation {
            get {
                return ResourceManager.GetString("ChatTemplate_ConferenceTranslation", resourceCulture);
            }
        }
        
        public static string ChatTemplate_ConferenceTranslation_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_ConferenceTranslation_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_DebriefingReport {
            get {
                return ResourceManager.GetString("ChatTemplate_DebriefingReport", resourceCulture);
            }
        }
        
        public static string ChatTemplate_DeviceControl {
            get {
                return ResourceManager.GetString("ChatTemplate_DeviceControl", resourceCulture);
            }
        }
        
        public static string ChatTemplate_DocumentContinuation {
            get {
                return ResourceManager.GetString("ChatTemplate_DocumentContinuation", resourceCulture);
            }
        }
        
        public static string ChatTemplate_DocumentPolishing {
            get {
                return ResourceManager.GetString("ChatTemplate_DocumentPolishing", resourceCulture);
            }
        }
        
        public static string ChatTemplate_DocumentPolishing_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_DocumentPolishing_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_DocumentSummary {
            get {
                return ResourceManager.GetString("ChatTemplate_DocumentSummary", resourceCulture);
            }
        }
        
        public static string ChatTemplate_DocumentSummary_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_DocumentSummary_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Dolby_SoundEffect {
            get {
                return ResourceManager.GetString("ChatTemplate_Dolby_SoundEffect", resourceCulture);
            }
        }
        
        public static string ChatTemplate_DualFusionScreen {
            get {
                return ResourceManager.GetString("ChatTemplate_DualFusionScreen", resourceCulture);
            }
        }
        
        public static string ChatTemplate_DualFusionScreen_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_DualFusionScreen_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Essential_Work {
            get {
                return ResourceManager.GetString("ChatTemplate_Essential_Work", resourceCulture);
            }
        }
        
        public static string ChatTemplate_MailDigest {
            get {
                return ResourceManager.GetString("ChatTemplate_MailDigest", resourceCulture);
            }
        }
        
        public static string ChatTemplate_MailDigest_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_MailDigest_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Meeting_Tools {
            get {
                return ResourceManager.GetString("ChatTemplate_Meeting_Tools", resourceCulture);
            }
        }
        
        public static string ChatTemplate_MeetingInvitation {
            get {
                return ResourceManager.GetString("ChatTemplate_MeetingInvitation", resourceCulture);
            }
        }
        
        public static string ChatTemplate_MeetingTool {
            get {
                return ResourceManager.GetString("ChatTemplate_MeetingTool", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Open_Machine {
            get {
                return ResourceManager.GetString("ChatTemplate_Open_Machine", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Open_Machine_Des {
            get {
                return ResourceManager.GetString("ChatTemplate_Open_Machine_Des", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Painter_Master {
            get {
                return ResourceManager.GetString("ChatTemplate_Painter_Master", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Painter_Master__Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_Painter_Master__Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_PPTgeneration {
            get {
                return ResourceManager.GetString("ChatTemplate_PPTgeneration", resourceCulture);
            }
        }
        
        public static string ChatTemplate_PPToutline {
            get {
                return ResourceManager.GetString("ChatTemplate_PPToutline", resourceCulture);
            }
        }
        
        public static string ChatTemplate_ProductPresentation {
            get {
                return ResourceManager.GetString("ChatTemplate_ProductPresentation", resourceCulture);
            }
        }
        
        public static string ChatTemplate_ProductProposal {
            get {
                return ResourceManager.GetString("ChatTemplate_ProductProposal", resourceCulture);
            }
        }
        
        public static string ChatTemplate_ProjectStatusSummary {
            get {
                return ResourceManager.GetString("ChatTemplate_ProjectStatusSummary", resourceCulture);
            }
        }
        
        public static string ChatTemplate_ResumePolishing {
            get {
                return ResourceManager.GetString("ChatTemplate_ResumePolishing", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Service {
            get {
                return ResourceManager.GetString("ChatTemplate_Service", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Service_BaiyingService {
            get {
                return ResourceManager.GetString("ChatTemplate_Service_BaiyingService", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Service_BaiyingService_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_Service_BaiyingService_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Service_DiskUpgrade {
            get {
                return ResourceManager.GetString("ChatTemplate_Service_DiskUpgrade", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Service_DiskUpgrade_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_Service_DiskUpgrade_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Service_Online {
            get {
                return ResourceManager.GetString("ChatTemplate_Service_Online", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Service_Online_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_Service_Online_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_SetWallpaper_Des {
            get {
                return ResourceManager.GetString("ChatTemplate_SetWallpaper_Des", resourceCulture);
            }
        }
        
        public static string ChatTemplate_SoftEyeProtection {
            get {
                return ResourceManager.GetString("ChatTemplate_SoftEyeProtection", resourceCulture);
            }
        }
        
        public static string ChatTemplate_SoftEyeProtection_Des {
            get {
                return ResourceManager.GetString("ChatTemplate_SoftEyeProtection_Des", resourceCulture);
            }
        }
        
        public static string ChatTemplate_TemporaryDeparture {
            get {
                return ResourceManager.GetString("ChatTemplate_TemporaryDeparture", resourceCulture);
            }
        }
        
        public static string ChatTemplate_TemporaryDeparture_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_TemporaryDeparture_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Ultimate_Performance {
            get {
                return ResourceManager.GetString("ChatTemplate_Ultimate_Performance", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Ultimate_Performance_BatteryEnergy {
            get {
                return ResourceManager.GetString("ChatTemplate_Ultimate_Performance_BatteryEnergy", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Ultimate_Performance_BatteryEnergy_Des {
            get {
                return ResourceManager.GetString("ChatTemplate_Ultimate_Performance_BatteryEnergy_Des", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Ultimate_Performance_BatteryFastCharging {
            get {
                return ResourceManager.GetString("ChatTemplate_Ultimate_Performance_BatteryFastCharging", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Ultimate_Performance_BatteryFastCharging_Des {
            get {
                return ResourceManager.GetString("ChatTemplate_Ultimate_Performance_BatteryFastCharging_Des", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Ultimate_Performance_Describe {
            get {
                return ResourceManager.GetString("ChatTemplate_Ultimate_Performance_Describe", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Uninstalling_Apps {
            get {
                return ResourceManager.GetString("ChatTemplate_Uninstalling_Apps", resourceCulture);
            }
        }
        
        public static string ChatTemplate_Uninstalling_Apps_Des {
            get {
                return ResourceManager.GetString("ChatTemplate_Uninstalling_Apps_Des", resourceCulture);
            }
        }
        
        public static string ChatTemplate_WeekWorkReport {
            get {
                return ResourceManager.GetString("ChatTemplate_WeekWorkReport", resourceCulture);
            }
        }
        
        public static string ChatTemplate_WorkAssitant {
            get {
                return ResourceManager.GetString("ChatTemplate_WorkAssitant", resourceCulture);
            }
        }
        
        public static string Close_Window {
            get {
                return ResourceManager.GetString("Close_Window", resourceCulture);
            }
        }
        
        public static string Cloud {
            get {
                return ResourceManager.GetString("Cloud", resourceCulture);
            }
        }
        
        public static string Cloud_Text_PlaceHolder {
            get {
                return ResourceManager.GetString("Cloud_Text_PlaceHolder", resourceCulture);
            }
        }
        
        public static string Cloud_Win_Tip {
            get {
                return ResourceManager.GetString("Cloud_Win_Tip", resourceCulture);
            }
        }
        
        public static string Cloud_Win_Tip_Cloud {
            get {
                return ResourceManager.GetString("Cloud_Win_Tip_Cloud", resourceCulture);
            }
        }
        
        public static string Cloud_Win_Tip_Dialogue {
            get {
                return ResourceManager.GetString("Cloud_Win_Tip_Dialogue", resourceCulture);
            }
        }
        
        public static string CloudSafetyCheck {
            get {
                return ResourceManager.GetString("CloudSafetyCheck", resourceCulture);
            }
        }

        public static string DocumentTemplate_FileForSth {
            get {
                return ResourceManager.GetString("DocumentTemplate_FileForSth", resourceCulture);
            }
        }

        public static string Contact_Information{
            get {
                return ResourceManager.GetString("Contact_Information", resourceCulture);
            }
        }
        public static string Contact_Information_Tips{
            get {
                return ResourceManager.GetString("Contact_Information_Tips", resourceCulture);
            }
        }
        public static string ContextMenuIem_Exit {
            get {
                return ResourceManager.GetString("ContextMenuIem_Exit", resourceCulture);
            }
        }
        
        public static string ControlSwitch {
            get {
                return ResourceManager.GetString("ControlSwitch", resourceCulture);
            }
        }
        
        public static string Copy_To_Cloud_Model {
            get {
                return ResourceManager.GetString("Copy_To_Cloud_Model", resourceCulture);
            }
        }
        
        public static string Current_Task_In_Progress {
            get {
                return ResourceManager.GetString("Current_Task_In_Progress", resourceCulture);
            }
        }
        
        public static string Device_Assistant {
            get {
                return ResourceManager.GetString("Device_Assistant", resourceCulture);
            }
        }

        public static string KnowLedgeDeviceStr {
            get {
                return ResourceManager.GetString("KnowLedgeDeviceStr", resourceCulture);
            }
        }

        public static string KnowLedgeCloudStr {
            get {
                return ResourceManager.GetString("KnowLedgeCloudStr", resourceCulture);
            }
        }
        
        public static string Device_Assistant_Three {
            get {
                return ResourceManager.GetString("Device_Assistant_Three", resourceCulture);
            }
        }
        
        public static string Device_Assistant_Two {
            get {
                return ResourceManager.GetString("Device_Assistant_Two", resourceCulture);
            }
        }
        
        public static string Device_DGPUMode {
            get {
                return ResourceManager.GetString("Device_DGPUMode", resourceCulture);
            }
        }
        
        public static string Device_NoSearch_Repair {
            get {
                return ResourceManager.GetString("Device_NoSearch_Repair", resourceCulture);
            }
        }
        
        public static string Device_Operating_System {
            get {
                return ResourceManager.GetString("Device_Operating_System", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_LaborEndDate {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_LaborEndDate", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_LaborStartDate {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_LaborStartDate", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_MTM {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_MTM", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_Name {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_Name", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_OnSiteEndDate {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_OnSiteEndDate", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_OnSiteStartDate {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_OnSiteStartDate", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_ProductDate {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_ProductDate", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_ServiceStartDate {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_ServiceStartDate", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_Title {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_Title", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_WarrantyEndDate {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_WarrantyEndDate", resourceCulture);
            }
        }
        
        public static string DeviceMaintenceInfo_WarrantyStartDate {
            get {
                return ResourceManager.GetString("DeviceMaintenceInfo_WarrantyStartDate", resourceCulture);
            }
        }
        
        public static string DeviceMode {
            get {
                return ResourceManager.GetString("DeviceMode", resourceCulture);
            }
        }
        
        public static string Disk_More {
            get {
                return ResourceManager.GetString("Disk_More", resourceCulture);
            }
        }
        
        public static string Disk_Occupancy {
            get {
                return ResourceManager.GetString("Disk_Occupancy", resourceCulture);
            }
        }
        
        public static string Disk_Online {
            get {
                return ResourceManager.GetString("Disk_Online", resourceCulture);
            }
        }
        
        public static string Disk_OpenServiceAssistant {
            get {
                return ResourceManager.GetString("Disk_OpenServiceAssistant", resourceCulture);
            }
        }
        
        public static string Disk_Recommend {
            get {
                return ResourceManager.GetString("Disk_Recommend", resourceCulture);
            }
        }
        
        public static string Disk_Shop_Addr {
            get {
                return ResourceManager.GetString("Disk_Shop_Addr", resourceCulture);
            }
        }
        
        public static string Disk_Shop_BaiYingService_Download {
            get {
                return ResourceManager.GetString("Disk_Shop_BaiYingService_Download", resourceCulture);
            }
        }

        public static string Disk_Shop_BaiYingService_DownloadPrefix {
            get {
                return ResourceManager.GetString("Disk_Shop_BaiYingService_DownloadPrefix", resourceCulture);
            }
        }

        public static string Disk_Shop_BaiYingService_NoExist {
            get {
                return ResourceManager.GetString("Disk_Shop_BaiYingService_NoExist", resourceCulture);
            }
        }
        
        public static string Disk_Shop_JumpBaiyingService {
            get {
                return ResourceManager.GetString("Disk_Shop_JumpBaiyingService", resourceCulture);
            }
        }
        
        public static string Disk_Shop_Select {
            get {
                return ResourceManager.GetString("Disk_Shop_Select", resourceCulture);
            }
        }
        
        public static string Disk_Shop_SelectShop_Content {
            get {
                return ResourceManager.GetString("Disk_Shop_SelectShop_Content", resourceCulture);
            }
        }
        
        public static string Disk_Shop_SelectShop_ServiceTime {
            get {
                return ResourceManager.GetString("Disk_Shop_SelectShop_ServiceTime", resourceCulture);
            }
        }
        
        public static string Disk_Shop_SelectShop_Station {
            get {
                return ResourceManager.GetString("Disk_Shop_SelectShop_Station", resourceCulture);
            }
        }
        
        public static string Disk_Shop_SelectShop_Telephone {
            get {
                return ResourceManager.GetString("Disk_Shop_SelectShop_Telephone", resourceCulture);
            }
        }
        
        public static string Disk_Shop_SelectShop_Tip {
            get {
                return ResourceManager.GetString("Disk_Shop_SelectShop_Tip", resourceCulture);
            }
        }
        
        public static string Disk_Shop_Telephone {
            get {
                return ResourceManager.GetString("Disk_Shop_Telephone", resourceCulture);
            }
        }
        
        public static string Disk_Shop_VisitTime {
            get {
                return ResourceManager.GetString("Disk_Shop_VisitTime", resourceCulture);
            }
        }
        
        public static string Disk_Tip1 {
            get {
                return ResourceManager.GetString("Disk_Tip1", resourceCulture);
            }
        }
        
        public static string Disk_Tip2 {
            get {
                return ResourceManager.GetString("Disk_Tip2", resourceCulture);
            }
        }
        
        public static string Disk_Tip3 {
            get {
                return ResourceManager.GetString("Disk_Tip3", resourceCulture);
            }
        }
        
        public static string Disk_Usable {
            get {
                return ResourceManager.GetString("Disk_Usable", resourceCulture);
            }
        }
        
        public static string Document_ListView_DateModified {
            get {
                return ResourceManager.GetString("Document_ListView_DateModified", resourceCulture);
            }
        }
        
        public static string Document_ListView_Name {
            get {
                return ResourceManager.GetString("Document_ListView_Name", resourceCulture);
            }
        }
        
        public static string Document_ListView_Size {
            get {
                return ResourceManager.GetString("Document_ListView_Size", resourceCulture);
            }
        }
        
        public static string Document_ListView_Type {
            get {
                return ResourceManager.GetString("Document_ListView_Type", resourceCulture);
            }
        }
        
        public static string Document_Sift {
            get {
                return ResourceManager.GetString("Document_Sift", resourceCulture);
            }
        }

        public static string KnowToolStatusOne {
            get {
                return ResourceManager.GetString("KnowToolStatusOne", resourceCulture);
            }
        }

        public static string KnowToolStatusTwo {
            get {
                return ResourceManager.GetString("KnowToolStatusTwo", resourceCulture);
            }
        }

        public static string KnowToolStatusThree {
            get {
                return ResourceManager.GetString("KnowToolStatusThree", resourceCulture);
            }
        }

        public static string Document_Sort {
            get {
                return ResourceManager.GetString("Document_Sort", resourceCulture);
            }
        }
        
        public static string Document_View {
            get {
                return ResourceManager.GetString("Document_View", resourceCulture);
            }
        }
        
        public static string DocumentName {
            get {
                return ResourceManager.GetString("DocumentName", resourceCulture);
            }
        }
        
        public static string Documents_Related {
            get {
                return ResourceManager.GetString("Documents_Related", resourceCulture);
            }
        }
        
        public static string Documents_Related_Files {
            get {
                return ResourceManager.GetString("Documents_Related_Files", resourceCulture);
            }
        }
        
        public static string Documents_Related_Project {
            get {
                return ResourceManager.GetString("Documents_Related_Project", resourceCulture);
            }
        }
        
        public static string DocumentTemplate_FindFollow {
            get {
                return ResourceManager.GetString("DocumentTemplate_FindFollow", resourceCulture);
            }
        }
        
        public static string DualFusion_Apply {
            get {
                return ResourceManager.GetString("DualFusion_Apply", resourceCulture);
            }
        }
        
        public static string DualFusion_Exit {
            get {
                return ResourceManager.GetString("DualFusion_Exit", resourceCulture);
            }
        }
        
        public static string DualFusion_ExitContent {
            get {
                return ResourceManager.GetString("DualFusion_ExitContent", resourceCulture);
            }
        }
        
        public static string DualFusion_ExitTip {
            get {
                return ResourceManager.GetString("DualFusion_ExitTip", resourceCulture);
            }
        }
        
        public static string DualFusion_ExitTitle {
            get {
                return ResourceManager.GetString("DualFusion_ExitTitle", resourceCulture);
            }
        }
        
        public static string DualFusion_Integrated {
            get {
                return ResourceManager.GetString("DualFusion_Integrated", resourceCulture);
            }
        }
        
        public static string DualFusion_Loading {
            get {
                return ResourceManager.GetString("DualFusion_Loading", resourceCulture);
            }
        }
        
        public static string DualFusion_MoreSetting {
            get {
                return ResourceManager.GetString("DualFusion_MoreSetting", resourceCulture);
            }
        }
        
        public static string DualFusion_OffTip {
            get {
                return ResourceManager.GetString("DualFusion_OffTip", resourceCulture);
            }
        }
        
        public static string DualFusion_OpenFailed {
            get {
                return ResourceManager.GetString("DualFusion_OpenFailed", resourceCulture);
            }
        }
        
        public static string DualFusion_OtherCamera {
            get {
                return ResourceManager.GetString("DualFusion_OtherCamera", resourceCulture);
            }
        }
        
        public static string DualFusion_Output {
            get {
                return ResourceManager.GetString("DualFusion_Output", resourceCulture);
            }
        }
        
        public static string DualFusion_PIP {
            get {
                return ResourceManager.GetString("DualFusion_PIP", resourceCulture);
            }
        }
        
        public static string DualFusion_SmartFusionScreenTips {
            get {
                return ResourceManager.GetString("DualFusion_SmartFusionScreenTips", resourceCulture);
            }
        }
        
        public static string DualFusion_Split {
            get {
                return ResourceManager.GetString("DualFusion_Split", resourceCulture);
            }
        }
        
        public static string DualFusion_Tip {
            get {
                return ResourceManager.GetString("DualFusion_Tip", resourceCulture);
            }
        }
        
        public static string DualFusion_Title {
            get {
                return ResourceManager.GetString("DualFusion_Title", resourceCulture);
            }
        }
        
        public static string DualFusion_Using {
            get {
                return ResourceManager.GetString("DualFusion_Using", resourceCulture);
            }
        }
        
        public static string Email_Summary {
            get {
                return ResourceManager.GetString("Email_Summary", resourceCulture);
            }
        }
        
        public static string ExceedMaxConversationsNumber {
            get {
                return ResourceManager.GetString("ExceedMaxConversationsNumber", resourceCulture);
            }
        }
        
        public static string Explorer_Description1 {
            get {
                return ResourceManager.GetString("Explorer_Description1", resourceCulture);
            }
        }
        
        public static string Explorer_Description2 {
            get {
                return ResourceManager.GetString("Explorer_Description2", resourceCulture);
            }
        }
        
        public static string Explorer_Description3 {
            get {
                return ResourceManager.GetString("Explorer_Description3", resourceCulture);
            }
        }
        
        public static string Explorer_EmailTip_Length {
            get {
                return ResourceManager.GetString("Explorer_EmailTip_Length", resourceCulture);
            }
        }
        
        public static string Explorer_GetStatusFailed {
            get {
                return ResourceManager.GetString("Explorer_GetStatusFailed", resourceCulture);
            }
        }
        
        public static string Explorer_HowToContact {
            get {
                return ResourceManager.GetString("Explorer_HowToContact", resourceCulture);
            }
        }
        
        public static string Explorer_HowToNamed {
            get {
                return ResourceManager.GetString("Explorer_HowToNamed", resourceCulture);
            }
        }
        
        public static string Explorer_IsSubmitting {
            get {
                return ResourceManager.GetString("Explorer_IsSubmitting", resourceCulture);
            }
        }
        
        public static string Explorer_NameTip {
            get {
                return ResourceManager.GetString("Explorer_NameTip", resourceCulture);
            }
        }
        
        public static string Explorer_NameTip_Length {
            get {
                return ResourceManager.GetString("Explorer_NameTip_Length", resourceCulture);
            }
        }
        
        public static string Explorer_PleaseInput {
            get {
                return ResourceManager.GetString("Explorer_PleaseInput", resourceCulture);
            }
        }
        
        public static string Explorer_PleaseInput_YourEmail {
            get {
                return ResourceManager.GetString("Explorer_PleaseInput_YourEmail", resourceCulture);
            }
        }
        
        public static string Explorer_PleaseInput_YourEmailTip {
            get {
                return ResourceManager.GetString("Explorer_PleaseInput_YourEmailTip", resourceCulture);
            }
        }
        
        public static string Explorer_PleaseInput_YourPhone {
            get {
                return ResourceManager.GetString("Explorer_PleaseInput_YourPhone", resourceCulture);
            }
        }
        
        public static string Explorer_PleaseInput_YourPhoneTip {
            get {
                return ResourceManager.GetString("Explorer_PleaseInput_YourPhoneTip", resourceCulture);
            }
        }
        
        public static string Explorer_Rejected {
            get {
                return ResourceManager.GetString("Explorer_Rejected", resourceCulture);
            }
        }
        
        public static string Explorer_Rejected1 {
            get {
                return ResourceManager.GetString("Explorer_Rejected1", resourceCulture);
            }
        }
        
        public static string Explorer_SayNo {
            get {
                return ResourceManager.GetString("Explorer_SayNo", resourceCulture);
            }
        }
        
        public static string Explorer_SubmitFailed {
            get {
                return ResourceManager.GetString("Explorer_SubmitFailed", resourceCulture);
            }
        }
        
        public static string Explorer_SubmitSuccess {
            get {
                return ResourceManager.GetString("Explorer_SubmitSuccess", resourceCulture);
            }
        }
        
        public static string Explorer_Title {
            get {
                return ResourceManager.GetString("Explorer_Title", resourceCulture);
            }
        }
        
        public static string Explorer_ToApply {
            get {
                return ResourceManager.GetString("Explorer_ToApply", resourceCulture);
            }
        }
        
        public static string Explorer_WaitForResult {
            get {
                return ResourceManager.GetString("Explorer_WaitForResult", resourceCulture);
            }
        }
        
        public static string Explorer_WaitForResult1 {
            get {
                return ResourceManager.GetString("Explorer_WaitForResult1", resourceCulture);
            }
        }
        
        public static string Feedback {
            get {
                return ResourceManager.GetString("Feedback", resourceCulture);
            }
        }
        
        public static string Feedback_IllegalInformationPresent {
            get {
                return ResourceManager.GetString("Feedback_IllegalInformationPresent", resourceCulture);
            }
        }
        
        public static string Feedback_IncorrectAnswer {
            get {
                return ResourceManager.GetString("Feedback_IncorrectAnswer", resourceCulture);
            }
        }
        
        public static string Feedback_MisunderstaContext {
            get {
                return ResourceManager.GetString("Feedback_MisunderstaContext", resourceCulture);
            }
        }
        
        public static string Feedback_MisunderstaProblem {
            get {
                return ResourceManager.GetString("Feedback_MisunderstaProblem", resourceCulture);
            }
        }
        
        public static string Feedback_SubmitTo {
            get {
                return ResourceManager.GetString("Feedback_SubmitTo", resourceCulture);
            }
        }
        
        public static string Feedback_Successful_Prompt {
            get {
                return ResourceManager.GetString("Feedback_Successful_Prompt", resourceCulture);
            }
        }
        
        public static string Feedback_TipHelp {
            get {
                return ResourceManager.GetString("Feedback_TipHelp", resourceCulture);
            }
        }
        
        public static string Feedback_Type {
            get {
                return ResourceManager.GetString("Feedback_Type", resourceCulture);
            }
        }
        
        public static string FilePreview_Open_WithPhoto {
            get {
                return ResourceManager.GetString("FilePreview_Open_WithPhoto", resourceCulture);
            }
        }
        
        public static string General_QA_Assistant {
            get {
                return ResourceManager.GetString("General_QA_Assistant", resourceCulture);
            }
        }
        
        public static string General_QA_Assistant_Des {
            get {
                return ResourceManager.GetString("General_QA_Assistant_Des", resourceCulture);
            }
        }
        
        public static string Got_It {
            get {
                return ResourceManager.GetString("Got_It", resourceCulture);
            }
        }
        
        public static string Help_center {
            get {
                return ResourceManager.GetString("Help_center", resourceCulture);
            }
        }
        
        public static string High_Mode {
            get {
                return ResourceManager.GetString("High_Mode", resourceCulture);
            }
        }
        
        public static string History_All_Chats {
            get {
                return ResourceManager.GetString("History_All_Chats", resourceCulture);
            }
        }
        
        public static string History_CreateConver {
            get {
                return ResourceManager.GetString("History_CreateConver", resourceCulture);
            }
        }
        
        public static string History_Knowledge_Management {
            get {
                return ResourceManager.GetString("History_Knowledge_Management", resourceCulture);
            }
        }
        
        public static string History_Log_In {
            get {
                return ResourceManager.GetString("History_Log_In", resourceCulture);
            }
        }
        
        public static string History_Log_Out {
            get {
                return ResourceManager.GetString("History_Log_Out", resourceCulture);
            }
        }
        
        public static string History_System_Settings {
            get {
                return ResourceManager.GetString("History_System_Settings", resourceCulture);
            }
        }
        
        public static string Home_NewChat {
            get {
                return ResourceManager.GetString("Home_NewChat", resourceCulture);
            }
        }
        
        public static string ImageTemplate_Amplify_Download {
            get {
                return ResourceManager.GetString("ImageTemplate_Amplify_Download", resourceCulture);
            }
        }
        
        public static string ImageTemplate_Amplify_Picture_Browse {
            get {
                return ResourceManager.GetString("ImageTemplate_Amplify_Picture_Browse", resourceCulture);
            }
        }
        
        public static string ImageTemplate_Amplify_UsePhotoOpen {
            get {
                return ResourceManager.GetString("ImageTemplate_Amplify_UsePhotoOpen", resourceCulture);
            }
        }
        
        public static string ImageTemplate_Btn_Download {
            get {
                return ResourceManager.GetString("ImageTemplate_Btn_Download", resourceCulture);
            }
        }
        
        public static string ImageTemplate_Btn_SetDesktopWallpaper {
            get {
                return ResourceManager.GetString("ImageTemplate_Btn_SetDesktopWallpaper", resourceCulture);
            }
        }
        
        public static string ImageTemplate_Btn_SetWallpaper {
            get {
                return ResourceManager.GetString("ImageTemplate_Btn_SetWallpaper", resourceCulture);
            }
        }
        
        public static string ImageTemplate_Btn_SetWallpaper_Success {
            get {
                return ResourceManager.GetString("ImageTemplate_Btn_SetWallpaper_Success", resourceCulture);
            }
        }
        
        public static string ImageTemplate_Tip_CommentAndSuggest {
            get {
                return ResourceManager.GetString("ImageTemplate_Tip_CommentAndSuggest", resourceCulture);
            }
        }
        
        public static string ImageTemplate_Tip_GeneratedCloudModel {
            get {
                return ResourceManager.GetString("ImageTemplate_Tip_GeneratedCloudModel", resourceCulture);
            }
        }

        public static string KnowSettingReChange {
            get {
                return ResourceManager.GetString("KnowSettingReChange", resourceCulture);
            }
        }

        public static string KnowSettingTimeTipFour {
            get {
                return ResourceManager.GetString("KnowSettingTimeTipFour", resourceCulture);
            }
        }

        public static string KnowSettingTimeTipThree {
            get {
                return ResourceManager.GetString("KnowSettingTimeTipThree", resourceCulture);
            }
        }

        public static string KnowSettingTimeTipTwo {
            get {
                return ResourceManager.GetString("KnowSettingTimeTipTwo", resourceCulture);
            }
        }

        public static string KnowSettingTimeTipOne {
            get {
                return ResourceManager.GetString("KnowSettingTimeTipOne", resourceCulture);
            }
        }

        public static string ImageTemplate_UseLocalModel {
            get {
                return ResourceManager.GetString("ImageTemplate_UseLocalModel", resourceCulture);
            }
        }
        
        public static string Input_FontSizeBig {
            get {
                return ResourceManager.GetString("Input_FontSizeBig", resourceCulture);
            }
        }
        
        public static string Input_FontSizeSmall {
            get {
                return ResourceManager.GetString("Input_FontSizeSmall", resourceCulture);
            }
        }
        
        public static string InputBox_PPTScript {
            get {
                return ResourceManager.GetString("InputBox_PPTScript", resourceCulture);
            }
        }
        
        public static string InputBox_SetDesktopWallpaperTip {
            get {
                return ResourceManager.GetString("InputBox_SetDesktopWallpaperTip", resourceCulture);
            }
        }
        
        public static string InputBox_SummaryMeeting {
            get {
                return ResourceManager.GetString("InputBox_SummaryMeeting", resourceCulture);
            }
        }
        
        public static string InputBox_TemporaryDepartureScript {
            get {
                return ResourceManager.GetString("InputBox_TemporaryDepartureScript", resourceCulture);
            }
        }
        
        public static string InsertPowerpoint {
            get {
                return ResourceManager.GetString("InsertPowerpoint", resourceCulture);
            }
        }
        
        public static string Install {
            get {
                return ResourceManager.GetString("Install", resourceCulture);
            }
        }

        public static string KnowBaseEmptyDoc {
            get {
                return ResourceManager.GetString("KnowBaseEmptyDoc", resourceCulture);
            }
        }

        public static string KnowBaseNoneInstalled {
            get {
                return ResourceManager.GetString("KnowBaseNoneInstalled", resourceCulture);
            }
        }

        public static string KnowLedgeBase_Ask {
            get {
                return ResourceManager.GetString("KnowLedgeBase_Ask", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_Cancel {
            get {
                return ResourceManager.GetString("KnowLedgeBase_Cancel", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_Confrim {
            get {
                return ResourceManager.GetString("KnowLedgeBase_Confrim", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_Delete {
            get {
                return ResourceManager.GetString("KnowLedgeBase_Delete", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_EditeTime {
            get {
                return ResourceManager.GetString("KnowLedgeBase_EditeTime", resourceCulture);
            }
        }

        public static string KnowDropTip {
            get {
                return ResourceManager.GetString("KnowDropTip", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_FileErr_500orDocType {
            get {
                return ResourceManager.GetString("KnowLedgeBase_FileErr_500orDocType", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_FileErr_LargerThan500 {
            get {
                return ResourceManager.GetString("KnowLedgeBase_FileErr_LargerThan500", resourceCulture);
            }
        }

        public static string KnowledgeBase_ItemMoveOut {
            get {
                return ResourceManager.GetString("KnowledgeBase_ItemMoveOut", resourceCulture);
            }
        }
        
        public static string KnowledgeBase_ItemMoveTeam {
            get {
                return ResourceManager.GetString("KnowledgeBase_ItemMoveTeam", resourceCulture);
            }
        }
        
        public static string KnowledgeBase_ItemMoveTo {
            get {
                return ResourceManager.GetString("KnowledgeBase_ItemMoveTo", resourceCulture);
            }
        }

        public static string KnowledgeBase_ItemShowLocal {
            get {
                return ResourceManager.GetString("KnowledgeBase_ItemShowLocal", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_More {
            get {
                return ResourceManager.GetString("KnowLedgeBase_More", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_Moveornot {
            get {
                return ResourceManager.GetString("KnowLedgeBase_Moveornot", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_MoveornotTip {
            get {
                return ResourceManager.GetString("KnowLedgeBase_MoveornotTip", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_MoveOut {
            get {
                return ResourceManager.GetString("KnowLedgeBase_MoveOut", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_Moveto {
            get {
                return ResourceManager.GetString("KnowLedgeBase_Moveto", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_Name {
            get {
                return ResourceManager.GetString("KnowLedgeBase_Name", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_State_Failed {
            get {
                return ResourceManager.GetString("KnowLedgeBase_State_Failed", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_State_ING {
            get {
                return ResourceManager.GetString("KnowLedgeBase_State_ING", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_State_Pending {
            get {
                return ResourceManager.GetString("KnowLedgeBase_State_Pending", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_State_Succeeded {
            get {
                return ResourceManager.GetString("KnowLedgeBase_State_Succeeded", resourceCulture);
            }
        }

        public static string KnowLedgeBase_Status {
            get {
                return ResourceManager.GetString("KnowLedgeBase_Status", resourceCulture);
            }
        }
        
        public static string KnowLedgeBase_Title {
            get {
                return ResourceManager.GetString("KnowLedgeBase_Title", resourceCulture);
            }
        }
        
        public static string KnowLedgeCreateFolder {
            get {
                return ResourceManager.GetString("KnowLedgeCreateFolder", resourceCulture);
            }
        }

        public static string KnowStartAllTask {
            get {
                return ResourceManager.GetString("KnowStartAllTask", resourceCulture);
            }
        }

        public static string KnowStopAllTask {
            get {
                return ResourceManager.GetString("KnowStopAllTask", resourceCulture);
            }
        }

        public static string KnowToolOne {
            get {
                return ResourceManager.GetString("KnowToolOne", resourceCulture);
            }
        }

        public static string KnowToolTwo {
            get {
                return ResourceManager.GetString("KnowToolTwo", resourceCulture);
            }
        }

        public static string KnowBase_LiMit_DocType {
            get {
                return ResourceManager.GetString("KnowBase_LiMit_DocType", resourceCulture);
            }
        }

        public static string KnowBase_LiMit_DeleteTipOne {
            get {
                return ResourceManager.GetString("KnowBase_LiMit_DeleteTipOne", resourceCulture);
            }
        }

        public static string KnowBase_LiMit_DeleteTipTwo {
            get {
                return ResourceManager.GetString("KnowBase_LiMit_DeleteTipTwo", resourceCulture);
            }
        }

        public static string KnowBase_LiMit_DeleteTipThree {
            get {
                return ResourceManager.GetString("KnowBase_LiMit_DeleteTipThree", resourceCulture);
            }
        }

        public static string KnowBase_LiMit_AddTipTwo {
            get {
                return ResourceManager.GetString("KnowBase_LiMit_AddTipTwo", resourceCulture);
            }
        }

        public static string KnowBase_LiMit_Lenght {
            get {
                return ResourceManager.GetString("KnowBase_LiMit_Lenght", resourceCulture);
            }
        }

        public static string KnowLedgeAddFile {
            get {
                return ResourceManager.GetString("KnowLedgeAddFile", resourceCulture);
            }
        }
        
        public static string EvritraId_Login_Succeeded {
            get {
                return ResourceManager.GetString("EvritraId_Login_Succeeded", resourceCulture);
            }
        }
        
        public static string EvritraID_Login_Tip {
            get {
                return ResourceManager.GetString("EvritraID_Login_Tip", resourceCulture);
            }
        }
        
        public static string EvritraID_Not_Now {
            get {
                return ResourceManager.GetString("EvritraID_Not_Now", resourceCulture);
            }
        }
        
        public static string EvritraID_NotLogin_Tip {
            get {
                return ResourceManager.GetString("EvritraID_NotLogin_Tip", resourceCulture);
            }
        }
        
        public static string Like {
            get {
                return ResourceManager.GetString("Like", resourceCulture);
            }
        }
        
        public static string Local {
            get {
                return ResourceManager.GetString("Local", resourceCulture);
            }
        }
        
        public static string Login_NotLoggedIn {
            get {
                return ResourceManager.GetString("Login_NotLoggedIn", resourceCulture);
            }
        }
        
        public static string Meeting_invitation {
            get {
                return ResourceManager.GetString("Meeting_invitation", resourceCulture);
            }
        }
        
        public static string Network_Disconnect_Tips {
            get {
                return ResourceManager.GetString("Network_Disconnect_Tips", resourceCulture);
            }
        }
        
        public static string NewConversation {
            get {
                return ResourceManager.GetString("NewConversation", resourceCulture);
            }
        }
        
        public static string NonKnowledge_Document_DontPromptAgain {
            get {
                return ResourceManager.GetString("NonKnowledge_Document_DontPromptAgain", resourceCulture);
            }
        }
        
        public static string NonKnowledge_Document_Next_Reminder {
            get {
                return ResourceManager.GetString("NonKnowledge_Document_Next_Reminder", resourceCulture);
            }
        }
        
        public static string NonKnowledge_Document_Prompt {
            get {
                return ResourceManager.GetString("NonKnowledge_Document_Prompt", resourceCulture);
            }
        }
        
        public static string NonKnowledge_Document_Tips {
            get {
                return ResourceManager.GetString("NonKnowledge_Document_Tips", resourceCulture);
            }
        }
        
        public static string NonKnowledge_GotIt {
            get {
                return ResourceManager.GetString("NonKnowledge_GotIt", resourceCulture);
            }
        }
        
        public static string NonKnowledge_NeverAskAgain {
            get {
                return ResourceManager.GetString("NonKnowledge_NeverAskAgain", resourceCulture);
            }
        }
        
        public static string Office_Plugin {
            get {
                return ResourceManager.GetString("Office_Plugin", resourceCulture);
            }
        }
        
        public static string Office_Plugin_Install_Tips {
            get {
                return ResourceManager.GetString("Office_Plugin_Install_Tips", resourceCulture);
            }
        }
        
        public static string OOBE_Agree_TooTip {
            get {
                return ResourceManager.GetString("OOBE_Agree_TooTip", resourceCulture);
            }
        }

        public static string OOBE_Choose_Files {
            get {
                return ResourceManager.GetString("OOBE_Choose_Files", resourceCulture);
            }
        }
        
        public static string OOBE_Complet_Tip {
            get {
                return ResourceManager.GetString("OOBE_Complet_Tip", resourceCulture);
            }
        }
        
        public static string OOBE_CreateNewChat {
            get {
                return ResourceManager.GetString("OOBE_CreateNewChat", resourceCulture);
            }
        }
        
        public static string OOBE_Have_Learned {
            get {
                return ResourceManager.GetString("OOBE_Have_Learned", resourceCulture);
            }
        }
        
        public static string OOBE_Image_PleaseContinue_RemainingCardss {
            get {
                return ResourceManager.GetString("OOBE_Image_PleaseContinue_RemainingCardss", resourceCulture);
            }
        }
        
        public static string OOBE_Image_PleaseContinueCards {
            get {
                return ResourceManager.GetString("OOBE_Image_PleaseContinueCards", resourceCulture);
            }
        }
        
        public static string OOBE_Image_Tip {
            get {
                return ResourceManager.GetString("OOBE_Image_Tip", resourceCulture);
            }
        }
        
        public static string OOBE_JoinTheUser {
            get {
                return ResourceManager.GetString("OOBE_JoinTheUser", resourceCulture);
            }
        }
        
        public static string OOBE_Knowledge {
            get {
                return ResourceManager.GetString("OOBE_Knowledge", resourceCulture);
            }
        }
        
        public static string OOBE_LOG_IN {
            get {
                return ResourceManager.GetString("OOBE_LOG_IN", resourceCulture);
            }
        }
        public static string OOBE_LOG_IN_Tip {
            get {
                return ResourceManager.GetString("OOBE_LOG_IN_Tip", resourceCulture);
            }
        }

        public static string OOBE_Model {
            get {
                return ResourceManager.GetString("OOBE_Model", resourceCulture);
            }
        }
        
        public static string OOBE_NewConversation {
            get {
                return ResourceManager.GetString("OOBE_NewConversation", resourceCulture);
            }
        }
        
        public static string OOBE_Next_Step {
            get {
                return ResourceManager.GetString("OOBE_Next_Step", resourceCulture);
            }
        }
        
        public static string OOBE_Not_Added {
            get {
                return ResourceManager.GetString("OOBE_Not_Added", resourceCulture);
            }
        }
        
        public static string OOBE_ProtectionOfMinors {
            get {
                return ResourceManager.GetString("OOBE_ProtectionOfMinors", resourceCulture);
            }
        }
        
        public static string OOBE_ProtectionOfMinors_GotIt {
            get {
                return ResourceManager.GetString("OOBE_ProtectionOfMinors_GotIt", resourceCulture);
            }
        }
        
        public static string OOBE_PublicBeta_Applied {
            get {
                return ResourceManager.GetString("OOBE_PublicBeta_Applied", resourceCulture);
            }
        }
        
        public static string OOBE_PublicBeta_Apply {
            get {
                return ResourceManager.GetString("OOBE_PublicBeta_Apply", resourceCulture);
            }
        }

        public static string OOBE_PublicBeta_ApplyTile {
            get {
                return ResourceManager.GetString("OOBE_PublicBeta_ApplyTile", resourceCulture);
            }
        }

        public static string OOBE_PublicBeta_Error {
            get {
                return ResourceManager.GetString("OOBE_PublicBeta_Error", resourceCulture);
            }
        }

        public static string OOBE_PublicBeta_GetStatusError {
            get {
                return ResourceManager.GetString("OOBE_PublicBeta_GetStatusError", resourceCulture);
            }
        }
        
        public static string OOBE_PublicBeta_LogIn_Tip {
            get {
                return ResourceManager.GetString("OOBE_PublicBeta_LogIn_Tip", resourceCulture);
            }
        }
        
        public static string OOBE_PublicBeta_ReApply {
            get {
                return ResourceManager.GetString("OOBE_PublicBeta_ReApply", resourceCulture);
            }
        }

        public static string OOBE_PublicBeta_UnApproved {
            get {
                return ResourceManager.GetString("OOBE_PublicBeta_UnApproved", resourceCulture);
            }
        }
        
        public static string OOBE_PublicBeta_Wait {
            get {
                return ResourceManager.GetString("OOBE_PublicBeta_Wait", resourceCulture);
            }
        }
        
        public static string OOBE_PublicBeta_WaitForResult {
            get {
                return ResourceManager.GetString("OOBE_PublicBeta_WaitForResult", resourceCulture);
            }
        }
        
        public static string OOBE_Read_Article {
            get {
                return ResourceManager.GetString("OOBE_Read_Article", resourceCulture);
            }
        }

        public static string OOBE_Read_Tip_Generative {
            get {
                return ResourceManager.GetString("OOBE_Read_Tip_Generative", resourceCulture);
            }
        }

        public static string OOBE_ReadAll {
            get {
                return ResourceManager.GetString("OOBE_ReadAll", resourceCulture);
            }
        }
        
        public static string OOBE_ResultDataTraining {
            get {
                return ResourceManager.GetString("OOBE_ResultDataTraining", resourceCulture);
            }
        }
        
        public static string OOBE_Select_Model_AIPainting_Tip {
            get {
                return ResourceManager.GetString("OOBE_Select_Model_AIPainting_Tip", resourceCulture);
            }
        }
        
        public static string OOBE_Select_Model_Card_Tip {
            get {
                return ResourceManager.GetString("OOBE_Select_Model_Card_Tip", resourceCulture);
            }
        }
        
        public static string OOBE_Select_Model_Device_Tip {
            get {
                return ResourceManager.GetString("OOBE_Select_Model_Device_Tip", resourceCulture);
            }
        }
        
        public static string OOBE_Select_Model_Tip {
            get {
                return ResourceManager.GetString("OOBE_Select_Model_Tip", resourceCulture);
            }
        }
        
        public static string OOBE_Select_Model_Work_Tip {
            get {
                return ResourceManager.GetString("OOBE_Select_Model_Work_Tip", resourceCulture);
            }
        }
        
        public static string OOBE_Skip {
            get {
                return ResourceManager.GetString("OOBE_Skip", resourceCulture);
            }
        }
        
        public static string OOBE_Use_KnowledgeBase {
            get {
                return ResourceManager.GetString("OOBE_Use_KnowledgeBase", resourceCulture);
            }
        }
        
        public static string OOBE_UserEP_CheckedTip {
            get {
                return ResourceManager.GetString("OOBE_UserEP_CheckedTip", resourceCulture);
            }
        }
        
        public static string OOBE_UserExpereProgram {
            get {
                return ResourceManager.GetString("OOBE_UserExpereProgram", resourceCulture);
            }
        }
        
        public static string OOBE_Warm_Reminder {
            get {
                return ResourceManager.GetString("OOBE_Warm_Reminder", resourceCulture);
            }
        }
        
        public static string OOBE_Warm_Reminder_Btn_Agree {
            get {
                return ResourceManager.GetString("OOBE_Warm_Reminder_Btn_Agree", resourceCulture);
            }
        }
        
        public static string OOBE_Warm_Reminder_Btn_Disagree {
            get {
                return ResourceManager.GetString("OOBE_Warm_Reminder_Btn_Disagree", resourceCulture);
            }
        }
        
        public static string OOBE_Warm_Reminder_Tip {
            get {
                return ResourceManager.GetString("OOBE_Warm_Reminder_Tip", resourceCulture);
            }
        }
        
        public static string OOBE_Warm_Reminder_Tip_Foregoing {
            get {
                return ResourceManager.GetString("OOBE_Warm_Reminder_Tip_Foregoing", resourceCulture);
            }
        }
        
        public static string OOBE_Warm_Reminder_Tip_Generative {
            get {
                return ResourceManager.GetString("OOBE_Warm_Reminder_Tip_Generative", resourceCulture);
            }
        }
        
        public static string OOBE_Warm_Reminder_Tip_License {
            get {
                return ResourceManager.GetString("OOBE_Warm_Reminder_Tip_License", resourceCulture);
            }
        }
        
        public static string OOBE_Warm_Reminder_Tip_PrivacyStatement {
            get {
                return ResourceManager.GetString("OOBE_Warm_Reminder_Tip_PrivacyStatement", resourceCulture);
            }
        }

        public static string OOBE_Warm_Reminder_Tip_The {
            get {
                return ResourceManager.GetString("OOBE_Warm_Reminder_Tip_The", resourceCulture);
            }
        }
        
        public static string OOBE_Warm_Reminder_Tip_Young {
            get {
                return ResourceManager.GetString("OOBE_Warm_Reminder_Tip_Young", resourceCulture);
            }
        }
        
        public static string OOBE_Win_Tip_Content {
            get {
                return ResourceManager.GetString("OOBE_Win_Tip_Content", resourceCulture);
            }
        }
        
        public static string OOBE_Win_Tip_MethodOne {
            get {
                return ResourceManager.GetString("OOBE_Win_Tip_MethodOne", resourceCulture);
            }
        }
        
        public static string OOBE_Win_Tip_MethodTwo {
            get {
                return ResourceManager.GetString("OOBE_Win_Tip_MethodTwo", resourceCulture);
            }
        }
        
        public static string Open_eyeCare_Mode {
            get {
                return ResourceManager.GetString("Open_eyeCare_Mode", resourceCulture);
            }
        }
        
        public static string Open_Meeting_Avatar {
            get {
                return ResourceManager.GetString("Open_Meeting_Avatar", resourceCulture);
            }
        }
        
        public static string OpenPowerpoint {
            get {
                return ResourceManager.GetString("OpenPowerpoint", resourceCulture);
            }
        }
        
        public static string Optional {
            get {
                return ResourceManager.GetString("Optional", resourceCulture);
            }
        }
        
        public static string Othere {
            get {
                return ResourceManager.GetString("Othere", resourceCulture);
            }
        }
        
        public static string PDF_Back {
            get {
                return ResourceManager.GetString("PDF_Back", resourceCulture);
            }
        }
        
        public static string PE_Tip_ComingSoon {
            get {
                return ResourceManager.GetString("PE_Tip_ComingSoon", resourceCulture);
            }
        }
        
        public static string Plugins_Already_Installed {
            get {
                return ResourceManager.GetString("Plugins_Already_Installed", resourceCulture);
            }
        }
        
        public static string Plugins_Installed {
            get {
                return ResourceManager.GetString("Plugins_Installed", resourceCulture);
            }
        }
        
        public static string Plugins_NewVersion_Install {
            get {
                return ResourceManager.GetString("Plugins_NewVersion_Install", resourceCulture);
            }
        }
        
        public static string PowerOn_auto_start {
            get {
                return ResourceManager.GetString("PowerOn_auto_start", resourceCulture);
            }
        }
        
        public static string PPTTemplate_RelatedPages {
            get {
                return ResourceManager.GetString("PPTTemplate_RelatedPages", resourceCulture);
            }
        }
        
        public static string PPTTemplate_RelatedPages_First {
            get {
                return ResourceManager.GetString("PPTTemplate_RelatedPages_First", resourceCulture);
            }
        }
        
        public static string PPTTemplate_RelatedPages_Last {
            get {
                return ResourceManager.GetString("PPTTemplate_RelatedPages_Last", resourceCulture);
            }
        }
        
        public static string Preview_File_NotSupport {
            get {
                return ResourceManager.GetString("Preview_File_NotSupport", resourceCulture);
            }
        }
        
        public static string Problem_Description {
            get {
                return ResourceManager.GetString("Problem_Description", resourceCulture);
            }
        }
        
        public static string Problem_Description_Tips {
            get {
                return ResourceManager.GetString("Problem_Description_Tips", resourceCulture);
            }
        }
        
        public static string Prompt_Image {
            get {
                return ResourceManager.GetString("Prompt_Image", resourceCulture);
            }
        }
        
        public static string Related_result {
            get {
                return ResourceManager.GetString("Related_result", resourceCulture);
            }
        }
        
        public static string RelativeFile_FileModifyTime {
            get {
                return ResourceManager.GetString("RelativeFile_FileModifyTime", resourceCulture);
            }
        }
        
        public static string RelativeFile_FileName {
            get {
                return ResourceManager.GetString("RelativeFile_FileName", resourceCulture);
            }
        }
        
        public static string RelativeFile_FilePath {
            get {
                return ResourceManager.GetString("RelativeFile_FilePath", resourceCulture);
            }
        }
        
        public static string RelativeFile_FileStatus {
            get {
                return ResourceManager.GetString("RelativeFile_FileStatus", resourceCulture);
            }
        }
        
        public static string RelativeFile_Knowledge {
            get {
                return ResourceManager.GetString("RelativeFile_Knowledge", resourceCulture);
            }
        }
        
        public static string Required {
            get {
                return ResourceManager.GetString("Required", resourceCulture);
            }
        }
        
        public static string SealAccount_Appeal {
            get {
                return ResourceManager.GetString("SealAccount_Appeal", resourceCulture);
            }
        }
        
        public static string SealAccount_AppealContact {
            get {
                return ResourceManager.GetString("SealAccount_AppealContact", resourceCulture);
            }
        }
        
        public static string SealAccount_AppealContent {
            get {
                return ResourceManager.GetString("SealAccount_AppealContent", resourceCulture);
            }
        }
        
        public static string SealAccount_AppealError {
            get {
                return ResourceManager.GetString("SealAccount_AppealError", resourceCulture);
            }
        }
        
        public static string SealAccount_AppealProgressing {
            get {
                return ResourceManager.GetString("SealAccount_AppealProgressing", resourceCulture);
            }
        }
        
        public static string SealAccount_AppealSuccess {
            get {
                return ResourceManager.GetString("SealAccount_AppealSuccess", resourceCulture);
            }
        }
        
        public static string SealAccount_GotIt {
            get {
                return ResourceManager.GetString("SealAccount_GotIt", resourceCulture);
            }
        }
        
        public static string SealAccount_Link {
            get {
                return ResourceManager.GetString("SealAccount_Link", resourceCulture);
            }
        }
        
        public static string SealAccount_Title {
            get {
                return ResourceManager.GetString("SealAccount_Title", resourceCulture);
            }
        }
        
        public static string SealAccount_Title_2 {
            get {
                return ResourceManager.GetString("SealAccount_Title_2", resourceCulture);
            }
        }
        
        public static string SealAccount_Title_3 {
            get {
                return ResourceManager.GetString("SealAccount_Title_3", resourceCulture);
            }
        }
        
        public static string Search_DeviceMaintence {
            get {
                return ResourceManager.GetString("Search_DeviceMaintence", resourceCulture);
            }
        }
        
        public static string Select_Export_Folder {
            get {
                return ResourceManager.GetString("Select_Export_Folder", resourceCulture);
            }
        }
        
        public static string Select_Up_To_Document {
            get {
                return ResourceManager.GetString("Select_Up_To_Document", resourceCulture);
            }
        }
        
        public static string Setting_About {
            get {
                return ResourceManager.GetString("Setting_About", resourceCulture);
            }
        }
        
        public static string Setting_Account_Close {
            get {
                return ResourceManager.GetString("Setting_Account_Close", resourceCulture);
            }
        }
        
        public static string Setting_Account_Close_Bt {
            get {
                return ResourceManager.GetString("Setting_Account_Close_Bt", resourceCulture);
            }
        }
        
        public static string Setting_Account_Close_Info {
            get {
                return ResourceManager.GetString("Setting_Account_Close_Info", resourceCulture);
            }
        }
        
        public static string Setting_Account_Information {
            get {
                return ResourceManager.GetString("Setting_Account_Information", resourceCulture);
            }
        }
        
        public static string Setting_AccountClose_Content {
            get {
                return ResourceManager.GetString("Setting_AccountClose_Content", resourceCulture);
            }
        }
        
        public static string Setting_AccountClose_Title {
            get {
                return ResourceManager.GetString("Setting_AccountClose_Title", resourceCulture);
            }
        }
        
        public static string Setting_Analyze_Now {
            get {
                return ResourceManager.GetString("Setting_Analyze_Now", resourceCulture);
            }
        }
        
        public static string Setting_Analyze_Now_Tip {
            get {
                return ResourceManager.GetString("Setting_Analyze_Now_Tip", resourceCulture);
            }
        }
        
        public static string Setting_Check_Updates {
            get {
                return ResourceManager.GetString("Setting_Check_Updates", resourceCulture);
            }
        }
        
        public static string Setting_Cloud_Model_Priority {
            get {
                return ResourceManager.GetString("Setting_Cloud_Model_Priority", resourceCulture);
            }
        }
        
        public static string Setting_Cloud_Model_Priority_Tip {
            get {
                return ResourceManager.GetString("Setting_Cloud_Model_Priority_Tip", resourceCulture);
            }
        }
        
        public static string Setting_Confrim {
            get {
                return ResourceManager.GetString("Setting_Confrim", resourceCulture);
            }
        }
        
        public static string Setting_Current_Version {
            get {
                return ResourceManager.GetString("Setting_Current_Version", resourceCulture);
            }
        }
        
        public static string Setting_Default_Join {
            get {
                return ResourceManager.GetString("Setting_Default_Join", resourceCulture);
            }
        }
        
        public static string Setting_Default_Join_Tip {
            get {
                return ResourceManager.GetString("Setting_Default_Join_Tip", resourceCulture);
            }
        }
        
        public static string Setting_Downloading {
            get {
                return ResourceManager.GetString("Setting_Downloading", resourceCulture);
            }
        }
        
        public static string Setting_Feed_AppChannel {
            get {
                return ResourceManager.GetString("Setting_Feed_AppChannel", resourceCulture);
            }
        }
        
        public static string Setting_Feed_AppSource {
            get {
                return ResourceManager.GetString("Setting_Feed_AppSource", resourceCulture);
            }
        }
        
        public static string Setting_FeedBack_AccountAndSecurity {
            get {
                return ResourceManager.GetString("Setting_FeedBack_AccountAndSecurity", resourceCulture);
            }
        }
        
        public static string Setting_FeedBack_Bug {
            get {
                return ResourceManager.GetString("Setting_FeedBack_Bug", resourceCulture);
            }
        }
        
        public static string Setting_FeedBack_Complaint {
            get {
                return ResourceManager.GetString("Setting_FeedBack_Complaint", resourceCulture);
            }
        }
        
        public static string Setting_FeedBack_Roast {
            get {
                return ResourceManager.GetString("Setting_FeedBack_Roast", resourceCulture);
            }
        }
        
        public static string Setting_FeedBack_Seek_Advice_From {
            get {
                return ResourceManager.GetString("Setting_FeedBack_Seek_Advice_From", resourceCulture);
            }
        }
        
        public static string Setting_FeedBack_Suggest {
            get {
                return ResourceManager.GetString("Setting_FeedBack_Suggest", resourceCulture);
            }
        }
        
        public static string Setting_General_Setting {
            get {
                return ResourceManager.GetString("Setting_General_Setting", resourceCulture);
            }
        }
        
        public static string Setting_HighPerformance_Mode {
            get {
                return ResourceManager.GetString("Setting_HighPerformance_Mode", resourceCulture);
            }
        }
        
        public static string Setting_HighPerformance_ModeInfo {
            get {
                return ResourceManager.GetString("Setting_HighPerformance_ModeInfo", resourceCulture);
            }
        }
        
        public static string Setting_Install_Now {
            get {
                return ResourceManager.GetString("Setting_Install_Now", resourceCulture);
            }
        }
        
        public static string Setting_Knowledge_Addition {
            get {
                return ResourceManager.GetString("Setting_Knowledge_Addition", resourceCulture);
            }
        }
        
        public static string Setting_Knowledge_Analysis_Strategy {
            get {
                return ResourceManager.GetString("Setting_Knowledge_Analysis_Strategy", resourceCulture);
            }
        }
        
        public static string Setting_KnowledgeBase {
            get {
                return ResourceManager.GetString("Setting_KnowledgeBase", resourceCulture);
            }
        }
        
        public static string Setting_Evritra_AllRights_Reserved {
            get {
                return ResourceManager.GetString("Setting_Evritra_AllRights_Reserved", resourceCulture);
            }
        }
        
        public static string Setting_EvritraPrivacy {
            get {
                return ResourceManager.GetString("Setting_EvritraPrivacy", resourceCulture);
            }
        }
        
        public static string Setting_EvritraService {
            get {
                return ResourceManager.GetString("Setting_EvritraService", resourceCulture);
            }
        }
        
        public static string Setting_License_Agreement {
            get {
                return ResourceManager.GetString("Setting_License_Agreement", resourceCulture);
            }
        }
        
        public static string Setting_Local_Model_Priority {
            get {
                return ResourceManager.GetString("Setting_Local_Model_Priority", resourceCulture);
            }
        }
        
        public static string Setting_Local_Model_Priority_Tip {
            get {
                return ResourceManager.GetString("Setting_Local_Model_Priority_Tip", resourceCulture);
            }
        }
        
        public static string Setting_LogIn {
            get {
                return ResourceManager.GetString("Setting_LogIn", resourceCulture);
            }
        }
        
        public static string Setting_LogOut {
            get {
                return ResourceManager.GetString("Setting_LogOut", resourceCulture);
            }
        }
        
        public static string Setting_Memory_Rounds {
            get {
                return ResourceManager.GetString("Setting_Memory_Rounds", resourceCulture);
            }
        }
        
        public static string Setting_Memory_Rounds_Tip {
            get {
                return ResourceManager.GetString("Setting_Memory_Rounds_Tip", resourceCulture);
            }
        }
        
        public static string Setting_Model_Usage_Preferences {
            get {
                return ResourceManager.GetString("Setting_Model_Usage_Preferences", resourceCulture);
            }
        }
        
        public static string Setting_New_Version {
            get {
                return ResourceManager.GetString("Setting_New_Version", resourceCulture);
            }
        }
        
        public static string Setting_Please_Select_StartTime_Analyze {
            get {
                return ResourceManager.GetString("Setting_Please_Select_StartTime_Analyze", resourceCulture);
            }
        }
        
        public static string Setting_Privacy_Policy {
            get {
                return ResourceManager.GetString("Setting_Privacy_Policy", resourceCulture);
            }
        }
        
        public static string Setting_Sensitive_Word_Filtering {
            get {
                return ResourceManager.GetString("Setting_Sensitive_Word_Filtering", resourceCulture);
            }
        }
        
        public static string Setting_Start {
            get {
                return ResourceManager.GetString("Setting_Start", resourceCulture);
            }
        }
        
        public static string Setting_Start_Des {
            get {
                return ResourceManager.GetString("Setting_Start_Des", resourceCulture);
            }
        }
        
        public static string Setting_System_Setting {
            get {
                return ResourceManager.GetString("Setting_System_Setting", resourceCulture);
            }
        }
        
        public static string Setting_Time_Period_Analysis {
            get {
                return ResourceManager.GetString("Setting_Time_Period_Analysis", resourceCulture);
            }
        }
        
        public static string Setting_Time_Period_Analysis_Tip {
            get {
                return ResourceManager.GetString("Setting_Time_Period_Analysis_Tip", resourceCulture);
            }
        }
        
        public static string Setting_To {
            get {
                return ResourceManager.GetString("Setting_To", resourceCulture);
            }
        }
        
        public static string Setting_Update_Version {
            get {
                return ResourceManager.GetString("Setting_Update_Version", resourceCulture);
            }
        }
        
        public static string Setting_Used_Only_Once {
            get {
                return ResourceManager.GetString("Setting_Used_Only_Once", resourceCulture);
            }
        }
        
        public static string Setting_Used_Only_Once_Tip {
            get {
                return ResourceManager.GetString("Setting_Used_Only_Once_Tip", resourceCulture);
            }
        }
        
        public static string Setting_User_Agreement {
            get {
                return ResourceManager.GetString("Setting_User_Agreement", resourceCulture);
            }
        }
        
        public static string Setting_UserExperience {
            get {
                return ResourceManager.GetString("Setting_UserExperience", resourceCulture);
            }
        }
        
        public static string Setting_Version_Information {
            get {
                return ResourceManager.GetString("Setting_Version_Information", resourceCulture);
            }
        }
        
        public static string SettingTimeMsg {
            get {
                return ResourceManager.GetString("SettingTimeMsg", resourceCulture);
            }
        }
        
        public static string SplashScreen_LLMLoading {
            get {
                return ResourceManager.GetString("SplashScreen_LLMLoading", resourceCulture);
            }
        }
        
        public static string Start_Initialization_Completed {
            get {
                return ResourceManager.GetString("Start_Initialization_Completed", resourceCulture);
            }
        }
        
        public static string Start_Initializing {
            get {
                return ResourceManager.GetString("Start_Initializing", resourceCulture);
            }
        }
        
        public static string Start_OneTip {
            get {
                return ResourceManager.GetString("Start_OneTip", resourceCulture);
            }
        }
        
        public static string Start_Process_Initializing {
            get {
                return ResourceManager.GetString("Start_Process_Initializing", resourceCulture);
            }
        }
        
        public static string Start_ThreeTip {
            get {
                return ResourceManager.GetString("Start_ThreeTip", resourceCulture);
            }
        }
        
        public static string Start_TwoTip {
            get {
                return ResourceManager.GetString("Start_TwoTip", resourceCulture);
            }
        }
        
        public static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }
        
        public static string Support_uploading {
            get {
                return ResourceManager.GetString("Support_uploading", resourceCulture);
            }
        }
        
        public static string Switch_Cloud_No_More_Tips {
            get {
                return ResourceManager.GetString("Switch_Cloud_No_More_Tips", resourceCulture);
            }
        }
        
        public static string Switch_Cloud_Tips {
            get {
                return ResourceManager.GetString("Switch_Cloud_Tips", resourceCulture);
            }
        }
        
        public static string Switch_To_Cloud_Text {
            get {
                return ResourceManager.GetString("Switch_To_Cloud_Text", resourceCulture);
            }
        }
        
        public static string Template_MasterPainter {
            get {
                return ResourceManager.GetString("Template_MasterPainter", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_Cancel {
            get {
                return ResourceManager.GetString("TemporaryAvatar_Cancel", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_ComeBackNow {
            get {
                return ResourceManager.GetString("TemporaryAvatar_ComeBackNow", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_DepartureClose {
            get {
                return ResourceManager.GetString("TemporaryAvatar_DepartureClose", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_DepartureOpened {
            get {
                return ResourceManager.GetString("TemporaryAvatar_DepartureOpened", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_ExitContent {
            get {
                return ResourceManager.GetString("TemporaryAvatar_ExitContent", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_ExitTip {
            get {
                return ResourceManager.GetString("TemporaryAvatar_ExitTip", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_ExitTitle {
            get {
                return ResourceManager.GetString("TemporaryAvatar_ExitTitle", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_LeaveTheRoom {
            get {
                return ResourceManager.GetString("TemporaryAvatar_LeaveTheRoom", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_OpenFailed {
            get {
                return ResourceManager.GetString("TemporaryAvatar_OpenFailed", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_OpenForYor_Temporay_Leave {
            get {
                return ResourceManager.GetString("TemporaryAvatar_OpenForYor_Temporay_Leave", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_Recording {
            get {
                return ResourceManager.GetString("TemporaryAvatar_Recording", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_Standing {
            get {
                return ResourceManager.GetString("TemporaryAvatar_Standing", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_TemporaryDparture_Tip {
            get {
                return ResourceManager.GetString("TemporaryAvatar_TemporaryDparture_Tip", resourceCulture);
            }
        }
        
        public static string TemporaryAvatar_UsingVirtualAvatar {
            get {
                return ResourceManager.GetString("TemporaryAvatar_UsingVirtualAvatar", resourceCulture);
            }
        }
        
        public static string Text_NeedToKnowTitle {
            get {
                return ResourceManager.GetString("Text_NeedToKnowTitle", resourceCulture);
            }
        }
        
        public static string Text_PlaceAnnexTip {
            get {
                return ResourceManager.GetString("Text_PlaceAnnexTip", resourceCulture);
            }
        }
        
        public static string Text_PlaceHolder {
            get {
                return ResourceManager.GetString("Text_PlaceHolder", resourceCulture);
            }
        }
        
        public static string TextInputTip_ConferenceSummary {
            get {
                return ResourceManager.GetString("TextInputTip_ConferenceSummary", resourceCulture);
            }
        }
        
        public static string TextInputTip_Document {
            get {
                return ResourceManager.GetString("TextInputTip_Document", resourceCulture);
            }
        }
        
        public static string TextInputTip_DocumentPolishing {
            get {
                return ResourceManager.GetString("TextInputTip_DocumentPolishing", resourceCulture);
            }
        }
        
        public static string TextInputTip_Email_Summary {
            get {
                return ResourceManager.GetString("TextInputTip_Email_Summary", resourceCulture);
            }
        }
        
        public static string Tip_CloudVoice_Tip {
            get {
                return ResourceManager.GetString("Tip_CloudVoice_Tip", resourceCulture);
            }
        }

        public static string Tip_Copied {
            get {
                return ResourceManager.GetString("Tip_Copied", resourceCulture);
            }
        }
        
        public static string Tip_Copy {
            get {
                return ResourceManager.GetString("Tip_Copy", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_Five {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_Five", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_Four {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_Four", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_One {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_One", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_Over {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_Over", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_StepFive {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_StepFive", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_StepFour {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_StepFour", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_StepThree {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_StepThree", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_StepTwo {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_StepTwo", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_Three {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_Three", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_Two {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_Two", resourceCulture);
            }
        }
        
        public static string Tip_Copy_Pending_TwoStep {
            get {
                return ResourceManager.GetString("Tip_Copy_Pending_TwoStep", resourceCulture);
            }
        }
        
        public static string Tip_Device_Assistant {
            get {
                return ResourceManager.GetString("Tip_Device_Assistant", resourceCulture);
            }
        }
        
        public static string Tip_EmailPEFailed {
            get {
                return ResourceManager.GetString("Tip_EmailPEFailed", resourceCulture);
            }
        }
        
        public static string Tip_Exit_Tip {
            get {
                return ResourceManager.GetString("Tip_Exit_Tip", resourceCulture);
            }
        }
        
        public static string Tip_Export_Successful {
            get {
                return ResourceManager.GetString("Tip_Export_Successful", resourceCulture);
            }
        }
        
        public static string Tip_Failed_ObtainFile_Information {
            get {
                return ResourceManager.GetString("Tip_Failed_ObtainFile_Information", resourceCulture);
            }
        }
        
        public static string Tip_FileSize_Tip {
            get {
                return ResourceManager.GetString("Tip_FileSize_Tip", resourceCulture);
            }
        }
        
        public static string Tip_FileSize_Tip10 {
            get {
                return ResourceManager.GetString("Tip_FileSize_Tip10", resourceCulture);
            }
        }
        
        public static string Tip_FileType_Tip {
            get {
                return ResourceManager.GetString("Tip_FileType_Tip", resourceCulture);
            }
        }
        
        public static string Tip_Fill_ProblemDescription {
            get {
                return ResourceManager.GetString("Tip_Fill_ProblemDescription", resourceCulture);
            }
        }
        
        public static string Tip_General_Ability {
            get {
                return ResourceManager.GetString("Tip_General_Ability", resourceCulture);
            }
        }
        
        public static string Tip_Help_Center {
            get {
                return ResourceManager.GetString("Tip_Help_Center", resourceCulture);
            }
        }
        
        public static string Tip_How_CreateKnowledgeBase {
            get {
                return ResourceManager.GetString("Tip_How_CreateKnowledgeBase", resourceCulture);
            }
        }
        
        public static string Tip_How_CreateKnowledgeBase_Illustrate {
            get {
                return ResourceManager.GetString("Tip_How_CreateKnowledgeBase_Illustrate", resourceCulture);
            }
        }
        
        public static string Tip_More {
            get {
                return ResourceManager.GetString("Tip_More", resourceCulture);
            }
        }
        
        public static string Tip_Session_Function {
            get {
                return ResourceManager.GetString("Tip_Session_Function", resourceCulture);
            }
        }
        
        public static string Tip_SettingPerformanceMode {
            get {
                return ResourceManager.GetString("Tip_SettingPerformanceMode", resourceCulture);
            }
        }
        
        public static string Tip_SettingPerformanceMode1 {
            get {
                return ResourceManager.GetString("Tip_SettingPerformanceMode1", resourceCulture);
            }
        }
        
        public static string Tip_SettingPerformanceMode2 {
            get {
                return ResourceManager.GetString("Tip_SettingPerformanceMode2", resourceCulture);
            }
        }
        
        public static string Tip_Tripartite_Assistant {
            get {
                return ResourceManager.GetString("Tip_Tripartite_Assistant", resourceCulture);
            }
        }
        
        public static string Tip_UploadFileFailed {
            get {
                return ResourceManager.GetString("Tip_UploadFileFailed", resourceCulture);
            }
        }

        public static string Toast_Local_InUse_Remove_Conversation {
            get {
                return ResourceManager.GetString("Toast_Local_InUse_Remove_Conversation", resourceCulture);
            }
        }
        
        public static string Toast_Local_Tips_InUse {
            get {
                return ResourceManager.GetString("Toast_Local_Tips_InUse", resourceCulture);
            }
        }
        
        public static string Toast_Local_Tips_InUse_Document {
            get {
                return ResourceManager.GetString("Toast_Local_Tips_InUse_Document", resourceCulture);
            }
        }
        
        public static string ToolTip_AddAnnex {
            get {
                return ResourceManager.GetString("ToolTip_AddAnnex", resourceCulture);
            }
        }
        
        public static string ToolTip_CreateChat {
            get {
                return ResourceManager.GetString("ToolTip_CreateChat", resourceCulture);
            }
        }
        
        public static string ToolTip_MoreMenu {
            get {
                return ResourceManager.GetString("ToolTip_MoreMenu", resourceCulture);
            }
        }
        
        public static string ToolTip_Select_File {
            get {
                return ResourceManager.GetString("ToolTip_Select_File", resourceCulture);
            }
        }
        
        public static string ToolTip_Send {
            get {
                return ResourceManager.GetString("ToolTip_Send", resourceCulture);
            }
        }
        
        public static string ToolTip_Topping {
            get {
                return ResourceManager.GetString("ToolTip_Topping", resourceCulture);
            }
        }
        
        public static string ToolTip_UnTopping {
            get {
                return ResourceManager.GetString("ToolTip_UnTopping", resourceCulture);
            }
        }
        
        public static string ToolTip_VoiceInput {
            get {
                return ResourceManager.GetString("ToolTip_VoiceInput", resourceCulture);
            }
        }
        
        public static string Update_Cancelled {
            get {
                return ResourceManager.GetString("Update_Cancelled", resourceCulture);
            }
        }
        
        public static string Update_Cancle {
            get {
                return ResourceManager.GetString("Update_Cancle", resourceCulture);
            }
        }
        
        public static string Update_CheckForUpdates {
            get {
                return ResourceManager.GetString("Update_CheckForUpdates", resourceCulture);
            }
        }
        
        public static string Update_Checking {
            get {
                return ResourceManager.GetString("Update_Checking", resourceCulture);
            }
        }
        
        public static string Update_CheckUpdateContent {
            get {
                return ResourceManager.GetString("Update_CheckUpdateContent", resourceCulture);
            }
        }
        
        public static string Update_DownloadBT_Content {
            get {
                return ResourceManager.GetString("Update_DownloadBT_Content", resourceCulture);
            }
        }
        
        public static string Update_DownloadExitBT_Content {
            get {
                return ResourceManager.GetString("Update_DownloadExitBT_Content", resourceCulture);
            }
        }
        
        public static string Update_Downloading {
            get {
                return ResourceManager.GetString("Update_Downloading", resourceCulture);
            }
        }
        
        public static string Update_DownloadProgress {
            get {
                return ResourceManager.GetString("Update_DownloadProgress", resourceCulture);
            }
        }
        
        public static string Update_Dscription {
            get {
                return ResourceManager.GetString("Update_Dscription", resourceCulture);
            }
        }
        
        public static string Update_ExitApp {
            get {
                return ResourceManager.GetString("Update_ExitApp", resourceCulture);
            }
        }
        
        public static string Update_Failed {
            get {
                return ResourceManager.GetString("Update_Failed", resourceCulture);
            }
        }
        
        public static string Update_ImmediateDownload {
            get {
                return ResourceManager.GetString("Update_ImmediateDownload", resourceCulture);
            }
        }
        
        public static string Update_Installing {
            get {
                return ResourceManager.GetString("Update_Installing", resourceCulture);
            }
        }

        public static string Update_NewVersion {
            get {
                return ResourceManager.GetString("Update_NewVersion", resourceCulture);
            }
        }
        
        public static string Update_NoNewVersion {
            get {
                return ResourceManager.GetString("Update_NoNewVersion", resourceCulture);
            }
        }
        
        public static string Update_Restart {
            get {
                return ResourceManager.GetString("Update_Restart", resourceCulture);
            }
        }
        
        public static string Update_Retry {
            get {
                return ResourceManager.GetString("Update_Retry", resourceCulture);
            }
        }
        
        public static string Update_String {
            get {
                return ResourceManager.GetString("Update_String", resourceCulture);
            }
        }
        
        public static string Update_String1 {
            get {
                return ResourceManager.GetString("Update_String1", resourceCulture);
            }
        }
        
        public static string Update_Succeed {
            get {
                return ResourceManager.GetString("Update_Succeed", resourceCulture);
            }
        }
        
        public static string Upload_Feed_Image {
            get {
                return ResourceManager.GetString("Upload_Feed_Image", resourceCulture);
            }
        }
        
        public static string Use_cloud {
            get {
                return ResourceManager.GetString("Use_cloud", resourceCulture);
            }
        }
        
        public static string Voice_Broadcast {
            get {
                return ResourceManager.GetString("Voice_Broadcast", resourceCulture);
            }
        }
        
        public static string Warn_Sorry {
            get {
                return ResourceManager.GetString("Warn_Sorry", resourceCulture);
            }
        }
        
        public static string Watermark_GeneratedByAI {
            get {
                return ResourceManager.GetString("Watermark_GeneratedByAI", resourceCulture);
            }
        }
        
        public static string Win_Tip {
            get {
                return ResourceManager.GetString("Win_Tip", resourceCulture);
            }
        }
        
        public static string Win_Tip_Dialogue {
            get {
                return ResourceManager.GetString("Win_Tip_Dialogue", resourceCulture);
            }
        }
        
        public static string Win_Weekly_Content {
            get {
                return ResourceManager.GetString("Win_Weekly_Content", resourceCulture);
            }
        }
        
        public static string Work_Assistant {
            get {
                return ResourceManager.GetString("Work_Assistant", resourceCulture);
            }
        }
        
        public static string Work_Assistant_Ranslate_Passage {
            get {
                return ResourceManager.GetString("Work_Assistant_Ranslate_Passage", resourceCulture);
            }
        }
        
        public static string Work_Assistant_Ranslate_Passage_Des {
            get {
                return ResourceManager.GetString("Work_Assistant_Ranslate_Passage_Des", resourceCulture);
            }
        }
        
        public static string Work_Assistant_Two {
            get {
                return ResourceManager.GetString("Work_Assistant_Two", resourceCulture);
            }
        }
        
        public static string WorkMode {
            get {
                return ResourceManager.GetString("WorkMode", resourceCulture);
            }
        }
        
        public static string YouCanTryAsking {
            get {
                return ResourceManager.GetString("YouCanTryAsking", resourceCulture);
            }
        }
    }
}
