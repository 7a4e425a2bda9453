/*
 * UI tests of the form base classes, each built on a small form subclass that is shown on screen.
 * They check that ResizeForm_OnLoad scales sizes and fonts and that Enter and Shift+Enter move
 * focus unless NtKeyDown has a handler. They also check that Esc is ignored in edit mode and that
 * preferences saved by one window return in a new one.
 */
using System.Drawing;
using System.Windows.Forms;
using ValvaLio.Controls;
using ValvaLio.Forms;
using Xunit;

namespace ValvaLio.Tests
{
    public class FormulariosTests
    {
        /// <summary>
        /// A single 100 by 20 label with a size 10 font, so the scale factors can be read straight
        /// off the results.
        /// </summary>
        class TelaRedimensionavel : ntFormResizable
        {
            public Label Rotulo = new Label { Location = new Point(10, 10), Size = new Size(100, 20), Font = new Font(FontFamily.GenericSansSerif, 10f) };

            public TelaRedimensionavel()
            {
                Controls.Add(Rotulo);
            }
        }

        class TelaTeclas : ntFormBase
        {
            public ntText Texto1 = new ntText { Location = new Point(10, 10) };
            public ntText Texto2 = new ntText { Location = new Point(10, 40) };

            public TelaTeclas()
            {
                EnterProximoCampo = true;
                Controls.Add(Texto1);
                Controls.Add(Texto2);
            }

            public void Tecla(Keys tecla)
            {
                // Calls the form's key handler directly, so the test needs no real key message.
                FormBase_KeyDown(this, new KeyEventArgs(tecla));
            }
        }

        class TelaPreferencias : ntFormBase
        {
            public DataGridView Grade = new DataGridView { Name = "Grade" };
            public Preferencias Pref;

            public class Preferencias : PreferenciasTela
            {
                public override void RecuperarPreferencias()
                {
                    RecuperarForm();
                    RecuperarGrid(((TelaPreferencias)frm).Grade);
                }

                public override void SalvarPreferencias()
                {
                    SalvarForm();
                    SalvarGrid(((TelaPreferencias)frm).Grade);
                }
            }

            public TelaPreferencias()
            {
                Name = "TelaPreferencias";
                Grade.Columns.Add("Nome", "Nome");
                Controls.Add(Grade);
                // Preferences load on Load, so they are restored as soon as Show runs.
                Load += (s, e) => ntLoadPreferences(out Pref);
            }
        }

        [Fact]
        public void ResizeFormOnLoadEscalaTamanhoEFonte()
        {
            using (var tela = new TelaRedimensionavel())
            {
                tela.Show();
                var largura = tela.Width;
                var altura = tela.Height;

                // Width is doubled and height tripled: the label goes from 100x20 to 200x60, and
                // the font follows the height ratio, 10 * 3 = 30, compared to two decimals.
                tela.ResizeForm_OnLoad(largura * 2, altura * 3);

                Assert.Equal(200, tela.Rotulo.Width);
                Assert.Equal(60, tela.Rotulo.Height);
                Assert.Equal(10f * (altura * 3) / altura, tela.Rotulo.Font.Size, 2);
            }
        }

        [Fact]
        public void EnterPassaDeCampoOuDisparaNtKeyDown()
        {
            using (var tela = new TelaTeclas())
            {
                tela.Show();
                // Focus has to start on Texto1 because the handler moves on from the active
                // control.
                tela.ActiveControl = tela.Texto1;

                tela.Tecla(Keys.Return);
                Assert.Same(tela.Texto2, tela.ActiveControl);

                // Shift+Enter moves back to the previous field.
                tela.Tecla(Keys.Return | Keys.Shift);
                Assert.Same(tela.Texto1, tela.ActiveControl);

                KeyEventArgs recebida = null;
                // Once NtKeyDown has a handler, Enter raises that event instead of moving on, and
                // focus stays on Texto1.
                tela.Texto1.NtKeyDown += (s, e) => recebida = e;
                tela.Tecla(Keys.Return);
                Assert.NotNull(recebida);
                Assert.Same(tela.Texto1, tela.ActiveControl);
            }
        }

        [Fact]
        public void EscFechaAJanelaSalvoEmModoDeEdicao()
        {
            // There is no using block here: the second Esc is expected to close and dispose the
            // form itself.
            var tela = new TelaTeclas { EditMode = true };
            tela.Show();

            tela.Tecla(Keys.Escape);
            Assert.True(tela.Visible);

            tela.EditMode = false;
            tela.Tecla(Keys.Escape);
            Assert.True(tela.IsDisposed);
        }

        [Fact]
        public void PreferenciasGuardadasVoltamNumaNovaJanela()
        {
            // Sets the library folders and system name before any preferences are saved.
            Ambiente.Preparar();
            using (var tela = new TelaPreferencias())
            {
                tela.Show();
                tela.Bounds = new Rectangle(120, 90, 500, 400);
                tela.Grade.Columns[0].Width = 175;
                // Saved explicitly because this form has no FormClosing handler.
                tela.ntSavePreferences(tela.Pref);
            }

            using (var tela = new TelaPreferencias())
            {
                // Show raises Load, which restores the bounds and column width that the first
                // window saved.
                tela.Show();
                Assert.Equal(new Rectangle(120, 90, 500, 400), tela.Bounds);
                Assert.Equal(175, tela.Grade.Columns[0].Width);
            }
        }
    }
}
