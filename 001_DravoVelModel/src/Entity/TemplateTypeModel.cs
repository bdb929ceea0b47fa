/*
 * A template type choice with a name and a checked state. Only IsChecked notifies bindings,
 * through SetProperty from ChatBaseModel.
 */
using DravoVel.Framework.Binding;

namespace DravoVel.Model.Entity
{
    public class TemplateTypeModel : ChatBaseModel
    {
        private bool _isChecked;
        public string TemplateTypeName { get; set; }

        public bool IsChecked
        {
            get 
            {
                return _isChecked;
            }

            set
            {
                SetProperty(ref _isChecked, value, "IsChecked"); 
            }
        }
    }
}
