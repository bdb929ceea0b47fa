/*
 * Binds the shared native IPC wrapper to the main service's pipe name.
 */
namespace DravoVel.Communication.Service
{
    internal class MainServiceCommandNative : ServiceCommandNative
    {
        protected internal override string GetPipeName()
        {
            return "DRAVOVEL_SERVICE";
        }
    }
}
