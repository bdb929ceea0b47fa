/*
 * A node in a knowledge tree: a name, a path, a checkable flag that notifies bindings, and child
 * nodes of the same type.
 */
using DravoVel.Framework.Binding;

namespace DravoVel.Model.Entity
{
    public class KnowLedgeInfoDetail : BindableBase
    {
        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set 
            {
                SetProperty(ref _isChecked, value, nameof(IsChecked));
            }
        }

        /// <summary>
        /// childs starts empty, so leaf nodes can be walked without null checks unless a caller
        /// assigns null.
        /// </summary>
        public KnowLedgeInfoDetail()
        {
            childs = new List<KnowLedgeInfoDetail>();
        }

        public string name { get; set; }

        public string path { get; set; }

        public List<KnowLedgeInfoDetail> childs { get; set; }
    }
}
