/*
 * ComboBox subclass with no members of its own, giving the library a combo type.
 */
using System.Windows.Forms;

namespace ValvaLio.Controls
{
    public class ntComboBox : ComboBox
    {
    }
}
