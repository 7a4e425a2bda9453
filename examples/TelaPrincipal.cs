/*
 * Example data-entry window built on the resizable form base. EnterProximoCampo makes Enter move
 * through the four fields in tab order, and Enter on the phone field appends a row to the grid. On
 * Load the nested Preferencias restores the window and grid column widths, and on FormClosing it
 * saves them back.
 */
using System;
using System.Windows.Forms;
using ValvaLio.Forms;

namespace Exemplo
{
    public class TelaPrincipal : ntFormResizable
    {
        private ValvaLio.Controls.ntLabel ntLabel1;
        private ValvaLio.Controls.ntLabel ntLabel2;
        private ValvaLio.Controls.ntLabel ntLabel3;
        private ValvaLio.Controls.ntLabel ntLabel4;
        private ValvaLio.Controls.ntText txtNome;
        private ValvaLio.Controls.ntTextNumber txtQuantidade;
        private ValvaLio.Controls.ntComboBox cboPagamento;
        private ValvaLio.Controls.ntMaskedTextBox txtTelefone;
        private System.Windows.Forms.DataGridView grdItens;
        private Preferencias preferencias;

        /// <summary>
        /// frm is cast to TelaPrincipal, so this class works only when it is attached to this
        /// window.
        /// </summary>
        public class Preferencias : PreferenciasTela
        {
            public override void RecuperarPreferencias()
            {
                RecuperarForm();
                RecuperarGrid(((TelaPrincipal)frm).grdItens);
            }

            public override void SalvarPreferencias()
            {
                SalvarForm();
                SalvarGrid(((TelaPrincipal)frm).grdItens);
            }
        }

        public TelaPrincipal()
        {
            InitializeComponent();
        }

        private void TelaPrincipal_Load(object sender, EventArgs e)
        {
            // preferencias is filled through out here, and FormClosing reuses the same instance to
            // save.
            ntLoadPreferences(out preferencias);
        }

        private void TelaPrincipal_FormClosing(object sender, FormClosingEventArgs e)
        {
            ntSavePreferences(preferencias);
        }

        // Enter no telefone grava a linha na grade e volta ao nome
        private void txtTelefone_NtKeyDown(object sender, KeyEventArgs e)
        {
            // The row takes the texts exactly as shown, masked phone included. AllowUserToAddRows
            // is off, so rows reach the grid only through this handler.
            grdItens.Rows.Add(txtNome.Text, txtQuantidade.Text, cboPagamento.Text, txtTelefone.Text);
            txtNome.Focus();
        }

        private void InitializeComponent()
        {
            this.ntLabel1 = new ValvaLio.Controls.ntLabel();
            this.ntLabel2 = new ValvaLio.Controls.ntLabel();
            this.ntLabel3 = new ValvaLio.Controls.ntLabel();
            this.ntLabel4 = new ValvaLio.Controls.ntLabel();
            this.txtNome = new ValvaLio.Controls.ntText();
            this.txtQuantidade = new ValvaLio.Controls.ntTextNumber();
            this.cboPagamento = new ValvaLio.Controls.ntComboBox();
            this.txtTelefone = new ValvaLio.Controls.ntMaskedTextBox();
            this.grdItens = new System.Windows.Forms.DataGridView();
            this.SuspendLayout();

            this.ntLabel1.Location = new System.Drawing.Point(12, 15);
            this.ntLabel1.Size = new System.Drawing.Size(100, 20);
            this.ntLabel1.Text = "Nome:";
            this.txtNome.Location = new System.Drawing.Point(118, 12);
            this.txtNome.Size = new System.Drawing.Size(250, 22);
            this.txtNome.TabIndex = 0;

            this.ntLabel2.Location = new System.Drawing.Point(12, 45);
            this.ntLabel2.Size = new System.Drawing.Size(100, 20);
            this.ntLabel2.Text = "Quantidade:";
            this.txtQuantidade.Location = new System.Drawing.Point(118, 42);
            this.txtQuantidade.Size = new System.Drawing.Size(80, 22);
            this.txtQuantidade.TabIndex = 1;

            this.ntLabel3.Location = new System.Drawing.Point(12, 75);
            this.ntLabel3.Size = new System.Drawing.Size(100, 20);
            this.ntLabel3.Text = "Pagamento:";
            this.cboPagamento.Items.AddRange(new object[] { "Dinheiro", "Cartão", "Cheque" });
            this.cboPagamento.Location = new System.Drawing.Point(118, 72);
            this.cboPagamento.Size = new System.Drawing.Size(150, 22);
            this.cboPagamento.TabIndex = 2;

            this.ntLabel4.Location = new System.Drawing.Point(12, 105);
            this.ntLabel4.Size = new System.Drawing.Size(100, 20);
            this.ntLabel4.Text = "Telefone:";
            this.txtTelefone.Location = new System.Drawing.Point(118, 102);
            this.txtTelefone.Mask = "(99) 99999-9999";
            this.txtTelefone.Size = new System.Drawing.Size(150, 22);
            this.txtTelefone.TabIndex = 3;
            this.txtTelefone.NtKeyDown += new System.Windows.Forms.KeyEventHandler(this.txtTelefone_NtKeyDown);

            this.grdItens.AllowUserToAddRows = false;
            this.grdItens.Columns.Add("Nome", "Nome");
            this.grdItens.Columns.Add("Quantidade", "Quantidade");
            this.grdItens.Columns.Add("Pagamento", "Pagamento");
            this.grdItens.Columns.Add("Telefone", "Telefone");
            this.grdItens.Location = new System.Drawing.Point(12, 140);
            this.grdItens.Name = "grdItens";
            this.grdItens.Size = new System.Drawing.Size(480, 200);
            this.grdItens.TabIndex = 4;

            this.ClientSize = new System.Drawing.Size(504, 352);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.txtNome);
            this.Controls.Add(this.ntLabel2);
            this.Controls.Add(this.txtQuantidade);
            this.Controls.Add(this.ntLabel3);
            this.Controls.Add(this.cboPagamento);
            this.Controls.Add(this.ntLabel4);
            this.Controls.Add(this.txtTelefone);
            this.Controls.Add(this.grdItens);
            this.EnterProximoCampo = true;
            this.Name = "TelaPrincipal";
            this.Text = "Exemplo ValvaLio";
            this.Load += new System.EventHandler(this.TelaPrincipal_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TelaPrincipal_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
