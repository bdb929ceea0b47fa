/*
 * Turns reply objects from the chat and device services, and history, knowledge-base, update and
 * version responses, into the view's entity models. Many chat and device mappers copy Lid into
 * SentenceId, Done or a fixed true into IsEnd, and the reply's Safety. They set a fixed ChatType
 * and return null when the reply or its Data is missing. A few go beyond the data: the PPT index
 * mapper opens decks through PowerPoint interop, exports slides to JPG files and builds bitmaps on
 * the UI thread; the disk mapper sums the machine's ready drives; the relevant-file mapper reads
 * file sizes from disk; and the two service cards look up uninstall registry keys. The class keeps
 * no state, and GetFileType, GetFileSize and FormatSize are small helpers used by some of the
 * mappers.
 */
using DravoVel.Framework;
using DravoVel.Framework.Configuration;
using DravoVel.Framework.Extension;
using DravoVel.Localization;
using DravoVel.Model.Data;
using DravoVel.Model.Data.Resp;
using DravoVel.Model.Entity;
using DravoVel.Model.Entity.Chat;
using DravoVel.Model.Entity.Chat.DiskChat;
using DravoVel.Model.Entity.Device;
using DravoVel.Model.Entity.Toast;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using static DravoVel.Framework.Logs;

namespace DravoVel.ViewModel
{
    public static class DataToEntityParser
    {
        /// <summary>
        /// Has no null guard, unlike most mappers here, so callers must pass a non-null reply; a
        /// missing Data only leaves ChatText null. SentenceId comes from Lid and IsEnd from Done,
        /// the same pairing the chat mappers below use.
        /// </summary>
        public static AiPptIntentModel ChatDataToAiPptIntentModel(this BaseResp<ChatResp> chat)
        {
            return new AiPptIntentModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.PPTGenerate
            };
        }

        public static ChatAnswerNormalModel ChatDataToChatAnswerNormalModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerNormalModel");
            // Returns null when the reply or its Data is missing, so callers must check the result
            // before use; the same guard recurs in most mappers below.
            if (chat?.Data == null)
                return null;
            var model = new ChatAnswerNormalModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.Chat,
                HasRelevant = false,
                Safety = chat.Data?.Safety,
            };

            // The suggestion block is copied only when its text has non-whitespace content;
            // otherwise UseDeviceSuggestion keeps the model's default and the suggestion text and
            // command stay unset.
            if (!string.IsNullOrWhiteSpace(chat.DeviceSuggestion?.Text))
            {
                model.UseDeviceSuggestion = true;
                model.DeviceSuggestionText = chat.DeviceSuggestion.Text;
                model.DeviceSuggestionContent = chat.DeviceSuggestion.DeviceCommand;
            }

            return model;
        }

        public static ChatAnswerImageModel ChatDataToChatAnswerImageModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerImageModel");
            if (chat?.Data == null)
                return null;
            // BmpImage is always created, even when the reply has no single image; then Thumb and
            // ImageData are both null. Thumb decodes the base64 string through the
            // Base64ToImageSource extension, while ImageData keeps the raw string.
            var model = new ChatAnswerImageModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.Image,
                BmpImage = new ImageInfo
                {
                    Thumb = chat.Data?.Base64Image?.ImageBase64?.Base64ToImageSource(),
                    ImageData = chat.Data?.Base64Image?.ImageBase64
                },
                ThumbImages = new ObservableCollection<ImageInfo>(),
                DeviceLanguage = chat.DeviceLanguage,
                IsUseCloud = chat.IsUseCloud,
            };
            // The image list wins over the single image. When Base64Images is non-null, every
            // entry becomes a thumbnail, even if the list is empty, and Base64Image is then used
            // only for BmpImage. Each thumbnail carries the reply's Action.
            if (chat.Data?.Base64Images != null)
            {
                foreach (var item in chat.Data?.Base64Images)
                {
                    var thumb = new ImageInfo();
                    thumb.RawData = item;
                    thumb.Action = chat.Data?.Action;
                    if (thumb != null)
                    {
                        model.ThumbImages.Add(thumb);
                    }
                }
            }
            else if (chat.Data?.Base64Image != null)
            {
                // Fallback when there is no list: the single image becomes the only thumbnail, so
                // a reply with just Base64Image has it both as BmpImage and in ThumbImages.
                var thumb = new ImageInfo();
                thumb.RawData = chat.Data?.Base64Image;
                thumb.Action = chat.Data?.Action;
                if (thumb != null)
                {
                    model.ThumbImages.Add(thumb);
                }
            }
            model.Safety = chat.Data?.Safety;
            return model;
        }

        public static ChatAnswerRelevantModel ChatDataToChatAnswerRelavantsModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerRelavantModel");
            if (chat?.Data == null)
                return null;
            // SourceFiles keeps the raw path strings from the reply, and FileList below is derived
            // from them.
            var model = new ChatAnswerRelevantModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                SourceFiles = chat.Data?.FileList,
                ChatType = ChatType.Relevant,
            };
            // FileList is built only while it is still null and there are source paths, so a
            // FileList that is already set is kept. Each path becomes one FileModel, in the same
            // order.
            if (model.FileList == null && model.SourceFiles != null)
            {
                model.FileList = new List<FileModel>();
                foreach (var item in model.SourceFiles)
                {
                    Log("DataToEntityParser ChatDataToChatAnswerRelavantModel File: " + item);
                    // Splitting on backslashes takes the last segment as the display name. For
                    // example, "C:\Docs\plan.docx" gives "plan.docx", and a path with no backslash
                    // is used whole.
                    string[] fileNameWithPath = item.Split('\\');
                    var file = new FileModel()
                    {
                        FileName = fileNameWithPath.LastOrDefault(),
                        Path = item,
                    };

                    // The icon type comes from the extension through GetFileType, which falls back
                    // to PDF.
                    ChatSelectFileIconType fileType = GetFileType(item);

                    file.FileType = fileType;

                    // Reads the size from disk at mapping time. An empty string means the path was
                    // blank, the file was missing, or it could not be read.
                    string filesize = GetFileSize(item);

                    file.FileSize = filesize;

                    model.FileList.Add(file);
                }
            }

            // FileCount is set only for a non-empty list, so with no files it keeps the model's
            // default.
            if (model.FileList?.Count > 0)
            {
                model.FileCount = model.FileList.Count;
            }

            model.Safety = chat.Data?.Safety;
            return model;
        }


        /// <summary>
        /// Not an extension method, unlike its neighbours, so it is called with the reply as a
        /// plain argument. Resolved is always true here.
        /// </summary>
        public static ChatWidgetResolvedModel ChatDataToChatWidgetResolvedModel(BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatWidgetResolvedModel");
            if (chat?.Data == null)
                return null;
            return new ChatWidgetResolvedModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                Resolved = true,
                ChatType = ChatType.WidgetResolved,
                Safety = chat.Data?.Safety,
            };
        }

        /// <summary>
        /// File is taken from the reply's ImagePath; the other fields follow the common chat
        /// mapping.
        /// </summary>
        public static ChatMagicModel ChatDataToChatMagicModel(BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatMagicModel");
            if (chat?.Data == null)
                return null;
            return new ChatMagicModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.Magic,
                File = chat.Data?.ImagePath,
                Safety = chat.Data?.Safety,
            };
        }

        public static ChatTemporaryAvatarModel ChatDataToTemporaryAvatarModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToTemporaryAvatarModel");
            if (chat?.Data == null)
                return null;
            return new ChatTemporaryAvatarModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.TemporaryAvatar,
                Safety = chat.Data?.Safety,
            };
        }

        public static ChatAnswerExitTemporaryAvatarModel ChatDataToChatAnswerExitTemporaryAvatar(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerExitTemporaryAvatar");
            if (chat?.Data == null)
                return null;
            return new ChatAnswerExitTemporaryAvatarModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.ExitTemporaryAvatar,
                Safety = chat.Data?.Safety,
            };
        }

        /// <summary>
        /// Returns null for a null list and an empty collection for an empty one. Each entry keeps
        /// its position and becomes one FileModel with the link and preview paths carried over.
        /// </summary>
        public static ObservableCollection<FileModel> ChatDataToFileModel(List<KnowledgeBaseItem> chatFiles)
        {
            Log("DataToEntityParser ChatDataToFileModel");
            if (chatFiles == null)
                return null;

            ObservableCollection<FileModel> fileModels = new ObservableCollection<FileModel>();

            foreach (var item in chatFiles)
            {
                FileModel file = new FileModel
                {
                    FileName = item.DocName,
                    Path = item.TargetPath,
                    ModifyTime = item.TargetLastModifyTime,
                    LinkPath = item.FilePath,
                    PreviewPath = item.PreviewPDFPath
                };

                // Uses the same extension rule as GetFileType, but without the PDF fallback: a
                // path with no extension, or one that names no enum member, leaves FileType at its
                // default. Uppercasing is needed because this Enum.TryParse overload is
                // case-sensitive, so "deck.pptx" becomes "PPTX" before parsing.
                string? fileType = Path.GetExtension(item.TargetPath)
                  ?.TrimStart('.')   // remove leading “.”
                  .ToUpper();

                // 然后再 TryParse
                if (!string.IsNullOrWhiteSpace(fileType)
                    && Enum.TryParse<ChatSelectFileIconType>(fileType, out var type))
                {
                    file.FileType = type;
                }

                if (file != null)
                {
                    fileModels.Add(file);
                }
            }

            return fileModels;
        }

        public static ChatAnswerEmailSummaryModel ChatDataToChatAnswerEmailSummaryModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerEmailSummaryModel");
            if (chat?.Data == null)
                return null;
            return new ChatAnswerEmailSummaryModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.EmailSummary,
                Safety = chat.Data?.Safety,
            };
        }

        /// <summary>
        /// IsShowBotton is true only when the reply's ErrorCode is 0. Any other code clears it,
        /// while text, recipients and subject are still copied.
        /// </summary>
        public static ChatAnswerMeetingInvitationModel ChatDataToChatAnswerMeetingInvitationModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerEmailSummaryModel");
            if (chat?.Data == null)
                return null;
            return new ChatAnswerMeetingInvitationModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.MeetingInvitation,
                Recipients = chat.Data?.Recipients,
                Subject = chat.Data?.Subject,
                Safety = chat.Data?.Safety,
                IsShowBotton = chat.ErrorCode == 0
            };
        }

        /// <summary>
        /// Guards only against a null reply, not a null Data, so a reply without Data still yields
        /// a model whose list and text fields are null. IsEnabledDevice is always true, and IsEnd
        /// follows Done.
        /// </summary>
        public static ChatAnswerDeviceListPerformanceModel ChatDataToChatChatAnswerDeviceListPerformanceModel(this BaseResp<DeviceResp> chatDevice)
        {
            Log("DataToEntityParser ChatDataToChatChatAnswerDeviceListPerformanceModel");
            if (chatDevice == null)
                return null;

            return new ChatAnswerDeviceListPerformanceModel
            {
                SentenceId = chatDevice.Lid,
                IsEnd = chatDevice.Done,
                ChatType = ChatType.DevicePerformance,
                List = chatDevice.Data?.Content?.List,
                ContentText = chatDevice.Data?.Content?.ContentText,
                ContentTitle = chatDevice.Data?.Content?.ContentTitle,
                VantageType = chatDevice.Data?.VantageType,
                Text = chatDevice.Data?.Content?.Button?.Text,
                DeviceLanguage = chatDevice.DeviceLanguage,
                IsEnabledDevice = true,
                Safety = chatDevice.Data?.Safety
            };
        }

        /// <summary>
        /// Unlike the performance mapper, this one requires Data and always marks the answer
        /// finished, whatever Done says. All button fields come from Content.Button, so a reply
        /// without a button leaves Text, BindText, BackTips and BindType null.
        /// </summary>
        public static ChatAnswerDeviceModel ChatDataToChatAnswerDeviceModel(this BaseResp<DeviceResp> chatDevice)
        {
            Log("DataToEntityParser ChatDataToChatAnswerDeviceModel");
            if (chatDevice?.Data == null)
                return null;

            return new ChatAnswerDeviceModel
            {
                SentenceId = chatDevice.Lid,
                IsEnd = true,
                ChatType = ChatType.DeviceBattery,
                ContentText = chatDevice.Data?.Content?.ContentText,
                ContentTitle = chatDevice.Data?.Content?.ContentTitle,
                VantageType = chatDevice.Data?.VantageType,
                Text = chatDevice.Data?.Content?.Button?.Text,
                BindText = chatDevice.Data?.Content?.Button?.BindText,
                BackTips = chatDevice.Data?.Content?.Button?.BackTips,
                BindType = chatDevice.Data?.Content?.Button?.BindType,
                DeviceLanguage = chatDevice.DeviceLanguage,
                IsEnabledDevice = true,
                Safety = chatDevice.Data.Safety
            };
        }

        /// <summary>
        /// Slider and Switch are passed through from Content, and IsEnd is always true. Safety is
        /// read without a null-conditional and relies on the Data guard above.
        /// </summary>
        public static ChatAnswerDeviceMicrophoneModel ChatDataToChatAnswerDeviceMicrophoneModel(this BaseResp<DeviceResp> chatDevice)
        {
            Log("DataToEntityParser ChatDataToChatAnswerDeviceMicrophoneModel");
            if (chatDevice?.Data == null)
                return null;

            return new ChatAnswerDeviceMicrophoneModel
            {
                SentenceId = chatDevice.Lid,
                IsEnd = true,
                ChatType = ChatType.DeviceMicrophone,
                ContentText = chatDevice.Data?.Content?.ContentText,
                ContentTitle = chatDevice.Data?.Content?.ContentTitle,
                DeviceLanguage = chatDevice.DeviceLanguage,
                SliderButton = chatDevice.Data?.Content?.Slider,
                SwitchButton = chatDevice.Data?.Content?.Switch,
                VantageType = chatDevice.Data?.VantageType,
                Safety = chatDevice.Data.Safety
            };
        }

        /// <summary>
        /// Copies the full button state from Content.Button: text and bind fields, its Type as
        /// SwitchType, Status, and the separate enable and disable bind types. IsEnd is always
        /// true, and Data must be present.
        /// </summary>
        public static ChatAnswerDeviceSwitchModel ChatDataToChatAnswerDeviceSwitchModel(this BaseResp<DeviceResp> chatDevice)
        {
            Log("DataToEntityParser ChatDataToChatAnswerDeviceSwitchModel");
            if (chatDevice?.Data == null)
                return null;

            return new ChatAnswerDeviceSwitchModel
            {
                SentenceId = chatDevice.Lid,
                IsEnd = true,
                ChatType = ChatType.DeviceBattery,
                ContentText = chatDevice.Data?.Content?.ContentText,
                ContentTitle = chatDevice.Data?.Content?.ContentTitle,
                VantageType = chatDevice.Data?.VantageType,
                Text = chatDevice.Data?.Content?.Button?.Text,
                BindText = chatDevice.Data?.Content?.Button?.BindText,
                BackTips = chatDevice.Data?.Content?.Button?.BackTips,
                BindType = chatDevice.Data?.Content?.Button?.BindType,
                SwitchType = chatDevice.Data?.Content?.Button?.Type,
                Status = chatDevice.Data?.Content?.Button?.Status,
                BindTypeDisable = chatDevice.Data?.Content?.Button?.BindTypeDisable,
                BindTypeEnable = chatDevice.Data?.Content?.Button?.BindTypeEnable,
                DeviceLanguage = chatDevice.DeviceLanguage,
                Safety = chatDevice.Data.Safety
            };
        }

        /// <summary>
        /// Only the reply itself is checked, so a reply without Data gives a model full of nulls.
        /// The battery picture type is read from Content.ImageType.BatteryImage, and IsEnd follows
        /// Done.
        /// </summary>
        public static ChatAnswerDeviceBatteryModel ChatDataToChatAnswerDeviceBatteryModel(this BaseResp<DeviceResp> chatDevice)
        {
            Log("DataToEntityParser ChatDataToChatAnswerDeviceBatteryModel");
            if (chatDevice == null)
                return null;
            return new ChatAnswerDeviceBatteryModel
            {
                SentenceId = chatDevice.Lid,
                IsEnd = chatDevice.Done,
                ChatType = ChatType.TextButton,
                ContentText = chatDevice.Data?.Content?.ContentText,
                ContentTitle = chatDevice.Data?.Content?.ContentTitle,
                BatterImageType = chatDevice.Data?.Content?.ImageType?.BatteryImage,
                DeviceLanguage = chatDevice.DeviceLanguage,
                Safety = chatDevice.Data?.Safety
            };
        }

        /// <summary>
        /// MainToggleButton takes Content.Button here, whereas the USB mapper reads
        /// Content.MainToggleButton; keep that difference in mind when changing either one. Only a
        /// null reply returns null.
        /// </summary>
        public static ChatAnswerDeviceDolbyModel ChatDataToChatAnswerDeviceDolbyModel(this BaseResp<DeviceResp> chatDevice)
        {
            Log("DataToEntityParser ChatDataToChatAnswerDeviceDolbyModel");
            if (chatDevice == null)
                return null;
            return new ChatAnswerDeviceDolbyModel
            {
                SentenceId = chatDevice.Lid,
                IsEnd = chatDevice.Done,
                ChatType = ChatType.DeviceDolby,
                VoIPOptimizationCheckbox = chatDevice.Data?.Content?.VoIPOptimizationCheckbox,
                List = chatDevice.Data?.Content?.List,
                MainToggleButton = chatDevice.Data?.Content?.Button,
                ContentText = chatDevice.Data?.Content?.ContentText,
                ContentTitle = chatDevice.Data?.Content?.ContentTitle,
                DeviceLanguage = chatDevice.DeviceLanguage,
                VantageType = chatDevice.Data?.VantageType,
                Safety = chatDevice.Data?.Safety
            };
        }

        /// <summary>
        /// Logs both a start line and an end line; a null reply returns before the end log. Status
        /// and the enable and disable bind types come from Content.Button, while the toggle comes
        /// from Content.MainToggleButton.
        /// </summary>
        public static ChatAnswerDeviceUSBModel ChatDataToChatAnswerDeviceUSBModel(this BaseResp<DeviceResp> chatDevice)
        {
            Log("DataToEntityParser ChatDataToChatAnswerDeviceUSBModel Start");
            if (chatDevice == null)
                return null;

            var model = new ChatAnswerDeviceUSBModel
            {
                SentenceId = chatDevice.Lid,
                IsEnd = chatDevice.Done,
                ChatType = ChatType.DeviceUSB,
                VoIPOptimizationCheckbox = chatDevice.Data?.Content?.VoIPOptimizationCheckbox,
                MainToggleButton = chatDevice.Data?.Content?.MainToggleButton,
                Status = chatDevice.Data?.Content?.Button?.Status,
                BindTypeEnable = chatDevice.Data?.Content?.Button?.BindTypeEnable,
                BindTypeDisable = chatDevice.Data?.Content?.Button?.BindTypeDisable,
                ContentText = chatDevice.Data?.Content?.ContentText,
                ContentTitle = chatDevice.Data?.Content?.ContentTitle,
                DeviceLanguage = chatDevice.DeviceLanguage,
                VantageType = chatDevice.Data?.VantageType,
                Safety = chatDevice.Data?.Safety
            };
            Log("DataToEntityParser ChatDataToChatAnswerDeviceUSBModel End");
            return model;
        }

        /// <summary>
        /// Carries only VantageType, the intent list and the language. No SentenceId or Safety is
        /// set, so both keep the model's defaults.
        /// </summary>
        public static DeviceToPEModel ChatDataToDeviceToPEModel(this BaseResp<DeviceResp> chatDevice)
        {
            Log("DataToEntityParser ChatDataToDeviceToPEModel");
            if (chatDevice?.Data == null)
                return null;

            return new DeviceToPEModel
            {
                VantageType = chatDevice.Data?.VantageType,
                IntentsList = chatDevice.Data?.Content?.IntentsList,
                IsEnd = true,
                ChatType = ChatType.DevicePE,
                DeviceLanguage = chatDevice.DeviceLanguage
            };
        }

        /// <summary>
        /// Passes the whole Content object through instead of picking fields, so the card gets
        /// everything the reply's content holds. Like the mapper above, it sets no SentenceId.
        /// </summary>
        public static DeviceToAskCardModel ChatDataToDeviceToAskCardModel(this BaseResp<DeviceResp> chatDevice)
        {
            Log("DataToEntityParser ChatDataToDeviceToAskCardModel");
            if (chatDevice?.Data == null)
                return null;

            return new DeviceToAskCardModel
            {
                VantageType = chatDevice.Data?.VantageType,
                Content = chatDevice.Data?.Content,
                IsEnd = true,
                ChatType = ChatType.DeviceToAskCard,
                DeviceLanguage = chatDevice.DeviceLanguage
            };
        }

        /// <summary>
        /// Requires Data. IsEnd is always true, and HardwareList is passed through from Content.
        /// </summary>
        public static ChatAnswerHardwareInfoModel ChatDataToChatAnswerHardwareInfoModel(this BaseResp<DeviceResp> chatDevice)
        {
            Log("DataToEntityParser ChatDataToChatAnswerHardwareInfoModel");
            if (chatDevice?.Data == null)
                return null;

            return new ChatAnswerHardwareInfoModel()
            {
                SentenceId = chatDevice.Lid,
                IsEnd = true,
                ChatType = ChatType.DeviceHardware,
                ContentText = chatDevice.Data?.Content?.ContentTitle,
                HardwareList = chatDevice.Data?.Content?.HardwareList,
                VantageType = chatDevice.Data?.VantageType,
                Safety = chatDevice.Data.Safety
            };
        }

        /// <summary>
        /// Has no null guard and no log line. The reply must be non-null, while a null Data only
        /// leaves ChatText and Safety null.
        /// </summary>
        public static ChatAnswerDualFusionModel ChatDataToChatAnswerDualFusionModel(this BaseResp<ChatResp> chat)
        {
            return new ChatAnswerDualFusionModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.DualFusion,
                Safety = chat.Data?.Safety
            };
        }

        /// <summary>
        /// Same precondition as the entry mapper above: the reply must be non-null, and Data is
        /// optional.
        /// </summary>
        public static ChatAnswerExitDualFusionModel ChatDataToChatAnswerExitDualFusionModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerExitDualFusionModel");
            return new ChatAnswerExitDualFusionModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.ExitDualFusion,
                Safety = chat.Data?.Safety
            };
        }

        /// <summary>
        /// ChatText comes from Data.Action rather than from a message. Content is copied only when
        /// Action is empty, so a reply with an action carries no title, text or link.
        /// </summary>
        public static ChatAnswerCompleteSetupDeviceModel ChatDataToChatAnswerCompleteSetupDeviceModel(this BaseResp<DeviceResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerCompleteSetupDeviceModel");
            if (chat?.Data == null)
                return null;
            var model = new ChatAnswerCompleteSetupDeviceModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Action,
            };
            if (string.IsNullOrEmpty(chat.Data?.Action))
            {
                // With no title, the content text is promoted into ContentTitle and ContentText
                // stays unset. With a title, the text, title and Link are all copied. For example,
                // an empty title and the text "Done" give ContentTitle "Done".
                if (string.IsNullOrEmpty(chat.Data?.Content?.ContentTitle))
                {
                    model.ContentTitle = chat.Data?.Content?.ContentText;
                }
                else
                {
                    model.ContentText = chat.Data?.Content?.ContentText;
                    model.ContentTitle = chat.Data?.Content?.ContentTitle;
                    model.Link = chat.Data?.Content?.Link;
                }
            }

            model.IsEnd = chat.Done;
            model.ChatType = ChatType.WidgetResolved;

            // Only the flag is set here; unlike the normal chat mapper, the suggestion text and
            // command are not copied.
            if (!string.IsNullOrWhiteSpace(chat.DeviceSuggestion?.Text))
                model.UseDeviceSuggestion = true;

            model.Safety = chat.Data?.Safety;
            return model;
        }

        public static ChatAnswerDocumentSummaryModel ChatDataToChatAnswerDocumentRefineModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerDocumentRefineModel");
            if (chat?.Data == null)
                return null;

            return new ChatAnswerDocumentSummaryModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.DocSummary,
                Safety = chat.Data?.Safety
            };
        }

        public static ChatAnswerTranslationModel ChatDataToChatAnswerTranslationModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerTranslationModel");
            if (chat?.Data == null)
                return null;

            return new ChatAnswerTranslationModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.Translation,
                Safety = chat.Data?.Safety
            };
        }

        /// <summary>
        /// Declared async but contains no await, so it runs synchronously on the caller's thread.
        /// The PowerPoint work and the file export block the caller before the completed task is
        /// returned.
        /// </summary>
        public static async Task<ChatAnswerPPTIndexModel> ChatDataToChatAnswerPPTIndexModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerPPTIndexModel");
            if (chat?.Data == null)
            {
                return null;
            }

            // Slides starts empty, so it is never null. With no chunks the model comes back with
            // no slides, SlideCount at its default and Safety unset.
            var model = new ChatAnswerPPTIndexModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.PPTIndex,
                Slides = new ObservableCollection<ChatAnswerPPTItem>()
            };

            if (chat.Data?.Chunks?.Count > 0)
            {
                Microsoft.Office.Interop.PowerPoint.Presentation? presentation = null;
                try
                {
                    // One PowerPoint instance serves every chunk in this reply. Any exception in
                    // the loop is caught below, so the chunks after a failing one are not exported
                    // and Safety stays unset. Each deck is closed once its slide is exported, or here
                    // when the export fails.
                    Microsoft.Office.Interop.PowerPoint.Application? powerPoint = new ApplicationClass();
                    // Exported images go into the configured slide folder, which is created first
                    // if it does not exist.
                    string resFolder = AppConfiguration.Instance.PPTSlidePath;
                    if (!Directory.Exists(resFolder))
                        Directory.CreateDirectory(resFolder);
                    foreach (var ppt in chat.Data.Chunks)
                    {
                        var sourcePath = ppt.Document?.TargetPath;
                        // Opens each deck read-only, not as untitled, and without a window; these
                        // are the three MsoTriState arguments, in that order. A deck named by
                        // several chunks is opened again for each of them.
                        presentation = powerPoint.Presentations.Open(sourcePath, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                        // Page is used as PowerPoint's 1-based slide index. A chunk whose page is
                        // beyond the deck's slide count is skipped, but its deck is still closed
                        // below.
                        if (presentation.Slides.Count >= ppt.Page)
                        {
                            string sourceFile = Path.GetFileNameWithoutExtension(sourcePath);
                            Microsoft.Office.Interop.PowerPoint.Slide slide = presentation.Slides[ppt.Page];

                            // A new Random for each slide picks a number from 0 to 999 for the
                            // file name. For example, deck Plan.pptx may export to
                            // "Plan_Slide417.jpg" in the slide folder.
                            Random random = new Random();
                            int randint = random.Next(1000);
                            // The export size is the slide master's width and height truncated to
                            // integers; for example, 960.5 by 540 becomes 960 by 540.
                            int width = (int)slide.Master.Width;
                            int height = (int)slide.Master.Height;
                            var path = $@"{resFolder}\{sourceFile}_Slide{randint}" + ".jpg";
                            // 导出为图片
                            slide.Export(path, "jpg", width, height);
                            // 转为Image,返回给前台
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                BitmapImage spping = new BitmapImage();
                                spping.BeginInit();
                                spping.UriSource = new Uri(path);
                                spping.EndInit();
                                model.Slides.Add(new ChatAnswerPPTItem { SlideImage = spping, Slide = ppt.Page, FilePath = ppt.Document?.TargetPath });
                            });
                        }
                        // Clearing the reference after Close keeps the catch block from closing
                        // the same deck a second time.
                        presentation.Close();
                        presentation = null;
                    }
                    model.Safety = chat.Data?.Safety;
                }
                catch (Exception ex)
                {
                    // Only the message is logged. Slides exported before the failure stay in the
                    // model and are still counted below.
                    Log("DataToEntityParser ChatDataToChatAnswerPPTIndexModel Exception: " + ex.Message);
                    presentation?.Close();
                }
            }
            // SlideCount reflects only the slides actually exported. For example, three chunks
            // with one page out of range give 2.
            if (model.Slides?.Count > 0)
            {
                model.SlideCount = model.Slides.Count;
            }

            return model;
        }

        /// <summary>
        /// Null input gives null, and empty input gives an empty collection. Each summary keeps its
        /// position, with Id becoming Sid and Name becoming HistoryName.
        /// </summary>
        public static ObservableCollection<HistoryTalkModel> ChatDataToAllHistoryTalkModel(List<HistoryAllResp> chatHistory)
        {
            Log("DataToEntityParser ChatDataToAllHistoryTalkModel Start");
            if (chatHistory == null)
            {
                return null;
            }
            ObservableCollection<HistoryTalkModel> temp = new ObservableCollection<HistoryTalkModel>();
            foreach (var item in chatHistory)
            {
                HistoryTalkModel History = new HistoryTalkModel()
                {
                    Sid = item.Id,
                    HistoryName = item.Name
                };
                if (History != null)
                {
                    temp.Add(History);
                }
            }
            Log("DataToEntityParser ChatDataToAllHistoryTalkModel End");
            return temp;
        }

        /// <summary>
        /// Has three outcomes: null input gives null; a missing or empty SessionList gives a blank
        /// model with no Sid; otherwise Sid is set, and the name and list follow if any entry
        /// survives the filter.
        /// </summary>
        public static HistoryTalkModel ChatDataToHistoryTalkModel(HistoryResp chatHistory)
        {
            Log("DataToEntityParser ChatDataToHistoryTalkModel Start");
            if (chatHistory == null)
            {
                return null;
            }

            HistoryTalkModel History = new HistoryTalkModel();

            if (chatHistory.SessionList == null || chatHistory.SessionList.Count == 0)
            {
                return History;
            }

            History.Sid = chatHistory.Session?.Id;
            // RemoveAll edits the response's own list in place, so the caller's HistoryResp also
            // loses its INTERVAL entries.
            chatHistory.SessionList?.RemoveAll(
                item => item.Type == InterlocutorType.INTERVAL
            );

            // If every entry was INTERVAL, the model keeps its Sid but gets no name or session
            // list.
            if (chatHistory.SessionList.Count > 0)
            {
                // The first remaining entry's Name becomes the history title.
                History.HistoryName = chatHistory.SessionList.FirstOrDefault()?.Name;
                History.SessionList = chatHistory.SessionList;
            }
            Log("DataToEntityParser ChatDataToHistoryTalkModel End");
            return History;
        }

        /// <summary>
        /// Overload for device replies. IsEnd is always true and no text is set.
        /// </summary>
        public static ChatAnswerNullModel ChatDataToChatAnswerNullModel(this BaseResp<DeviceResp> chat)
        {
            Log("DataToEntityParser ChatataToChatAnswerNullModel");
            if (chat?.Data == null)
                return null;

            return new ChatAnswerNullModel()
            {
                SentenceId = chat.Lid,
                IsEnd = true,
                ChatType = ChatType.Null,
                Safety = chat.Data?.Safety
            };
        }

        /// <summary>
        /// Chat overload: the same as the device one, but it also copies the message into ChatText.
        /// </summary>
        public static ChatAnswerNullModel ChatDataToChatAnswerNullModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerNullModel");
            if (chat?.Data == null)
                return null;

            return new ChatAnswerNullModel()
            {
                SentenceId = chat.Lid,
                IsEnd = true,
                ChatType = ChatType.Null,
                Safety = chat.Data?.Safety,
                ChatText = chat.Data?.Message,
            };
        }

        public static ChatAnswerLocalModelCloseModel ChatDataToChatAnswerLocalCLoseModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerLocalCLoseModel");
            if (chat?.Data == null)
                return null;

            return new ChatAnswerLocalModelCloseModel()
            {
                SentenceId = chat.Lid,
                IsEnd = chat.Done,
                ChatText = chat.Data?.Message,
                ChatType = ChatType.Switch_To_Cloud,
                Safety = chat.Data?.Safety,
            };
        }

        public static ChatAnswerDocumentPolishingModel ChatDataToChatAnswerDocumentPolishingModel(this BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatAnswerDocumentPolishingModel");
            if (chat?.Data == null)
                return null;

            return new ChatAnswerDocumentPolishingModel()
            {
                SentenceId = chat.Lid,
                ChatText = chat.Data?.Message,
                IsEnd = chat.Done,
                ChatType = ChatType.DocRefine,
                Safety = chat.Data?.Safety
            };
        }

        /// <summary>
        /// Each entry is mapped inside its own try, so a failing entry is logged and skipped while
        /// the others still appear. Null entries are skipped without a log line, and Status is
        /// stored as its integer value.
        /// </summary>
        public static ObservableCollection<KnowledgeModel> NewKnowledgeBaseDatasToKnowledgeModels(this List<KnowledgeBaseItem> knowledges)
        {
            Log("DataToEntityParser KnowledgeBaseDatasToKnowledgeModels");
            if (knowledges == null)
                return null;
            ObservableCollection<KnowledgeModel> knowledgeModels = new ObservableCollection<KnowledgeModel>();
            foreach (var info in knowledges)
            {
                if (info != null)
                {
                    try
                    {
                        KnowledgeModel knowledge = new KnowledgeModel();
                        // DocumentName is the file-name part of TargetPath; for example,
                        // "D:\kb\notes.txt" gives "notes.txt", and a null path gives null.
                        knowledge.DocumentName = Path.GetFileName(info.TargetPath);
                        knowledge.DocumentLinkPath = info.FilePath;
                        knowledge.DocumentPath = info.TargetPath;
                        knowledge.DocumentStatus = (int)info.Status;
                        knowledge.DocumentEditeDate = info.TargetLastModifyTime;
                        knowledge.previewPath = info.PreviewPDFPath;
                        knowledge.ErrorDescription = info.ErrorDesc;
                        if (knowledge != null)
                        {
                            knowledgeModels.Add(knowledge);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log("DataToEntityParser KnowledgeBaseDatasToKnowledgeModels Error" + ex.Message);
                    }
                }
            }

            return knowledgeModels;
        }

        /// <summary>
        /// Documents come first, then folders, in one list. A single try wraps both loops, so an
        /// exception stops the mapping and the entries built so far are returned.
        /// </summary>
        public static List<KnowledgeModel> KnowledgeBaseDatasToKnowledgeModels(KnowledgeBaseResp knowledges)
        {
            Log("DataToEntityParser KnowledgeBaseDatasToKnowledgeModels");
            if (knowledges == null)
                return null;

            List<KnowledgeModel> knowledgeModels = new List<KnowledgeModel>();
            try
            {
                if (knowledges.Documents != null && knowledges.Documents.Count > 0)
                {
                    foreach (var info in knowledges.Documents)
                    {
                        KnowledgeModel knowledge = new KnowledgeModel();

                        knowledge.DocumentName = Path.GetFileName(info.TargetPath);
                        knowledge.DocumentLinkPath = info.FilePath;
                        knowledge.DocumentPath = info.TargetPath;
                        knowledge.DocumentStatus = (int)info.Status;
                        knowledge.DocumentEditeDate = info.TargetLastModifyTime;
                        knowledge.previewPath = info.PreviewPDFPath;
                        knowledge.ErrorDescription = info.ErrorDesc;
                        if (knowledge != null)
                        {
                            knowledgeModels.Add(knowledge);
                        }
                    }
                }
                if (knowledges.Folders != null && knowledges.Folders.Count > 0)
                {
                    foreach (var folder in knowledges.Folders)
                    {
                        KnowledgeModel knowledge = new KnowledgeModel();
                        // A folder with an empty path is dated with the current time; any other
                        // folder uses its directory's last write time. Both are formatted as
                        // year-month-day and 24-hour time.
                        if (string.IsNullOrEmpty(folder.FolderPath))
                        {
                            knowledge.DocumentEditeDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else
                        {
                            var directoryInfo = new DirectoryInfo(folder.FolderPath);
                            knowledge.DocumentEditeDate = directoryInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        // Folders are marked by IsDirectoryType and a DocumentStatus of -1. Their
                        // name comes from FolderName, not from the path.
                        knowledge.IsDirectoryType = true;
                        knowledge.DocumentPath = folder.FolderPath;
                        knowledge.DocumentName = folder.FolderName;
                        knowledge.DocumentStatus = -1;
                        if (knowledge != null)
                        {
                            knowledgeModels.Add(knowledge);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log("DataToEntityParser KnowledgeBaseDatasToKnowledgeModels Error" + ex.Message);
            }
            return knowledgeModels;
        }

        /// <summary>
        /// Has no null check, so resp must be non-null. The integer command is cast to
        /// OutlookCommand without a range check, so a number with no named member is kept as that
        /// raw value.
        /// </summary>
        public static OutlookModel OutlookAddinRespToOutlookModel(OutlookAddinResq resp)
        {
            return new OutlookModel()
            {
                IsUseKB = resp.IsUseKB,
                EmailPath = resp.EmailPath,
                OCommand = (OutlookCommand)resp.OCommand,
            };
        }


        /// <summary>
        /// Returns PDF for a blank path and for any extension that does not parse, so callers
        /// always get an icon type. For example, "a\b.xlsx" becomes "XLSX" and parses if the enum
        /// has that member, while "a\b" has no extension and gives PDF.
        /// </summary>
        static ChatSelectFileIconType GetFileType(string path)
        {
            Log("DataToEntityParser GetFilePathType Begin");
            if (string.IsNullOrWhiteSpace(path))
            {
                Log("DataToEntityParser GetFilePathType Parameter error");
                return ChatSelectFileIconType.PDF;
            }

            string? fileType = Path.GetExtension(path)
              ?.TrimStart('.')   // remove leading “.”
              .ToUpper();

            // 然后再 TryParse
            if (!string.IsNullOrWhiteSpace(fileType)
                && Enum.TryParse<ChatSelectFileIconType>(fileType, out var type))
            {
                Log("DataToEntityParser GetFilePathType Type: " + type.ToString());
                return type;
            }
            {
                // Reached when parsing fails; the bare block acts as the else branch.
                Log("DataToEntityParser GetFilePathType End");
                return ChatSelectFileIconType.PDF;
            }
        }

        /// <summary>
        /// Reports the size in whole kilobytes using integer division: 1536 bytes give "1 kb", and
        /// anything under 1024 bytes gives "0 kb". Blank paths, missing files and any exception,
        /// such as an invalid path, all give an empty string.
        /// </summary>
        static string GetFileSize(string path)
        {
            try
            {
                Log("DataToEntityParser GetFileSize Begin");
                if (string.IsNullOrWhiteSpace(path))
                {
                    Log("DataToEntityParser GetFileSize Parameter error");
                    return string.Empty;
                }
                FileInfo fi = new FileInfo(path);
                if (fi.Exists)
                {
                    return string.Format("{0} kb", (fi.Length / 1024).ToString("0"));
                }
            }
            catch
            { }
            return string.Empty;
        }

        /// <summary>
        /// A null list gives an empty list, never null. An item whose RelevantFile is null still
        /// yields a row, with a null name and paths and the PDF type from GetFileType's fallback.
        /// </summary>
        public static List<FileModel> AnswerRelevantFileRespsToFileModels(this List<AnswerRelevantFileResp>? relevantFileResps)
        {
            Log("DataToEntityParser AnswerRelevantFileRespsToFileModels Begin");
            List<FileModel> temp = new List<FileModel>();
            if (relevantFileResps != null)
            {
                foreach (var item in relevantFileResps)
                {
                    var source = item.RelevantFile;
                    var file = new FileModel()
                    {
                        FileName = source?.DocName,
                        Path = source?.TargetPath,
                        LinkPath = source?.FilePath,
                        FileType = GetFileType(source?.TargetPath),
                        PreviewPath = source?.PreviewPDFPath,
                    };
                    temp.Add(file);
                }
            }
            Log("DataToEntityParser AnswerRelevantFileRespsToFileModels End");
            return temp;
        }




        /// <summary>
        /// update must be non-null. Details are copied only when Data is present, otherwise
        /// model.Data keeps its default; the download sizes likewise need Download. Progress and
        /// Status are always copied.
        /// </summary>
        public static UpdateModel UpdateDataToUpdateModel(UpdateResp update)
        {
            Log("DataToEntityParser UpdateDataToUpdateModel");
            UpdateModel model = new UpdateModel();
            if (update.Data != null)
            {
                model.Data = new UpdateModelDetail
                {
                    newVersion = update.Data?.NewVersion,
                    fileLenth = update.Data.FileLenth,
                    name = update.Data.Name,
                    object2name = update.Data.Object2name,
                    unit = update.Data.Unit,
                    level = update.Data.Level,
                    update = update.Data.Update
                };
            }
            model.Progress = update.Progress;
            model.Status = update.Status;
            if (update.Download != null)
            {
                model.DownloadSize = update.Download.DownloadSize;
                model.TotalSize = update.Download.TotalSize;
            }

            return model;
        }

        /// <summary>
        /// version must be non-null; only CanUpdate is carried over.
        /// </summary>
        public static VersionModel VersionRespToVersionModel(VersionResp version)
        {
            Log("DataToEntityParser VersionRespToVersionModel");
            return new VersionModel
            {
                CanUpdate = version.CanUpdate,
            };
        }

        /// <summary>
        /// Divides by 1024 with integer division until the value drops below 1024 or reaches TB, so
        /// no fraction survives and the "0.#" format prints whole numbers. For example, 3,000,000
        /// bytes become 2929, then 2, giving "2MB"; 500 gives "500B"; and larger values stay in TB.
        /// Negative input is left in bytes.
        /// </summary>
        public static string FormatSize(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            int i = 0;
            long tempBytes = bytes;
            while (tempBytes >= 1024 && i < units.Length - 1)
            {
                i++;
                tempBytes /= 1024;
            }
            return $"{tempBytes:0.#}{units[i]}";
        }

        /// <summary>
        /// 解析磁盘容量
        /// </summary>
        /// <param name="chat"></param>
        /// <returns></returns>
        public static ChatQuestionDiskModel ChatDataToChatQuestionDiskModel(BaseResp<ChatResp> chat)
        {
            Log("DataToEntityParser ChatDataToChatStatusModel");

            // Sums total size and free space over every ready drive; drives that are not ready,
            // such as empty removable ones, are skipped.
            long total = 0;
            long usable = 0;
            long userable = 0;
            foreach (DriveInfo dirveInfo in DriveInfo.GetDrives())
            {
                if (dirveInfo.IsReady)
                {
                    total += dirveInfo.TotalSize;
                    usable += dirveInfo.TotalFreeSpace;
                    userable += total - usable;
                }
            }
            // With no ready drive, total is forced to 1 and free space to 0. This avoids dividing
            // by zero and reports 100% used.
            if (total == 0)
            {
                usable = 0;
                total = 1;
            }
            //格式转化
            String total_txt = DataToEntityParser.FormatSize(total);
            String userable_txt = DataToEntityParser.FormatSize(userable);
            String usable_txt = DataToEntityParser.FormatSize(usable);
            //计算百分比
            int pro = (int)((double)usable / (double)total * 100);
            // pro is the free share truncated to an integer, and pro_threshold is the used share.
            // For example, 250 GB free of 1000 GB gives pro 25 and 75% used.
            int pro_threshold = 100 - pro;

            // The chat text is the occupancy label plus the used percent, Use shows the free
            // space, and ProgressBarHeightValue becomes true above 80% used: 81 sets it, 80 does
            // not. chat must be non-null, since its Lid is read.
            return new ChatQuestionDiskModel()
            {
                ChatText = StringResources.Disk_Occupancy + pro_threshold.ToString() + "%",
                SentenceId = chat.Lid,
                IsEnd = true,
                ChatType = ChatType.QuestionDisk,
                HasRelevant = false,
                Use = StringResources.Disk_Usable + usable_txt,
                Total = total_txt,
                ProgressBarValue = pro_threshold.ToString(),
                ProgressBarHeightValue = pro_threshold > 80 ? true : false
            };
        }

        /// <summary>
        ///     解析磁盘扩容
        /// </summary>
        /// <param name="chat"></param>
        /// <returns></returns>
        public static ChatAddDiskModel ChatDataToChatAddDiskModel(BaseResp<ChatResp> chat)
        {
            // Builds an empty-text card without reading any drive. chat is used only for its Lid
            // and must be non-null.
            Log("DataToEntityParser ChatDataToChatStatusModel");
            return new ChatAddDiskModel()
            {
                ChatText = string.Empty,
                SentenceId = chat.Lid,
                IsEnd = true,
                ChatType = ChatType.AddDisk,
                HasRelevant = false
            };
        }

        #region 解析浏览器插件

        /// <summary>
        /// Looks for four uninstall entries under the 32-bit registry view of HKEY_LOCAL_MACHINE
        /// and returns true at the first one that opens. Any exception, such as denied access, is
        /// swallowed and counts as not installed.
        /// </summary>
        private static bool CheckBaiyingInstall()
        {
            RegistryKey? regKey = null;
            try
            {
                //获取Baiying的注册表
                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB000}_is1");

                if (regKey != null)
                {
                    return true;
                }

                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                 "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB5A9}_is1");

                if (regKey != null)
                {
                    return true;
                }

                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                 "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB001}_is1");


                if (regKey != null)
                {
                    return true;
                }

                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                 "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB002}_is1");

                if (regKey != null)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                //关闭指定项的子项的读取
                if (regKey != null)
                {
                    // Only the last key opened can need closing; earlier lookups that returned
                    // null have nothing to close.
                    regKey.Close();
                }
            }
            return false;
        }


        /// <summary>
        /// 解析百应服务（浏览器插件）
        /// </summary>
        /// <param name="chat"></param>
        /// <returns></returns>
        public static ChatBaiyingServiceModel ChatDataToBaiyingServiceModel(this BaseResp<ChatResp> chat)
        {
            // Requires chat and chat.Data to be non-null, since Safety is read without a guard.
            // The install check runs on every call, so an install made later is picked up the next
            // time.
            var model = new ChatBaiyingServiceModel()
            {
                SentenceId = chat.Lid,
                IsEnd = true
            };

            //查询百应服务是否安装
            var isInstall = CheckBaiyingInstall();

            //假如百应没有安装
            if (!isInstall)
            {
                // When nothing is found, the card asks for a download and splits the message into
                // a prefix and a separate download text. ChatBaiyingText stays unset in the
                // installed branch.
                model.IsDownload = true;
                model.ChatText = StringResources.Disk_Shop_BaiYingService_DownloadPrefix;
                model.ChatBaiyingText = StringResources.Disk_Shop_BaiYingService_Download;
            }
            else
            {
                model.IsDownload = false;
                model.ChatText = StringResources.Disk_Shop_JumpBaiyingService;
            }

            model.ChatType = ChatType.BaiyingService;
            model.HasRelevant = false;
            model.Safety = chat.Data.Safety;
            return model;
        }

        /// <summary>
        /// 解析立即联机
        /// </summary>
        /// <param name="chat"></param>
        /// <returns></returns>
        public static ChatOnlineModel ChatDataToBaiyingOnlineModel(this BaseResp<ChatResp> chat)
        {
            // Uses the same install check and download branch as the service card; only the
            // installed text and ChatType differ. chat and its Data must be non-null.
            var model = new ChatOnlineModel()
            {
                SentenceId = chat.Lid,
                IsEnd = true
            };
            //查询百应服务是否安装
            var isInstall = CheckBaiyingInstall();

            //假如百应没有安装
            if (!isInstall)
            {
                model.IsDownload = true;
                model.ChatText = StringResources.Disk_Shop_BaiYingService_DownloadPrefix;
                model.ChatBaiyingText = StringResources.Disk_Shop_BaiYingService_Download;
            }
            else
            {
                model.IsDownload = false;
                model.ChatText = StringResources.Disk_Online;
            }
            model.ChatType = ChatType.BaiyingOnline;
            model.HasRelevant = false;
            model.Safety = chat.Data.Safety;

            return model;
        }

        #endregion

        #region Tip解构
        /// <summary>
        /// Tip解构
        /// </summary>
        /// <param name="chat"></param>
        /// <returns></returns>
        public static TipCardModel ChatDataToTipCardModel(this BaseResp<ChatResp> chat)
        {
            // Needs a non-null reply with Data. The message goes into both Content and ChatText,
            // IsTipsCard is set, and IsFirstSession is cleared.
            var model = new TipCardModel()
            {
                SentenceId = chat.Lid,
                Content = chat.Data.Message,
                ChatText = chat.Data.Message,
                IsEnd = true,
                ChatType = ChatType.TipsCard,
                HasRelevant = false,
                Safety = chat.Data.Safety,
                IsFirstSession = false,
                IsTipsCard = true
            };

            return model;
        }

        #endregion

    }
}
