/*
 * Declares an empty public class with no members.
 */
using System.Management;

namespace DravoVel.Assist.Helper
{
    public class HardwareInfoHelper
    {
    }
}
