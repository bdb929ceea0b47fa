/*
 * Chooses the chat list's DataTemplate for each message model by the model's exact runtime type.
 * Templates are assigned as properties and are copied into a type-to-template dictionary only when
 * InitialDataTemplate is set. SelectTemplate then looks each item up in that dictionary and falls
 * back to the base selector for types it doesn't know. Several model types share one template.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static DravoVel.Framework.Logs;
using System.Windows.Controls.Primitives;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Device;
using DravoVel.Model.Entity.Chat;
using DravoVel.Model.Entity.Chat.DiskChat;
using DravoVel.Model.Entity.Toast;
using Microsoft.Win32;

namespace DravoVel.WinUI.Template
{
    internal class ChatItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each template property is read only once, inside InitialTemplate. A value assigned after
        /// InitialDataTemplate has been set never reaches the selector.
        /// </summary>
        public DataTemplate AskNormalDataTemplate { get; set; }

        public DataTemplate AnswerNormalDataTemplate { get; set; }

        public DataTemplate CompleteTipsTemplate { get; set; }

        public DataTemplate SetDeviceDataTemplate { get; set; }
        
        public DataTemplate AppletDataTemplate { get; set; }

        public DataTemplate DocumentTemplate { get; set; }

        public DataTemplate PPTTemplate { get; set; }

        public DataTemplate NoResultTipTemplate { get; set; }
        
        public DataTemplate TemporaryAvatarTemplate { get; set; }
        
        public DataTemplate ExitTemporaryAvatarTemplate { get; set; }
        
        public DataTemplate EmailSummaryDataTemplate { get; set; }
        
        public DataTemplate MeetingInvitationDataTemplate { get; set; }
        
        public DataTemplate ImageTemplate { get; set; }
        
        public DataTemplate DeviceObtainPerformanceDataTemplate { get; set; }
        
        public DataTemplate DeviceBatteryDataTemplate { get; set; }

        public DataTemplate DeviceDataSwitchTemplate { get; set; }

        public DataTemplate DeviceDataHardwareTemplate { get; set; }

        public DataTemplate DeviceDolbyDataTemplate { get; set; }

        public DataTemplate DeviceUSBDataTemplate { get; set; }

        public DataTemplate DualFusionDataTemplate { get; set; }

        public DataTemplate ExitDualFusionDataTemplate { get; set; }

        public DataTemplate DocumentRefineDataTemplate { get; set; }
        public DataTemplate WarnTipsTemplate { get; set; }

        public DataTemplate LoadingTemplate { get; set; }

        public DataTemplate EvritraIDLoginTemplate { get; set; }

        public DataTemplate StoreDownloadTemplate { get; set; }

        public DataTemplate LocalModelCLoseDataTemplate { get; set; }

        public DataTemplate DeviceMicrophoneSwitchTemplate { get; set; }
        
        public DataTemplate DeviceMaintenceInfosTemplate { get; set; }
        
        public DataTemplate QuestionDiskTemplate { get; set; }
        
        public DataTemplate AddDiskTemplate { get; set; }
        
        public DataTemplate JumpToBaiyingServiceTemplate { get; set; }
        
        public DataTemplate ShopInformationDataTemplate { get; set; }
        
        public DataTemplate OrderInfoDataTemplate { get; set; }
        
        public DataTemplate JumpToBaiyingOnlineTemplate { get; set; }

        public DataTemplate AiPptIntentTemplate { get; set; }

        public DataTemplate PublicPromptTemplate { get; set; }
        
        
        /// <summary>
        /// Keyed by the model's exact Type. InitialTemplate fills it and SelectTemplate reads it.
        /// </summary>
        Dictionary<Type, DataTemplate> templateMapping = new Dictionary<Type, DataTemplate>();

        /// <summary>
        /// This is a write-only trigger: the assigned value is ignored and the setter only builds
        /// the mapping. It must therefore be set after every other template property. It must also
        /// be set only once, because a second set would Add the same keys again and Dictionary.Add
        /// throws ArgumentException on a duplicate key.
        /// </summary>
        public DataTemplate InitialDataTemplate
        {
            set
            {
                InitialTemplate();
            }
        }

        void InitialTemplate()
        {
            // Any template property still null at this point is stored as null. SelectTemplate
            // then returns null for that type without falling back to the base selector.
            templateMapping.Add(typeof(ChatAskNormalModel), AskNormalDataTemplate);

            // ChatMagicModel uses the email summary template, the same one
            // ChatAnswerEmailSummaryModel gets below.
            templateMapping.Add(typeof(ChatMagicModel), EmailSummaryDataTemplate);

            templateMapping.Add(typeof(ChatWidgetResolvedModel), CompleteTipsTemplate);

            templateMapping.Add(typeof(ChatAnswerRelevantModel), DocumentTemplate);

            templateMapping.Add(typeof(ChatAnswerNullModel), NoResultTipTemplate);

            templateMapping.Add(typeof(ChatTemporaryAvatarModel), TemporaryAvatarTemplate);

            templateMapping.Add(typeof(ChatAnswerExitTemporaryAvatarModel), ExitTemporaryAvatarTemplate);

            templateMapping.Add(typeof(ChatAnswerEmailSummaryModel), EmailSummaryDataTemplate);

            templateMapping.Add(typeof(ChatAnswerMeetingInvitationModel), MeetingInvitationDataTemplate);

            templateMapping.Add(typeof(ChatAnswerImageModel), ImageTemplate);
            
            templateMapping.Add(typeof(ChatAnswerDeviceListPerformanceModel), DeviceObtainPerformanceDataTemplate);

            templateMapping.Add(typeof(ChatAnswerDualFusionModel), DualFusionDataTemplate);

            templateMapping.Add(typeof(ChatAnswerExitDualFusionModel), ExitDualFusionDataTemplate);

            // ChatAnswerLocalModedl shares AskNormalDataTemplate with ChatAskNormalModel instead
            // of using an answer template.
            templateMapping.Add(typeof(ChatAnswerLocalModedl), AskNormalDataTemplate);

            templateMapping.Add(typeof(ChatAnswerDeviceModel), SetDeviceDataTemplate);
            
            templateMapping.Add(typeof(AppletModel), AppletDataTemplate);
            
            // ChatAnswerCompleteSetupDeviceModel shares CompleteTipsTemplate with
            // ChatWidgetResolvedModel.
            templateMapping.Add(typeof(ChatAnswerCompleteSetupDeviceModel), CompleteTipsTemplate);
            
            templateMapping.Add(typeof(ChatAnswerDeviceBatteryModel), DeviceBatteryDataTemplate);
            
            templateMapping.Add(typeof(ChatAnswerDeviceSwitchModel), DeviceDataSwitchTemplate);
            
            templateMapping.Add(typeof(ChatAnswerHardwareInfoModel), DeviceDataHardwareTemplate);
            
            templateMapping.Add(typeof(ChatAnswerDeviceDolbyModel), DeviceDolbyDataTemplate);
            
            templateMapping.Add(typeof(ChatAnswerDeviceUSBModel), DeviceUSBDataTemplate);
            
            templateMapping.Add(typeof(ChatAnswerPPTIndexModel), PPTTemplate);

            // Normal, document summary and translation answers all share AnswerNormalDataTemplate.
            templateMapping.Add(typeof(ChatAnswerNormalModel), AnswerNormalDataTemplate);

            templateMapping.Add(typeof(ChatAnswerDocumentSummaryModel), AnswerNormalDataTemplate);

            templateMapping.Add(typeof(ChatAnswerTranslationModel), AnswerNormalDataTemplate);
            
            // This entry matches only items whose type is exactly ChatBaseModel. Because lookup is
            // by exact type, subclasses that are not listed here do not get this loading template.
            templateMapping.Add(typeof(ChatBaseModel), LoadingTemplate);

            templateMapping.Add(typeof(EvritraIDLoginModel), EvritraIDLoginTemplate);

            templateMapping.Add(typeof(ChatAnswerDocumentPolishingModel), DocumentRefineDataTemplate);

            templateMapping.Add(typeof(ChatAnswerStoreModel), StoreDownloadTemplate);

            templateMapping.Add(typeof(ChatAnswerLocalModelCloseModel), LocalModelCLoseDataTemplate);

            templateMapping.Add(typeof(ChatAnswerDeviceMicrophoneModel), DeviceMicrophoneSwitchTemplate);
            
            templateMapping.Add(typeof(ChatAnswerDeviceMaintenceModel), DeviceMaintenceInfosTemplate);
            
            templateMapping.Add(typeof(AiPptIntentModel), AiPptIntentTemplate);
            
            templateMapping.Add(typeof(ChatQuestionDiskModel), QuestionDiskTemplate);
            
            templateMapping.Add(typeof(ChatBaiyingServiceModel), JumpToBaiyingServiceTemplate);
            
            templateMapping.Add(typeof(ChatShopInfoModel), ShopInformationDataTemplate);
            
            templateMapping.Add(typeof(ChatOrderInfoModel), OrderInfoDataTemplate);
            
            templateMapping.Add(typeof(ChatOnlineModel), JumpToBaiyingOnlineTemplate);
            
            templateMapping.Add(typeof(ChatAddDiskModel), AddDiskTemplate);

            templateMapping.Add(typeof(TipCardModel), PublicPromptTemplate);
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // item must not be null, because GetType is called on it here before any check.
            Log("ConversationItemTemplateSelector SelectTemplate Item type is " + item.GetType()?.ToString());

            Type t = item.GetType();
            // Lookup is by exact type. For example, an instance of a class derived from
            // ChatAnswerNormalModel misses unless its own type is registered.
            if (templateMapping.ContainsKey(t))
            {
                return templateMapping[t];
            }
            // The base DataTemplateSelector returns null, so an unknown type gets no template from
            // this selector.
            return base.SelectTemplate(item, container);
        }
    }
}
