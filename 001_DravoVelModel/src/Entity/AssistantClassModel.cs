/*
 * Assistant entry for binding. Only IsChecked goes through SetProperty; the descriptive and
 * styling strings are plain auto-properties written without it.
 */
namespace DravoVel.Model.Entity
{
    public class AssistantClassModel : ChatBaseModel
    {
        public string Id { get; set; }

        public string AssistantName { get; set; }

        public string AssistantDescribe { get; set; }

        public string AssistantImage { get; set; }

        public string AskAboutLangue { get; set; }
        public string AssistantBorderBackGround { get; set; }
        public string AssistantForground { get; set; }

        private bool _isChecked = false;
        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

    }
}
