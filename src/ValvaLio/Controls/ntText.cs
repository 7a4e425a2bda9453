using System.Windows.Forms;

namespace ValvaLio.Controls
{
    public class ntText : TextBox
    {
        // Disparado pelo ntFormBase no Enter, em vez de passar ao próximo campo
        public event KeyEventHandler NtKeyDown;

        public bool NtKeyDownPodeSerDisparado()
        {
            return NtKeyDown != null;
        }

        public void RaiseNtKeyDownEvent(KeyEventArgs e)
        {
            NtKeyDown?.Invoke(this, e);
        }
    }
}
