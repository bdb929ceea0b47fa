using System.Globalization;

namespace DravoVel.Outlook.Properties
{
    // The add-in's resources; it holds no strings yet, only the culture they are looked up in.
    internal class Resources
    {
        internal static CultureInfo Culture { get; set; }
    }
}
