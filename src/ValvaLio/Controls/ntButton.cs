/*
 * Button subclass with no members of its own, giving the library a button type.
 */
using System.Windows.Forms;

namespace ValvaLio.Controls
{
    public class ntButton : Button
    {
    }
}
