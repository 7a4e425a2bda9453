using static ValvaLio.ProtNt;
using System;
using System.Windows.Forms;

namespace ValvaLio.Forms
{
    public class ntFormResizable : ntFormBase
    {
        public FormResizer objFormResizer;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public ntFormResizable()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        private void ntFormResizable_Load(object sender, EventArgs e)
        {
            objFormResizer = new FormResizer(this);
        }

        // Chama o evento OnResizeBegin, atribui o tamanho passado
        // e por fim chama directamente os eventos OnResizeEnd e OnResize
        public void ResizeForm_OnLoad(int width, int height)
        {
            var e = new EventArgs();

            objFormResizer.On_ResizeBegin(this, e);
            Width = width;
            Height = height;
            objFormResizer.On_ResizeEnd(this, e);
            objFormResizer.On_Resize(this, e);
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ntFormResizable));
            this.SuspendLayout();
            // 
            // ntFormResizable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(331, 281);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ntFormResizable";
            this.Text = "ntFormResizable";
            this.Load += new System.EventHandler(this.ntFormResizable_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
