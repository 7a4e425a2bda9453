/*
 * Base window for the application's forms. Enter moves focus between the custom input controls,
 * Escape closes the window unless it is in edit mode, and NumLock can be kept switched on. Because
 * KeyPreview is set in InitializeComponent, FormBase_KeyDown sees every key before the focused
 * control does. Window size, position and grid column widths are saved to a JSON file for each
 * machine and form. A PreferenciasTela subclass carries these values: ntLoadPreferences fills it
 * and hands it the form, and ntSavePreferences asks it to collect the current values before
 * writing them.
 */
using Microsoft.VisualBasic.Devices;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ValvaLio.Controls;
using static ValvaLio.ProtNt;

using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Runtime.InteropServices;

namespace ValvaLio.Forms
{
    public class ntFormBase : Form
    {
        /// <summary>
        /// Sends a synthetic key press or release through user32; FormBase_KeyDown uses it to
        /// toggle NumLock.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

        /// <summary>
        /// Virtual-key code and keybd_event flags passed together when NumLock is pressed and
        /// released.
        /// </summary>
        public const byte VK_NUMLOCK = 0x90;
        public const uint KEYEVENTF_EXTENDEDKEY = 0x1;
        public const int KEYEVENTF_KEYUP = 0x2;

        [Category("NT")]
        [DefaultValue(false)]
        public Boolean EditMode
        {
            get;
            set;
        }

        [Category("NT")]
        [DefaultValue(false)]
        public Boolean SempreEditando
        {
            get;
            set;
        }

        [Category("NT")]
        [DefaultValue(true)]
        public Boolean EnterProximoCampo
        {
            get;
            set;
        }

        [Category("NT")]
        [DefaultValue(false)]
        public Boolean NumlockSempreAtivo
        {
            get;
            set;
        }

        /// <summary>
        /// Set only while the two synthetic NumLock events are being sent, so a KeyDown raised
        /// during that time leaves before the NumLock block.
        /// </summary>
        private bool protectInfiniteKeypressReaction = false;
        /// <summary>
        /// Reads the current NumLock state through the VisualBasic Keyboard device.
        /// </summary>
        Keyboard keyboard = new Keyboard();

        public ntFormBase()
        {
            InitializeComponent();
            // Replaces the designer's font with the shared Padrao instance after
            // InitializeComponent has run.
            this.Font = Padrao.FontDefault;
        }
        
        private void FormBase_Load(object sender, EventArgs e)
        {
            // A fake NumLock KeyDown runs the NumLock check once at load; the Enter and Escape
            // branches ignore this key.
            if (NumlockSempreAtivo)
                FormBase_KeyDown(sender, new KeyEventArgs(Keys.NumLock));

            if (Modal)
                MinimizeBox = false;
        }

        /// <summary>
        /// Enter handling applies only to the five custom control types below; any other control,
        /// such as a button, receives Enter untouched.
        /// </summary>
        protected void FormBase_KeyDown(object sender, KeyEventArgs e)
        {
            if (EnterProximoCampo)
            {
                if (e.KeyCode == Keys.Return)
                {
                    var ctr = ActiveControl;

                    // A focused UserControl reports itself as ActiveControl, so this descends
                    // until it reaches the innermost focused control.
                    while (ctr is UserControl)
                        ctr = ((UserControl)ctr).ActiveControl;

                    if (ctr is ntText)
                    {
                        // Suppressing the key stops Enter from reaching the control, for example
                        // as a beep or a new line.
                        e.SuppressKeyPress = e.Handled = true;
                        ntText txt = ctr as ntText;
                        // If the control can raise its own NtKeyDown event, Enter goes to that
                        // handler and focus stays where it is; otherwise focus moves on.
                        if (txt.NtKeyDownPodeSerDisparado())
                        {
                            txt.RaiseNtKeyDownEvent(e);
                        }
                        else 
                        {
                            // Moves forward in tab order, or backward when Shift is held, counting
                            // only tab-stop controls, descending into containers and wrapping at
                            // the end.
                            SelectNextControl(ctr, !e.Shift, true, true, true);
                        }
                    }
                    else if (ctr is ntTextNumber)
                    {
                        e.SuppressKeyPress = e.Handled = true;
                        ntTextNumber txt = ctr as ntTextNumber;
                        if (txt.NtKeyDownPodeSerDisparado())
                        {
                            txt.RaiseNtKeyDownEvent(e);
                        }
                        else
                        {
                            SelectNextControl(ctr, !e.Shift, true, true, true);
                        }
                    }
                    else if (ctr is ntMaskedTextBox)
                    {
                        e.SuppressKeyPress = e.Handled = true;
                        ntMaskedTextBox  txt = ctr as ntMaskedTextBox;
                        if (txt.NtKeyDownPodeSerDisparado())
                        {
                            txt.RaiseNtKeyDownEvent(e);
                        }
                        else
                        {
                            SelectNextControl(ctr, !e.Shift, true, true, true);
                        }
                    }
                    else if (ctr is ntTextDate)
                    {
                        // Date and combo boxes never raise NtKeyDown; Enter always moves focus
                        // from them.
                        e.SuppressKeyPress = e.Handled = true;
                        SelectNextControl(ctr, !e.Shift, true, true, true);
                    }
                    else if (ctr is ntComboBox)
                    {
                        e.SuppressKeyPress = e.Handled = true;
                        SelectNextControl(ctr, !e.Shift, true, true, true);
                    }
                }
            }

            // Escape closes the form only outside edit mode; in edit mode it is marked handled and
            // the form stays open.
            if (e.KeyCode == Keys.Escape)
            {
                if (!EditMode)
                {
                    Close();
                }
                else
                {
                    e.Handled = true;
                }                
            }            

            if (NumlockSempreAtivo)
            {
                if (protectInfiniteKeypressReaction)
                    return;

                // Sending a press followed by a release toggles NumLock, so this only runs when
                // NumLock is currently off.
                if (!keyboard.NumLock)
                {
                    protectInfiniteKeypressReaction = true;
                    keybd_event(VK_NUMLOCK, 0x45, KEYEVENTF_EXTENDEDKEY, 0);
                    keybd_event(VK_NUMLOCK, 0x45, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);
                    protectInfiniteKeypressReaction = false;
                }
            }
        }

        private void ntFormBase_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void ntFormBase_KeyUp(object sender, KeyEventArgs e)
        {
        }



        // Guarda a localização ao fechar
        // Restaura a localização ao abrir
        [Category("NT")]
        [DefaultValue("")]
        public string ntPreferencesFileName { get; set; }

        /// <summary>
        /// The default file name combines the machine name and the form's Name, so each computer
        /// keeps its own layout for each form.
        /// </summary>
        [Category("NT")]
        public void ntLoadPreferences<T>(out T objPreferences) where T : PreferenciasTela, new()
        {
            if (string.IsNullOrWhiteSpace(ntPreferencesFileName))
            {
                // Assigning the property here also fixes the path that ntSavePreferences writes to
                // later, so Load must run before Save unless the name was set by hand.
                ntPreferencesFileName = Path.Combine(ProtNt.diretorioDats, "tela_" + Environment.MachineName + "_" + Name + ".json");                
            }

            var json = "";

            if (File.Exists(ntPreferencesFileName))
                json = File.ReadAllText(ntPreferencesFileName);

            // A missing file, an empty file or JSON that fails to deserialize all give a new T()
            // with default values.
            if (!String.IsNullOrWhiteSpace(json))
            {
                try
                {
                    var serializer = new JavaScriptSerializer();
                    objPreferences = serializer.Deserialize<T>(json);
                }
                catch (Exception)
                {
                    objPreferences = new T();
                }
            }
            else
                objPreferences = new T();

            // Setting frm also measures titleHeight, so it must happen before
            // RecuperarPreferencias, which applies the values to this form.
            objPreferences.frm = this;

            objPreferences.RecuperarPreferencias();
        }


        /// <summary>
        /// Writes to ntPreferencesFileName; when that name is empty, File.WriteAllText fails.
        /// </summary>
        [Category("NT")]
        public void ntSavePreferences<T>(T objPreferences) where T : PreferenciasTela
        {
            // The subclass copies the current form and grid values into the object before it is
            // serialized.
            objPreferences.SalvarPreferencias();

            // An empty grid dictionary is stored as null instead of as an empty object.
            if (objPreferences.grids != null)
                if (objPreferences.grids.Count == 0)
                    objPreferences.grids = null;

            var serializer = new JavaScriptSerializer();
            var json = serializer.Serialize(objPreferences);

            if (!String.IsNullOrWhiteSpace(json))
                File.WriteAllText(ntPreferencesFileName, json);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ntFormBase));
            this.SuspendLayout();
            // 
            // ntFormBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(331, 281);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "ntFormBase";
            this.Text = "FormBase";
            this.Load += new System.EventHandler(this.FormBase_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormBase_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ntFormBase_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ntFormBase_KeyUp);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Serializable holder for one form's preferences; subclasses decide which parts to save
        /// and restore by calling SalvarForm, RecuperarForm, SalvarGrid and RecuperarGrid.
        /// </summary>
        public abstract class PreferenciasTela
        {
            /// <summary>
            /// A size of zero and a position of -1 mean nothing has been saved; RecuperarForm skips
            /// those values.
            /// </summary>
            public int Width = 0;
            public int Height = 0;
            public int Left = -1;
            public int Top = -1;
            private Form _frm;

            // Deverá ser implementado pelo utilizador...
            public abstract void RecuperarPreferencias();
            public abstract void SalvarPreferencias();

            /// <summary>
            /// The getter is protected, so only subclasses can read the form back.
            /// </summary>
            public Form frm
            {
                protected get => _frm;
                set
                {
                    _frm = value;
                    var cord = new System.Drawing.Point(0, 0);
                    var cord_frm = _frm.PointToScreen(cord);
                    var cord_pai = new System.Drawing.Point(0, 0);
                    if (_frm.Parent != null)
                        cord_pai = _frm.Parent.PointToScreen(cord);

                    // Vertical gap between the form's outer top and its client area, worked out
                    // from screen coordinates; for example, a top-level form at Top 100 whose
                    // client origin is at screen Y 131 gives 31.
                    titleHeight = cord_frm.Y - cord_pai.Y - _frm.Location.Y;
                }
            }
            public int titleHeight { protected get; set; }

            public Dictionary<string, int> grids { get; set; }

            public void SalvarForm()
            {
                Width = frm.Width;
                Height = frm.Height;
                Left = frm.Left;
                Top = frm.Top;
            }

            public void RecuperarForm()
            {            
                // Sizes of 50 or less count as not saved and leave the designer size in place.
                if (Width > 50 && Height > 50)
                {
                    if (frm is ntFormResizable)
                    {
                        var frmr = (ntFormResizable)frm;
                        // The resizable form receives the height including titleHeight; after
                        // that, the saved outer size is set directly.
                        frmr.ResizeForm_OnLoad(Width, Height + titleHeight);
                        frm.Width = Width;
                        frm.Height = Height;
                    }
                    else
                    {
                        frm.Width = Width;
                        frm.Height = Height;
                    }
                }

                if (Left >= 0 && Top >= 0)
                {
                    // Picks the screen whose working area reaches furthest right, so the Left
                    // check covers multi-monitor layouts.
                    var ecran_mais_a_direita = Screen.AllScreens[0];

                    foreach (var item in Screen.AllScreens)
                    {
                        if (item.WorkingArea.Right > ecran_mais_a_direita.WorkingArea.Right)
                            ecran_mais_a_direita = item;
                    }

                    // Manual start position keeps Windows from overriding the restored Top and
                    // Left.
                    frm.StartPosition = FormStartPosition.Manual;

                    // Each coordinate is restored only if at least 100 pixels remain on screen;
                    // for example, Left 1850 with a right edge of 1920 fails, because 1920 is not
                    // greater than 1950.
                    if (Screen.PrimaryScreen.Bounds.Height > Top + 100)
                        frm.Top = Top;

                    if (ecran_mais_a_direita.WorkingArea.Right > Left + 100)
                        frm.Left = Left;
                }
            }

            // Guarda o dicionario das grids de uma forma serializada
            public void SalvarGrid(DataGridView grid)
            {
                if (grids == null)
                    grids = new Dictionary<string, int>();

                foreach (DataGridViewColumn item in grid.Columns)
                {
                    // Key format is grid name, column name and Width joined by dots, so two grids
                    // with the same Name share the same entries.
                    var key = grid.Name + "." + item.Name + ".Width";

                    int width;
                    // Remove followed by Add overwrites an existing width without Add throwing on
                    // a duplicate key.
                    if (grids.TryGetValue(key, out width))
                        grids.Remove(key);

                    grids.Add(key, item.Width);
                }
            }

            // Restaura o dicionario das grids de uma forma serializada
            public void RecuperarGrid(DataGridView grid)
            {
                if (grids == null)
                    grids = new Dictionary<string, int>();

                foreach (DataGridViewColumn item in grid.Columns)
                {
                    var key = grid.Name + "." + item.Name + ".Width";

                    var width = 0;
                    if (grids.TryGetValue(key, out width))
                    {
                        // Zero or negative widths are ignored and the column keeps its current
                        // width.
                        if (width > 0)
                            item.Width = width;

                        // Entries are consumed once applied; a second RecuperarGrid finds nothing,
                        // and widths come back only if SalvarGrid adds them again before saving.
                        grids.Remove(key);
                    }
                }
            }
        }
    }
}
