/*
 * Binds the shared native IPC wrapper to the update service's pipe name.
 */
namespace DravoVel.Communication.Service
{
    internal class UpdateServiceCommandNative : ServiceCommandNative
    {
        protected internal override string GetPipeName()
        {
            return "DRAVOVEL_UPDATE";
        }
    }
}
