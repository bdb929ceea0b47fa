/*
 * Subclasses TextBox without adding any members or behaviour.
 */
using System.Windows.Controls;

namespace DravoVel.WinUI.Controls
{

    public class TextBoxNoAutoKeyboard : TextBox
    {
        public TextBoxNoAutoKeyboard()
        {
        }
    }

}
