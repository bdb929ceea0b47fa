/*
 * Device-setting cards built from ModelList items and, for the Dolby card, a ModelButton, each
 * with a content title, text and type string.
 */
using System.Collections.Generic;
using DravoVel.Model.Data;

namespace DravoVel.Model.Entity
{
    public class ChatAnswerCompleteSetupDeviceModel : ChatBaseModel
    {
        /// <summary>
        /// IsSelect is a nullable plain property, so ticking it from a binding does not go through
        /// SetProperty.
        /// </summary>
        public List<ModelList> List { get; set; }
        public string ContentText { get; set; }
        public string ContentTitle { get; set; }
        public string VantageType { get; set; }
        public string Text { get; set; }
        public bool? IsSelect { get; set; }
        public string Link { get; set; }
    }

    public class ChatAnswerDeviceBatteryModel : ChatBaseModel
    {
        public string ContentText { get; set; }
        public string ContentTitle { get; set; }
        public string BatterImageType { get; set; }
    }

    public class ChatAnswerDeviceDolbyModel : ChatBaseModel
    {
        /// <summary>
        /// VoIPOptimizationCheckbox is a single ModelList held apart from the List of entries.
        /// </summary>
        public ModelList VoIPOptimizationCheckbox { get; set; }
        public List<ModelList> List { get; set; }
        public ModelButton MainToggleButton { get; set; }
        public string ContentText { get; set; }
        public string ContentTitle { get; set; }
        public string VantageType { get; set; }
    }

    /// <summary>
    /// IsEnabledDevice is the only member of these types written through SetProperty.
    /// </summary>
    public class ChatAnswerDeviceListPerformanceModel : ChatBaseModel
    {
        private bool _isEnabledDevice;
        public List<ModelList> List { get; set; }
        public string ContentText { get; set; }
        public string ContentTitle { get; set; }
        public string VantageType { get; set; }
        public string Text { get; set; }
        public bool? IsSelect { get; set; }

        public bool IsEnabledDevice
        {
            get => _isEnabledDevice;
            set => SetProperty(ref _isEnabledDevice, value);
        }
    }
}
