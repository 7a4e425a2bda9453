/*
 * Starts the example program by pointing the protection and log folders at subfolders of the
 * executable's folder and filling in the system name and protection data. It then opens the
 * activation window, the release window, or the main window after logging in from the two
 * arguments. The protection fields are set first, so every path sees them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using valvaLio.Code.ProtNT.Forms;
using ValvaLio;

namespace Exemplo
{
    // Uso: Exemplo.exe ativar | Exemplo.exe liberar | Exemplo.exe USUARIO SENHA
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var pasta = AppDomain.CurrentDomain.BaseDirectory;
            ProtNt.diretorioDats = Path.Combine(pasta, "Dats");
            ProtNt.DiretorioLogs = Path.Combine(pasta, "Logs");
            ProtNt.dadosSistema.NomeSistema = "Exemplo";
            ProtNt.dadosProtecao.NumeroSerie = 123456;
            ProtNt.dadosProtecao.NumeroHD = 1234567890;
            // The limit is computed from today on every run, so it always falls three days after
            // the program starts.
            ProtNt.dadosProtecao.DtLimite = DateTime.Today.AddDays(3);
            ProtNt.dadosProtecao.Execucoes = 2;

            if (args.Length == 1 && args[0] == "ativar")
            {
                Application.Run(new pntAtivar());
                return;
            }

            if (args.Length == 1 && args[0] == "liberar")
            {
                Application.Run(new pntLibera());
                return;
            }

            // Any argument count other than two ends the program after the message, and the
            // short-circuit means Logar is never called with a missing argument.
            if (args.Length != 2 || !new Login().Logar(args[0], args[1]))
            {
                MessageBox.Show("Usuário ou senha inválidos", "Exemplo");
                return;
            }

            // O nível de acesso vem codificado, como o programa o guarda: DESCONTO, "Dar desconto", nível 1, poder 5
            Login.DefinirNivelAcesso("GOd[nt#%", "Gk% %-B9LR_a", "4", "8");
            // A refusal is only written to the log; the main window opens either way.
            if (!Login.Permitir("DESCONTO"))
                Login.Log("Desconto recusado", "DESCONTO");

            Application.Run(new TelaPrincipal());
        }
    }
}
