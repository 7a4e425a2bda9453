/*
 * Label subclass with no members of its own, giving the library a label type.
 */
using System.Windows.Forms;

namespace ValvaLio.Controls
{
    public class ntLabel : Label
    {
    }
}
