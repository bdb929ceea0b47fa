/*
 * Carries one flag saying whether an update can be applied.
 */
namespace DravoVel.Model.Entity
{
    public class VersionModel
    {
        public bool CanUpdate { get; set; }
    }
}
