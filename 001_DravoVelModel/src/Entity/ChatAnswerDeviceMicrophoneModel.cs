/*
 * Chat answer card for microphone settings: title and body text, slider and switch ModelEntity
 * controls, and two type strings. Its auto-properties raise no change notification, so set them
 * before the card is bound.
 */
using DravoVel.Model.Data;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Controls;

namespace DravoVel.Model.Entity
{
    public class ChatAnswerDeviceMicrophoneModel : ChatBaseModel
    {
        public string ContentText { get; set; }

        public string ContentTitle { get; set; }

        public ModelEntity SliderButton { get; set; }

        public ModelEntity SwitchButton { get; set; }

        public string SwitchType { get; set; }

        public string VantageType { get; set; }
    }
}
