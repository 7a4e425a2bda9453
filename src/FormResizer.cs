/*
 * Scales a form and the fonts of its controls after the user finishes a drag-resize, or when the
 * window switches between normal and maximized. The constructor records the starting size and
 * window state and hooks three form events. On_Resize forwards such a state switch to
 * On_ResizeEnd, which turns the size change into width and height ratios, puts the old size back,
 * and lets ResizeForm apply the ratios. ResizeForm then stores the scaled size as the baseline for
 * the next resize.
 */
using System.Windows.Forms;

public class FormResizer
{
    System.Windows.Forms.FormWindowState WindowState;
    float f_HeightRatio = 0;
    float f_WidthRatio = 0;
    int HeightBeginResize = 0;
    int WidthBeginResize = 0;
    System.Windows.Forms.Form ObjForm = null;
    public FormResizer(System.Windows.Forms.Form ObjForm)
    {
        this.ObjForm = ObjForm;
        HeightBeginResize = ObjForm.Height;
        WidthBeginResize = ObjForm.Width;
        WindowState = ObjForm.WindowState;
        ObjForm.ResizeBegin += new System.EventHandler(On_ResizeBegin);
        ObjForm.ResizeEnd += new System.EventHandler(On_ResizeEnd);
        ObjForm.Resize += new System.EventHandler(On_Resize);
    }
    public void On_ResizeBegin(System.Object sender, System.EventArgs e)
    {
        ObjForm.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        HeightBeginResize = ObjForm.Height;
        WidthBeginResize = ObjForm.Width;
    }
    public void On_ResizeEnd(System.Object sender, System.EventArgs e)
    {
        // Float division keeps fractional ratios: a height going from 400 to 600 gives 1.5.
        f_HeightRatio = (float)ObjForm.Height / HeightBeginResize;
        f_WidthRatio = (float)ObjForm.Width / WidthBeginResize;
        // The old size goes back before Scale so the ratio is applied once: 400 * 1.5 returns the
        // form to 600.
        ObjForm.Height = HeightBeginResize;
        ObjForm.Width = WidthBeginResize;
        ResizeForm(ObjForm);
    }
    public void On_Resize(System.Object sender, System.EventArgs e)
    {
        // A minimized window is ignored, and the stored state stays as it was, so minimizing and
        // then restoring to that state triggers no rescale.
        if (ObjForm.WindowState == System.Windows.Forms.FormWindowState.Normal | ObjForm.WindowState == System.Windows.Forms.FormWindowState.Maximized)
        {
            if (!(ObjForm.WindowState == WindowState))
            {
                WindowState = ObjForm.WindowState;
                On_ResizeEnd(sender, e);
            }
        }
    }
    private void ResizeForm(System.Windows.Forms.Form ObjForm)
    {
        ObjForm.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        ObjForm.Scale(new System.Drawing.SizeF(f_WidthRatio, f_HeightRatio));
        foreach (System.Windows.Forms.Control f in ObjForm.Controls)
        {
            // MenuStrip controls, and their fonts, are left unscaled.
            if (f.GetType() != typeof(System.Windows.Forms.MenuStrip))
            {
                if (f.HasChildren == true)
                {
                    ResizeControlStore(f);
                }
                else
                {
                    // Fonts follow only the height ratio, so an 8-point font becomes 12 points at
                    // 1.5.
                    f.Font = new System.Drawing.Font(f.Font.FontFamily, f.Font.Size * f_HeightRatio, f.Font.Style, f.Font.Unit, f.Font.GdiCharSet);
                }
            }
        }
        ObjForm.Font = new System.Drawing.Font(ObjForm.Font.FontFamily, ObjForm.Font.Size * f_HeightRatio, ObjForm.Font.Style, ObjForm.Font.Unit, ObjForm.Font.GdiCharSet);
        HeightBeginResize = ObjForm.Height;
        WidthBeginResize = ObjForm.Width;
    }
    /// <summary>
    /// Walks nested containers recursively, scaling every leaf font and then the container's own
    /// font.
    /// </summary>
    private void ResizeControlStore(System.Windows.Forms.Control objCtl)
    {
        if (objCtl.HasChildren)
        {
            foreach (System.Windows.Forms.Control i in objCtl.Controls)
            {
                if (i.HasChildren == true)
                {
                    ResizeControlStore(i);
                }
                else
                {
                    i.Font = new System.Drawing.Font(i.Font.FontFamily, i.Font.Size * f_HeightRatio, i.Font.Style, i.Font.Unit, i.Font.GdiCharSet);
                }
            }
            objCtl.Font = new System.Drawing.Font(objCtl.Font.FontFamily, objCtl.Font.Size * f_HeightRatio, objCtl.Font.Style, objCtl.Font.Unit, objCtl.Font.GdiCharSet);
        }
        else
        {
            objCtl.Font = new System.Drawing.Font(objCtl.Font.FontFamily, objCtl.Font.Size * f_HeightRatio, objCtl.Font.Style, objCtl.Font.Unit, objCtl.Font.GdiCharSet);
        }
    }
}
