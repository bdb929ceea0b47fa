/*
 * Lists the applet kinds, each with a fixed numeric value.
 */
namespace DravoVel.Model.Entity.Applet
{
    public enum AppletType
    {
        /// <summary>
        /// Numbering starts at 1, so default(AppletType), which is 0, matches no member.
        /// </summary>
        AIPPT = 1, AIDrawing = 2, Generic = 3
    }
}
