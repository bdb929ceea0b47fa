/*
 * A view model with no state or behaviour beyond what VMBase supplies.
 */
using DravoVel.Framework.Command;
using DravoVel.ViewModel.Global;
using DravoVel.Framework;

namespace DravoVel.ViewModel.ViewModel.SideExtend
{
    public class OOBEDetailPageVM : VMBase
    {
        public OOBEDetailPageVM()
        {
        }
    }
}
