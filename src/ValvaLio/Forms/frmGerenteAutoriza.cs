/*
 * Dialog that shows the description of the given Login.Nta and waits for a manager to type a user
 * and password. Enter in the password field looks the user up, checks the operation code against
 * that user's power, and closes the dialog. The caller reads permitiu and Usuario after it closes.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ValvaLio;
using ValvaLio.Forms;

namespace valvaLio
{
    /// <summary>
    /// Pede o utilizador e a senha de um gerente para uma operação que o operador não tem poder
    /// para fazer. Esc, senha errada ou gerente sem poder bastante deixam a operação recusada.
    /// </summary>
    public class frmGerenteAutoriza : ntFormBase
    {
        private ValvaLio.Controls.ntLabel lblDescricao;
        private ValvaLio.Controls.ntLabel ntLabel1;
        private ValvaLio.Controls.ntLabel ntLabel2;
        private ValvaLio.Controls.ntText txtUsuario;
        private ValvaLio.Controls.ntText txtSenha;
        private IContainer components = null;
        private Login.Nta nta;

        /// <summary>
        /// Null when the name and password match no user; otherwise the found user, even if that
        /// user is refused.
        /// </summary>
        public ProtNt.ntUsers Usuario;
        public bool permitiu;

        public frmGerenteAutoriza(Login.Nta nta)
        {
            this.nta = nta;
            InitializeComponent();
            lblDescricao.Text = nta.Descricao;
        }

        private void txtSenha_NtKeyDown(object sender, KeyEventArgs e)
        {
            Login.Nta autorizada;
            Usuario = Login.BuscarUser(txtUsuario.Text.Trim(), txtSenha.Text);
            // The null check runs first, so Permite is never called without a user; the Nta
            // returned through autorizada is not used.
            permitiu = Usuario != null && Login.Permite(nta.Codigo, Usuario.Poder, out autorizada);
            // The dialog closes after any Enter, so a wrong password gets a single try and leaves
            // permitiu false.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblDescricao = new ValvaLio.Controls.ntLabel();
            this.ntLabel1 = new ValvaLio.Controls.ntLabel();
            this.ntLabel2 = new ValvaLio.Controls.ntLabel();
            this.txtUsuario = new ValvaLio.Controls.ntText();
            this.txtSenha = new ValvaLio.Controls.ntText();
            this.SuspendLayout();

            // lblDescricao
            this.lblDescricao.ForeColor = System.Drawing.Color.DarkBlue;
            this.lblDescricao.Location = new System.Drawing.Point(12, 12);
            this.lblDescricao.Name = "lblDescricao";
            this.lblDescricao.Size = new System.Drawing.Size(316, 36);
            this.lblDescricao.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // ntLabel1
            this.ntLabel1.Location = new System.Drawing.Point(12, 62);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(90, 22);
            this.ntLabel1.Text = "Gerente:";

            // txtUsuario
            this.txtUsuario.Location = new System.Drawing.Point(108, 59);
            this.txtUsuario.Name = "txtUsuario";
            this.txtUsuario.Size = new System.Drawing.Size(220, 22);
            this.txtUsuario.TabIndex = 0;

            // ntLabel2
            this.ntLabel2.Location = new System.Drawing.Point(12, 96);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(90, 22);
            this.ntLabel2.Text = "Senha:";

            // txtSenha
            this.txtSenha.Location = new System.Drawing.Point(108, 93);
            this.txtSenha.Name = "txtSenha";
            this.txtSenha.PasswordChar = '*';
            this.txtSenha.Size = new System.Drawing.Size(220, 22);
            this.txtSenha.TabIndex = 1;
            this.txtSenha.NtKeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSenha_NtKeyDown);

            // frmGerenteAutoriza
            this.ClientSize = new System.Drawing.Size(340, 132);
            this.Controls.Add(this.lblDescricao);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.txtUsuario);
            this.Controls.Add(this.ntLabel2);
            this.Controls.Add(this.txtSenha);
            this.EnterProximoCampo = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGerenteAutoriza";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Autorização do Gerente";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
