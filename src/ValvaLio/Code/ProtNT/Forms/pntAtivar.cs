/*
 * Shows the machine activation dialog. On load it fills a read-only key from
 * ProtNt.Ativacao_GerarChave and shows the activation deadline and the series/HD numbers from
 * ProtNt.dadosProtecao. The user can activate in one of two ways: type the counter-key and press
 * Enter, which sends key and counter-key to ProtNt.Reset, or press the internet button, which
 * calls ProtNt.WebAPI.AtivarEstacao. Either way, the form closes only on success and otherwise
 * stays open for another try.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ValvaLio.Controls;
using ValvaLio.Forms;

namespace valvaLio.Code.ProtNT.Forms
{
    public class pntAtivar : ntFormBase
    {
        /// <summary>
        /// Counter-key entry, masked as three five-digit groups; Enter in this box runs the
        /// activation check.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox txtContraChave;
        private ValvaLio.Controls.ntLabel ntLabel5;
        private System.Windows.Forms.MaskedTextBox txtChave;
        private ValvaLio.Controls.ntLabel ntLabel3;
        private ValvaLio.Controls.ntLabel ntLabel2;
        private ValvaLio.Controls.ntLabel ntLabel1;
        private ValvaLio.Controls.ntLabel lblDataLimite;
        private ValvaLio.Controls.ntLabel ntLabel4;
        private ValvaLio.Controls.ntShape ntShape4;
        private ValvaLio.Controls.ntShape ntShape2;
        private ValvaLio.Controls.ntShape ntShape1;
        private ValvaLio.Controls.ntShape ntShape3;
        private ValvaLio.Controls.ntButton cmdAtivarViaInternet;
        private ValvaLio.Controls.ntLabel lblSerieHD;
        private IContainer components = null;

        public pntAtivar()
        {
            InitializeComponent();
        }

        private void pntAtivar_Load(object sender, EventArgs e)
        {
            // The key is regenerated on each load and replaces the designer sample text; the box
            // is read-only so the user can read it out but not edit it.
            txtChave.Text = ValvaLio.ProtNt.Ativacao_GerarChave();
            // An explicit pattern with InvariantCulture keeps the day/month/year order whatever
            // the machine's regional settings are.
            lblDataLimite.Text = ValvaLio.ProtNt.dadosProtecao.DtLimite.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            // Clears the designer sample digits so the user starts from an empty mask.
            txtContraChave.Text = "";
            lblSerieHD.Text = "Série:" + ValvaLio.ProtNt.dadosProtecao.NumeroSerie + " HD:" + ValvaLio.ProtNt.dadosProtecao.NumeroHD;
        }

        private void txtContraChave_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void txtContraChave_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter submits. If Reset returns false, the form stays open and this handler
            // shows no message.
            if (e.KeyCode == Keys.Return)
            {
                if (ValvaLio.ProtNt.Reset(txtChave.Text, txtContraChave.Text))
                {
                    valvaLio.Forms.Message_Box.Aviso("Ativação executada com sucesso", "Ativação do sistema", 0);
                    Close();
                }
            }
        }

        /// <summary>
        /// The two message checks below run after either outcome, so a success can still be
        /// followed by alert or error boxes whose text WebAPI set during the call. On failure,
        /// focus returns to the counter-key box with its text selected for retyping.
        /// </summary>
        private void cmdAtivarViaInternet_Click(object sender, EventArgs e)
        {
            if (ValvaLio.ProtNt.WebAPI.AtivarEstacao())
            {
                valvaLio.Forms.Message_Box.Aviso("Reset executado com sucesso", "Ativação do sistema", 0);
                Close();
            }
            else
            {
                txtContraChave.Focus();
                txtContraChave.SelectAll();
            }
            if (!string.IsNullOrWhiteSpace(ValvaLio.ProtNt.WebAPI.MensagemCliente)) valvaLio.Forms.Message_Box.Aviso(ValvaLio.ProtNt.WebAPI.MensagemCliente, "Alerta", 0);
            if (!string.IsNullOrWhiteSpace(ValvaLio.ProtNt.WebAPI.MensagemErro)) valvaLio.Forms.Message_Box.Error(ValvaLio.ProtNt.WebAPI.MensagemErro, "Erro", true);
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
            this.txtContraChave = new System.Windows.Forms.MaskedTextBox();
            this.ntLabel5 = new ValvaLio.Controls.ntLabel();
            this.txtChave = new System.Windows.Forms.MaskedTextBox();
            this.ntLabel3 = new ValvaLio.Controls.ntLabel();
            this.ntLabel2 = new ValvaLio.Controls.ntLabel();
            this.ntLabel1 = new ValvaLio.Controls.ntLabel();
            this.lblDataLimite = new ValvaLio.Controls.ntLabel();
            this.ntLabel4 = new ValvaLio.Controls.ntLabel();
            this.ntShape4 = new ValvaLio.Controls.ntShape();
            this.ntShape2 = new ValvaLio.Controls.ntShape();
            this.ntShape1 = new ValvaLio.Controls.ntShape();
            this.ntShape3 = new ValvaLio.Controls.ntShape();
            this.cmdAtivarViaInternet = new ValvaLio.Controls.ntButton();
            this.lblSerieHD = new ValvaLio.Controls.ntLabel();
            this.SuspendLayout();

            // txtContraChave
            this.txtContraChave.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtContraChave.Location = new System.Drawing.Point(235, 362);
            this.txtContraChave.Mask = "99999-99999-99999";
            this.txtContraChave.Name = "txtContraChave";
            this.txtContraChave.Size = new System.Drawing.Size(216, 35);
            this.txtContraChave.TabIndex = 21;
            this.txtContraChave.Text = "123451234512345";
            this.txtContraChave.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtContraChave_KeyDown);

            // ntLabel5
            this.ntLabel5.AutoSize = true;
            this.ntLabel5.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel5.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntLabel5.ForeColor = System.Drawing.Color.DarkBlue;
            this.ntLabel5.Location = new System.Drawing.Point(194, 331);
            this.ntLabel5.Name = "ntLabel5";
            this.ntLabel5.Size = new System.Drawing.Size(298, 26);
            this.ntLabel5.TabIndex = 20;
            this.ntLabel5.Text = "e digite a senha de ativação:";
            this.ntLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // txtChave
            this.txtChave.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtChave.Location = new System.Drawing.Point(109, 276);
            this.txtChave.Name = "txtChave";
            this.txtChave.ReadOnly = true;
            this.txtChave.Size = new System.Drawing.Size(469, 35);
            this.txtChave.TabIndex = 18;
            this.txtChave.TabStop = false;
            this.txtChave.Text = "12345-67890-12345-67890-12345-67890-123";

            // ntLabel3
            this.ntLabel3.AutoSize = true;
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntLabel3.ForeColor = System.Drawing.Color.DarkBlue;
            this.ntLabel3.Location = new System.Drawing.Point(128, 179);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(279, 26);
            this.ntLabel3.TabIndex = 17;
            this.ntLabel3.Text = "Data limite para ativação:";
            this.ntLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // ntLabel2
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.MediumTurquoise;
            this.ntLabel2.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntLabel2.ForeColor = System.Drawing.Color.Black;
            this.ntLabel2.Location = new System.Drawing.Point(108, 129);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(470, 26);
            this.ntLabel2.TabIndex = 16;
            this.ntLabel2.Text = "Programa não ativado para esse computador";
            this.ntLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // ntLabel1
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.Red;
            this.ntLabel1.Font = new System.Drawing.Font("Times New Roman", 26.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntLabel1.ForeColor = System.Drawing.Color.Gold;
            this.ntLabel1.Location = new System.Drawing.Point(273, 42);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(141, 40);
            this.ntLabel1.TabIndex = 13;
            this.ntLabel1.Text = "Atenção";

            // lblDataLimite
            this.lblDataLimite.BackColor = System.Drawing.Color.Transparent;
            this.lblDataLimite.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataLimite.ForeColor = System.Drawing.Color.DarkRed;
            this.lblDataLimite.Location = new System.Drawing.Point(409, 173);
            this.lblDataLimite.Name = "lblDataLimite";
            this.lblDataLimite.Size = new System.Drawing.Size(130, 39);
            this.lblDataLimite.TabIndex = 22;
            this.lblDataLimite.Text = "99/99/9999";
            this.lblDataLimite.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // ntLabel4
            this.ntLabel4.AutoSize = true;
            this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel4.Font = new System.Drawing.Font("Times New Roman", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntLabel4.ForeColor = System.Drawing.Color.DarkBlue;
            this.ntLabel4.Location = new System.Drawing.Point(158, 220);
            this.ntLabel4.Name = "ntLabel4";
            this.ntLabel4.Size = new System.Drawing.Size(371, 52);
            this.ntLabel4.TabIndex = 23;
            this.ntLabel4.Text = "Se desejar ativar agora,\r\nEntre em contato, informe a chave:";
            this.ntLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // ntShape4
            this.ntShape4.BackColor = System.Drawing.Color.MediumTurquoise;
            this.ntShape4.CausesValidation = false;
            this.ntShape4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape4.Location = new System.Drawing.Point(41, 117);
            this.ntShape4.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape4.Name = "ntShape4";
            this.ntShape4.Size = new System.Drawing.Size(604, 52);
            this.ntShape4.TabIndex = 24;
            this.ntShape4.TabStop = false;

            // ntShape2
            this.ntShape2.BackColor = System.Drawing.Color.Red;
            this.ntShape2.CausesValidation = false;
            this.ntShape2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape2.Location = new System.Drawing.Point(200, 33);
            this.ntShape2.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape2.Name = "ntShape2";
            this.ntShape2.Size = new System.Drawing.Size(286, 59);
            this.ntShape2.TabIndex = 25;
            this.ntShape2.TabStop = false;

            // ntShape1
            this.ntShape1.BackColor = System.Drawing.Color.Transparent;
            this.ntShape1.CausesValidation = false;
            this.ntShape1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape1.Location = new System.Drawing.Point(10, 12);
            this.ntShape1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape1.Name = "ntShape1";
            this.ntShape1.Size = new System.Drawing.Size(666, 398);
            this.ntShape1.TabIndex = 26;
            this.ntShape1.TabStop = false;

            // ntShape3
            this.ntShape3.BackColor = System.Drawing.Color.Transparent;
            this.ntShape3.CausesValidation = false;
            this.ntShape3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape3.Location = new System.Drawing.Point(10, 110);
            this.ntShape3.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape3.Name = "ntShape3";
            this.ntShape3.Size = new System.Drawing.Size(666, 211);
            this.ntShape3.TabIndex = 27;
            this.ntShape3.TabStop = false;

            // cmdAtivarViaInternet
            this.cmdAtivarViaInternet.Font = new System.Drawing.Font("Times New Roman", 15.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdAtivarViaInternet.ForeColor = System.Drawing.Color.DarkBlue;
            this.cmdAtivarViaInternet.Location = new System.Drawing.Point(12, 416);
            this.cmdAtivarViaInternet.Name = "cmdAtivarViaInternet";
            this.cmdAtivarViaInternet.Size = new System.Drawing.Size(289, 42);
            this.cmdAtivarViaInternet.TabIndex = 28;
            this.cmdAtivarViaInternet.TabStop = false;
            this.cmdAtivarViaInternet.Text = "Tentar ativação via internet";
            this.cmdAtivarViaInternet.UseVisualStyleBackColor = true;
            this.cmdAtivarViaInternet.Click += new System.EventHandler(this.cmdAtivarViaInternet_Click);

            // lblSerieHD
            this.lblSerieHD.AutoSize = true;
            this.lblSerieHD.BackColor = System.Drawing.Color.Transparent;
            this.lblSerieHD.Font = new System.Drawing.Font("Times New Roman", 15f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSerieHD.ForeColor = System.Drawing.Color.DarkBlue;
            this.lblSerieHD.Location = new System.Drawing.Point(308, 426);
            this.lblSerieHD.Name = "lblSerieHD";
            this.lblSerieHD.Size = new System.Drawing.Size(271, 23);
            this.lblSerieHD.TabIndex = 29;
            this.lblSerieHD.Text = "Série: 000000 HD: 0000000000";
            this.lblSerieHD.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // pntAtivar
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(pntAtivar));
            this.BackgroundImage = (System.Drawing.Image)(resources.GetObject("$this.BackgroundImage"));
            this.ClientSize = new System.Drawing.Size(682, 468);
            this.Controls.Add(this.lblSerieHD);
            this.Controls.Add(this.cmdAtivarViaInternet);
            this.Controls.Add(this.ntLabel4);
            this.Controls.Add(this.lblDataLimite);
            this.Controls.Add(this.txtContraChave);
            this.Controls.Add(this.ntLabel5);
            this.Controls.Add(this.txtChave);
            this.Controls.Add(this.ntLabel3);
            this.Controls.Add(this.ntLabel2);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.ntShape4);
            this.Controls.Add(this.ntShape2);
            this.Controls.Add(this.ntShape3);
            this.Controls.Add(this.ntShape1);
            this.Name = "pntAtivar";
            this.Text = "Ativação do Sistema";
            this.Load += new System.EventHandler(this.pntAtivar_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
