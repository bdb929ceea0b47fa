/*
 * A titled group of KnowledgeModel documents with a selection flag. Only IsSelectedItem notifies
 * bindings.
 */
using DravoVel.Framework.Binding;
using System.Collections.Generic;

namespace DravoVel.Model.Entity
{
    public class KnowledgeBase : BindableBase
    {
        /// <summary>
        /// The list starts empty. It is a plain List, so adding or removing items raises no
        /// collection change.
        /// </summary>
        public List<KnowledgeModel> LedgeModelDataList { get; set; } = new List<KnowledgeModel>();

        private bool _isselected;
        public bool IsSelectedItem
        {
          get {return _isselected;}
            set
            {
                SetProperty(ref _isselected, value, "IsSelectedItem");
            }
        }

        public string KnowLedgeTitle { get; set; }
    }
}
