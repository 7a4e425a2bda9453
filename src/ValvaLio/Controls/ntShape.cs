using System.Drawing;
using System.Windows.Forms;

namespace ValvaLio.Controls
{
    // Retângulo preenchido com BackColor e com borda; com Color.Transparent mostra só a borda
    public class ntShape : Control
    {
        public ntShape()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var caneta = new Pen(ForeColor))
            {
                e.Graphics.DrawRectangle(caneta, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
