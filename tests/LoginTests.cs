/*
 * Tests of Login against the users file written by Ambiente. They cover logging in, the technician
 * account, access levels per power, manager authorisation of a weaker operator, and reading
 * entries back through ListaLog. Access level data is passed encoded, so the tests prepare it with
 * Codificar before calling DefinirNivelAcesso.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ValvaLio.Controls;
using Xunit;

namespace ValvaLio.Tests
{
    public class LoginTests
    {
        public LoginTests()
        {
            // xUnit builds a new instance for each test, so every test starts from a fresh users
            // file.
            Ambiente.Preparar();
        }

        // A codificação de que ProtNt.CodeDecript é o inverso, como os programas a guardam
        static string Codificar(string texto)
        {
            // Each printable byte from 33 to 126 is shifted forward within that 94-character range
            // by (i*7+3) mod 94, where i is its position; spaces and other bytes stay as they are.
            // For example, 'A' (65) at position 0 shifts by 3 to 'D', and '~' (126) wraps to 33 +
            // (93+3)%94 = 35, '#'.
            var bytes = Encoding.Default.GetBytes(texto);
            for (int i = 0; i < bytes.Length; i++)
                if (bytes[i] >= 33 && bytes[i] <= 126)
                    bytes[i] = (byte)(33 + (bytes[i] - 33 + (i * 7 + 3) % 94) % 94);
            return Encoding.Default.GetString(bytes);
        }

        [Fact]
        public void LogarConfereUtilizadoresDoArquivoETecnico()
        {
            var login = new Login();

            Assert.True(login.Logar("CAIXA", "1234"));
            Assert.Equal("CAIXA", Login.Operador);
            Assert.Equal(1, Login.Poder);

            Assert.False(login.Logar("CAIXA", "4321"));
            Assert.Equal("", Login.Operador);
            Assert.Equal(0, Login.Poder);

            // Só a conta do técnico que o appSettings Login.Tecnico nomeia entra com a senha do dia
            var outra = ((int.Parse(ProtNt.ntUsers.senhaDia()) + 1) % 1000000).ToString("D6");
            Assert.False(login.Logar("TELREBEX", ProtNt.ntUsers.senhaDia()));
            Assert.False(login.Logar("TECNICO", outra));
            Assert.True(login.Logar("TECNICO", ProtNt.ntUsers.senhaDia()));
            Assert.Equal(9, Login.Poder);
        }

        [Fact]
        public void NivelDeAcessoDecideQuemPodeEOGerenteAutorizaNoLog()
        {
            // The trailing spaces on the description check that it comes back trimmed.
            Login.DefinirNivelAcesso(Codificar("CANCVENDA"), Codificar("Cancelação de venda") + "   ", Codificar("2"), Codificar("5"));
            Login.Nta nta;

            // Permite fills nta even when it refuses, and the next call shows that codes match
            // regardless of case.
            Assert.False(Login.Permite("CANCVENDA", 1, out nta));
            Assert.Equal("Cancelação de venda", nta.Descricao);
            Assert.True(Login.Permite("cancvenda", 5, out nta));
            // A code with no level defined needs power 9: power 8 is refused and 9 allowed.
            Assert.False(Login.Permite("SEMNIVEL", 8, out nta));
            Assert.True(Login.Permite("SEMNIVEL", 9, out nta));

            new Login().Logar("CAIXA", "1234");
            // With CAIXA logged in, the three-argument Permitir checks the given user. CAIXA with
            // power 1 is refused, while GERENTE with power 5 authorises and writes a log entry
            // that names both.
            Assert.False(Login.Permitir("CANCVENDA", "CAIXA", "1234"));
            Assert.True(Login.Permitir("CANCVENDA", "GERENTE", "9999"));

            var item = Login.ListaLog(Ambiente.ArquivoLog()).Last();
            Assert.Equal("CANCVENDA", item.Operacao);
            Assert.Equal("Gerente GERENTE autorizou CAIXA a Cancelação de venda", item.Descricao);
        }

        // O gerente responde ao frmGerenteAutoriza que Login.Permitir abre para o operador fraco
        static bool PermitirComGerente(string usuario, string senha)
        {
            // The timer starts before Permitir, so its Tick runs while the dialog that Permitir
            // opens is on screen. It fills user and password by control name and raises NtKeyDown
            // on the password field to close the dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Stopped first so that the Tick runs only once per call.
                timer.Stop();
                var frm = Application.OpenForms["frmGerenteAutoriza"];
                frm.Controls["txtUsuario"].Text = usuario;
                frm.Controls["txtSenha"].Text = senha;
                ((ntText)frm.Controls["txtSenha"]).RaiseNtKeyDownEvent(new KeyEventArgs(Keys.Return));
            };
            timer.Start();
            return Login.Permitir("CANCVENDA");
        }

        [Fact]
        public void PermitirPedeOGerenteQuandoOOperadorNaoPode()
        {
            Login.DefinirNivelAcesso(Codificar("CANCVENDA"), Codificar("Cancelação de venda"), Codificar("2"), Codificar("5"));
            new Login().Logar("CAIXA", "1234");

            // A wrong password and a user without enough power both leave the operation refused;
            // only the right manager password allows it.
            Assert.False(PermitirComGerente("GERENTE", "0000"));
            Assert.False(PermitirComGerente("CAIXA", "1234"));
            Assert.True(PermitirComGerente("GERENTE", "9999"));
            Assert.Equal("Gerente GERENTE autorizou CAIXA a Cancelação de venda", Login.ListaLog(Ambiente.ArquivoLog()).Last().Descricao);
        }

        [Fact]
        public void ListaLogLeCadaEntradaDoLog()
        {
            new Login().Logar("CAIXA", "1234");
            // Existing entries are counted first because the day's log is shared with the other
            // tests in this run.
            var antes = Login.ListaLog(Ambiente.ArquivoLog()).Count;

            Login.Log("Abriu a gaveta", "GAVETA");
            Login.Log("Primeira linha\r\nSegunda linha", "OBS");

            var itens = Login.ListaLog(Ambiente.ArquivoLog()).Skip(antes).ToList();
            Assert.Equal(2, itens.Count);
            Assert.Equal(DateTime.Today, itens[0].DataHora.Date);
            Assert.Equal("CAIXA", itens[0].User);
            Assert.Equal("GAVETA", itens[0].Operacao);
            Assert.Equal("Abriu a gaveta", itens[0].Descricao);
            // A CRLF in a description comes back as a single LF, and the two-line entry still
            // counts as one item.
            Assert.Equal("Primeira linha\nSegunda linha", itens[1].Descricao);
        }
    }
}
