/*
 * Loads a feature configuration model from the path in the app configuration, marks which entries
 * apply to this machine by matching the SMBIOS family against each entry's comma-separated machine
 * names, and answers whether a service type or a chat intention should be hidden. One lazily
 * created instance holds the model. The constructor only reads the file. Init rereads it and then
 * runs InitFeatureEffect. InitPE and IsHideIntentionFeature only look at entries whose IsEffect
 * flag is set, so the marking step should run before they are asked.
 */
using DravoVel.Model.Data;
namespace DravoVel.Assist.FeatureConfig
{
    using DravoVel.Framework;
    using DravoVel.Framework.Configuration;
    using DravoVel.Model.Entity.Feature;
    using Evritra.VantageService.Utilities;
    using System;
    using System.Linq;
    using System.Management;

    public class FeatureConfigHelper
    {
        private static readonly object _locker = new();
        private static FeatureConfigHelper? _service = null;
        public FeatureConfigModel? FeatureFunc { get; set; }

        /// <summary>
        /// Uses double-checked locking, so only one instance is ever constructed, even when first
        /// calls race. Later calls skip the lock once the field is set.
        /// </summary>
        public static FeatureConfigHelper GetInstance()
        {
            if (_service == null)
            {
                lock (_locker)
                {
                    if (_service == null)
                    {
                        _service = new FeatureConfigHelper();
                    }
                }
            }
            return _service;
        }

        /// <summary>
        /// A missing or empty file gives a default model. If reading throws, the message is logged
        /// and FeatureFunc stays null.
        /// </summary>
        private FeatureConfigHelper()
        {
            try
            {
                FeatureFunc = AppConfiguration.Instance.ReadFile<FeatureConfigModel>(AppConfiguration.Instance.FeatureFuncConfigPath);
                if (FeatureFunc == null)
                {
                    FeatureFunc = new FeatureConfigModel();
                }
            }
            catch(Exception ex)
            {
                Logs.Log($"FeatureConfigHelper FeatureConfigHelper ex:{ex.Message}");
            }
        }

        /// <summary>
        /// Unlike the constructor, this catches nothing, so a read failure reaches the caller
        /// before any marking happens.
        /// </summary>
        public void Init()
        {
            FeatureFunc = AppConfiguration.Instance.ReadFile<FeatureConfigModel>(AppConfiguration.Instance.FeatureFuncConfigPath);
            if (FeatureFunc == null)
            {
                FeatureFunc = new FeatureConfigModel();
            }
            InitFeatureEffect();
        }

        /// <summary>
        /// IsContain entries match when the family contains any listed name as a case-insensitive
        /// substring. Other entries need case-insensitive equality. For example, family "Alpha 14"
        /// matches IsContain names "beta,alpha" but not a non-IsContain "alpha". Entry flags are
        /// only ever set to true here, never cleared. Only ManagementException is caught; anything
        /// else propagates.
        /// </summary>
        public void InitFeatureEffect()
        {
            try
            {
                string family = DeviceInformation.Device.Smbios.Family;
                // Resets the overall flag so it reflects only this pass.
                FeatureFunc.IsEffect = false;
                FeatureFunc.Data?.ForEach(x =>
                {
                    if (x.IsContain && !string.IsNullOrEmpty(x.MachineName))
                    {
                        // Split does not trim, so in "a, b" the second name is " b" with a leading
                        // space and will not match "b".
                        string[] machine = x.MachineName.Split(",");
                        for (int i = 0; i < machine.Count(); i++)
                        {
                            if (family.ToLower().Contains(machine[i].ToLower()))
                            {
                                FeatureFunc.IsEffect = true;
                                x.IsEffect = true;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(x.MachineName))
                    {
                        string[] machine = x.MachineName.Split(",");
                        for (int i = 0; i < machine.Count(); i++)
                        {
                            if (machine[i].ToLower() == family.ToLower())
                            {
                                FeatureFunc.IsEffect = true;
                                x.IsEffect = true;
                            }
                        }
                    }
                });

                // Fallback when nothing matched: the first entry with no machine name becomes the
                // effective default.
                if (!FeatureFunc.IsEffect)
                {
                    FeatureModel? feature = FeatureFunc?.Data?.FirstOrDefault(x => string.IsNullOrEmpty(x.MachineName));
                    if(feature is not null)
                    {
                        feature.IsEffect = true;
                        FeatureFunc.IsEffect = true;
                    }
                }
            }
            catch (ManagementException ex)
            {
                Logs.Log($"FeatureConfigHelper InitFeatureEffect ex:{ex.Message}");
            }
        }

        /// <summary>
        /// Returns true when any effective entry has a PE rule whose SumType equals sumType exactly
        /// (case-sensitive) and whose LittleTypeList is null or empty. A rule that lists little
        /// types never hides. Errors are logged and give false.
        /// </summary>
        public bool InitPE(string sumType)
        {
            bool isHideService = false;
            try
            {
                if (FeatureFunc.IsEffect)
                {
                    FeatureFunc?.Data?.ForEach(x =>
                    {
                        if (x.IsEffect)
                        {
                            x.PERemoveModelList?.ForEach(y =>
                            {
                                if (y.SumType == sumType)
                                {
                                    if (y.LittleTypeList == null || y.LittleTypeList?.Count == 0)
                                    {
                                        isHideService = true;
                                    }
                                }
                            });
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"FeatureConfigHelper InitPE ex: {ex.Message}");
            }
            return isHideService;
        }

        /// <summary>
        /// Hides when the intention's ToString text equals a NameType in any effective entry's
        /// list. A null data or Intention throws, which is logged, and the method returns false.
        /// </summary>
        public bool IsHideIntentionFeature(BaseResp<ChatResp> data)
        {
            bool isHide = false;
            try
            {
                if (FeatureFunc.IsEffect)
                {
                    FeatureFunc?.Data?.ForEach(x =>
                    {
                        if (x.IsEffect)
                        {
                            x.IntentionRemoveTypeList?.ForEach(y =>
                            {
                                if (data.Intention.ToString().Equals(y.NameType))
                                {
                                    isHide = true;
                                }
                            });
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"FeatureConfigHelper IsHideIntentionFeature ex: {ex.Message}");
            }
            return isHide;
        }
    }
}
