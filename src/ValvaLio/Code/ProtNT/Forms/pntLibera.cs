/*
 * Shows the monthly release dialog. On load it displays a read-only key from
 * ProtNt.LiberacaoMensal_GerarChave and the series and HD numbers. It switches the banner to an
 * exhausted-credit warning when the protection data has no executions left or its limit date has
 * passed. The user either types the release password and presses Enter, which
 * LiberacaoMensal_LerContraChave checks, or asks WebAPI.SenhaLiberacao for release over the
 * internet. The form closes only when one of these reports success.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ValvaLio.Controls;
using ValvaLio.Forms;

namespace valvaLio.Code.ProtNT.Forms
{
    public class pntLibera : ntFormBase
    {
        private ValvaLio.Controls.ntShape ntShape1;
        private ValvaLio.Controls.ntShape ntShape2;
        private ValvaLio.Controls.ntLabel ntLabel1;
        private ValvaLio.Controls.ntShape ntShape3;
        private ValvaLio.Controls.ntShape ntShape4;
        private ValvaLio.Controls.ntLabel lblMensagem;
        private ValvaLio.Controls.ntLabel ntLabel3;
        private System.Windows.Forms.MaskedTextBox txtChave;
        private ValvaLio.Controls.ntLabel ntLabel4;
        private ValvaLio.Controls.ntLabel ntLabel5;
        /// <summary>
        /// Release password entry, masked as two six-digit groups; Enter here submits it.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox txtSenha;
        private ValvaLio.Controls.ntLabel lblSerieHD;
        private ValvaLio.Controls.ntButton cmdLiberarViaInternet;
        private IContainer components = null;

        public pntLibera()
        {
            InitializeComponent();
        }

        private void pntLibera_Load(object sender, EventArgs e)
        {
            txtChave.Text = ValvaLio.ProtNt.LiberacaoMensal_GerarChave();
            // Either condition alone triggers the warning: Execucoes of 0 or less, or a DtLimite
            // earlier than today, so a limit equal to today still passes. Otherwise the designer
            // text about nearly exhausted credit stays.
            if (ValvaLio.ProtNt.dadosProtecao.Execucoes < 1 || ValvaLio.ProtNt.dadosProtecao.DtLimite < DateTime.Today)
            {
                lblMensagem.Text = "Crédito ESGOTADO !";
                lblMensagem.BackColor = System.Drawing.Color.Yellow;
            }
            // The \n puts the HD number on the second line of this two-line label.
            lblSerieHD.Text = "Série:" + ValvaLio.ProtNt.dadosProtecao.NumeroSerie + "\nHD:" + ValvaLio.ProtNt.dadosProtecao.NumeroHD;
        }

        private void txtSenha_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void txtSenha_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // A false result keeps the form open, and this handler shows no message.
                if (ValvaLio.ProtNt.LiberacaoMensal_LerContraChave(txtSenha.Text))
                {
                    Close();
                }
            }
        }

        private void cmdLiberarViaInternet_Click(object sender, EventArgs e)
        {
            // A false return shows the blocking error with WebAPI.MensagemErro appended and keeps
            // the form open. Only WebException is caught here: it is logged with its full text,
            // and the user sees a generic failure message.
            try
            {
                if (ValvaLio.ProtNt.WebAPI.SenhaLiberacao() == false)
                {
                    valvaLio.Forms.Message_Box.Error("Problema de bloqueio no equipamento. Entre em contato com nosso suporte para verificar o problema\n" + ValvaLio.ProtNt.WebAPI.MensagemErro, "Bloqueio na ProtNT", true);
                    return;
                }
                Close();
            }
            catch (System.Net.WebException ex)
            {
                ValvaLio.Login.Log("Exception na liberação automática: " + ex.ToString(), "INIC()");
                valvaLio.Forms.Message_Box.Error("Falha ao tentar liberar via internet", "Erro", false);
            }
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
            this.ntShape1 = new ValvaLio.Controls.ntShape();
            this.ntShape2 = new ValvaLio.Controls.ntShape();
            this.ntLabel1 = new ValvaLio.Controls.ntLabel();
            this.ntShape3 = new ValvaLio.Controls.ntShape();
            this.ntShape4 = new ValvaLio.Controls.ntShape();
            this.lblMensagem = new ValvaLio.Controls.ntLabel();
            this.ntLabel3 = new ValvaLio.Controls.ntLabel();
            this.txtChave = new System.Windows.Forms.MaskedTextBox();
            this.ntLabel4 = new ValvaLio.Controls.ntLabel();
            this.ntLabel5 = new ValvaLio.Controls.ntLabel();
            this.txtSenha = new System.Windows.Forms.MaskedTextBox();
            this.lblSerieHD = new ValvaLio.Controls.ntLabel();
            this.cmdLiberarViaInternet = new ValvaLio.Controls.ntButton();
            this.SuspendLayout();

            // ntShape1
            this.ntShape1.BackColor = System.Drawing.Color.Transparent;
            this.ntShape1.CausesValidation = false;
            this.ntShape1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape1.Location = new System.Drawing.Point(11, 12);
            this.ntShape1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape1.Name = "ntShape1";
            this.ntShape1.Size = new System.Drawing.Size(455, 332);
            this.ntShape1.TabIndex = 0;
            this.ntShape1.TabStop = false;

            // ntShape2
            this.ntShape2.BackColor = System.Drawing.Color.Red;
            this.ntShape2.CausesValidation = false;
            this.ntShape2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape2.Location = new System.Drawing.Point(121, 22);
            this.ntShape2.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape2.Name = "ntShape2";
            this.ntShape2.Size = new System.Drawing.Size(245, 55);
            this.ntShape2.TabIndex = 1;
            this.ntShape2.TabStop = false;

            // ntLabel1
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.Red;
            this.ntLabel1.Font = new System.Drawing.Font("Times New Roman", 26.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntLabel1.ForeColor = System.Drawing.Color.Gold;
            this.ntLabel1.Location = new System.Drawing.Point(172, 28);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(141, 40);
            this.ntLabel1.TabIndex = 2;
            this.ntLabel1.Text = "Atenção";

            // ntShape3
            this.ntShape3.BackColor = System.Drawing.Color.Transparent;
            this.ntShape3.CausesValidation = false;
            this.ntShape3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape3.Location = new System.Drawing.Point(25, 83);
            this.ntShape3.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape3.Name = "ntShape3";
            this.ntShape3.Size = new System.Drawing.Size(428, 195);
            this.ntShape3.TabIndex = 3;
            this.ntShape3.TabStop = false;

            // ntShape4
            this.ntShape4.BackColor = System.Drawing.Color.MediumTurquoise;
            this.ntShape4.CausesValidation = false;
            this.ntShape4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape4.Location = new System.Drawing.Point(53, 94);
            this.ntShape4.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape4.Name = "ntShape4";
            this.ntShape4.Size = new System.Drawing.Size(379, 48);
            this.ntShape4.TabIndex = 4;
            this.ntShape4.TabStop = false;

            // lblMensagem
            this.lblMensagem.BackColor = System.Drawing.Color.MediumTurquoise;
            this.lblMensagem.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMensagem.ForeColor = System.Drawing.Color.Black;
            this.lblMensagem.Location = new System.Drawing.Point(64, 102);
            this.lblMensagem.Name = "lblMensagem";
            this.lblMensagem.Size = new System.Drawing.Size(359, 34);
            this.lblMensagem.TabIndex = 5;
            this.lblMensagem.Text = "Crédito de uso quase esgotado";
            this.lblMensagem.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // ntLabel3
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntLabel3.ForeColor = System.Drawing.Color.DarkBlue;
            this.ntLabel3.Location = new System.Drawing.Point(64, 145);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(359, 34);
            this.ntLabel3.TabIndex = 6;
            this.ntLabel3.Text = "Informe a Zevora a chave:";
            this.ntLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // txtChave
            this.txtChave.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtChave.Location = new System.Drawing.Point(113, 182);
            this.txtChave.Mask = "99999-99999-99999";
            this.txtChave.Name = "txtChave";
            this.txtChave.ReadOnly = true;
            this.txtChave.Size = new System.Drawing.Size(256, 35);
            this.txtChave.TabIndex = 7;
            this.txtChave.TabStop = false;

            // ntLabel4
            this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel4.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntLabel4.ForeColor = System.Drawing.Color.DarkBlue;
            this.ntLabel4.Location = new System.Drawing.Point(57, 220);
            this.ntLabel4.Name = "ntLabel4";
            this.ntLabel4.Size = new System.Drawing.Size(375, 52);
            this.ntLabel4.TabIndex = 8;
            this.ntLabel4.Text = "Para receber a senha de liberação do direito de uso desta cópia";
            this.ntLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // ntLabel5
            this.ntLabel5.AutoSize = true;
            this.ntLabel5.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel5.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntLabel5.ForeColor = System.Drawing.Color.DarkBlue;
            this.ntLabel5.Location = new System.Drawing.Point(30, 296);
            this.ntLabel5.Name = "ntLabel5";
            this.ntLabel5.Size = new System.Drawing.Size(223, 26);
            this.ntLabel5.TabIndex = 9;
            this.ntLabel5.Text = "Senha de Liberação:";
            this.ntLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // txtSenha
            this.txtSenha.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSenha.Location = new System.Drawing.Point(250, 293);
            this.txtSenha.Mask = "999999-999999";
            this.txtSenha.Name = "txtSenha";
            this.txtSenha.Size = new System.Drawing.Size(182, 35);
            this.txtSenha.TabIndex = 10;
            this.txtSenha.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSenha_KeyDown);
            this.txtSenha.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSenha_KeyPress);

            // lblSerieHD
            this.lblSerieHD.BackColor = System.Drawing.Color.Transparent;
            this.lblSerieHD.Font = new System.Drawing.Font("Times New Roman", 15f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSerieHD.ForeColor = System.Drawing.Color.DarkBlue;
            this.lblSerieHD.Location = new System.Drawing.Point(292, 350);
            this.lblSerieHD.Name = "lblSerieHD";
            this.lblSerieHD.Size = new System.Drawing.Size(196, 55);
            this.lblSerieHD.TabIndex = 31;
            this.lblSerieHD.Text = "Série: 000000 \r\nHD: 0000000000";
            this.lblSerieHD.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // cmdLiberarViaInternet
            this.cmdLiberarViaInternet.Font = new System.Drawing.Font("Times New Roman", 15.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdLiberarViaInternet.ForeColor = System.Drawing.Color.DarkBlue;
            this.cmdLiberarViaInternet.Location = new System.Drawing.Point(11, 356);
            this.cmdLiberarViaInternet.Name = "cmdLiberarViaInternet";
            this.cmdLiberarViaInternet.Size = new System.Drawing.Size(275, 42);
            this.cmdLiberarViaInternet.TabIndex = 30;
            this.cmdLiberarViaInternet.TabStop = false;
            this.cmdLiberarViaInternet.Text = "Tentar liberação via internet";
            this.cmdLiberarViaInternet.UseVisualStyleBackColor = true;
            this.cmdLiberarViaInternet.Click += new System.EventHandler(this.cmdLiberarViaInternet_Click);

            // Form
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Red;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(pntLibera));
            this.BackgroundImage = (System.Drawing.Image)(resources.GetObject("$this.BackgroundImage"));
            this.ClientSize = new System.Drawing.Size(474, 411);
            this.Controls.Add(this.lblSerieHD);
            this.Controls.Add(this.cmdLiberarViaInternet);
            this.Controls.Add(this.txtSenha);
            this.Controls.Add(this.ntLabel5);
            this.Controls.Add(this.ntLabel4);
            this.Controls.Add(this.txtChave);
            this.Controls.Add(this.ntLabel3);
            this.Controls.Add(this.lblMensagem);
            this.Controls.Add(this.ntShape4);
            this.Controls.Add(this.ntShape3);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.ntShape2);
            this.Controls.Add(this.ntShape1);

            this.EnterProximoCampo = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "pntLibera";
            this.Text = "Senha de Liberação";
            this.Load += new System.EventHandler(this.pntLibera_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
