/*
 * Shared test setup: a new temporary folder for each test run, and a Preparar method that points
 * the protection library at it and rewrites a users file.
 */
using System;
using System.IO;
using ValvaLio;

namespace ValvaLio.Tests
{
    // Uma pasta nova por execução dos testes, com o NTU.dat e os logs deles
    static class Ambiente
    {
        public static readonly string Pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ValvaLio.Tests." + Guid.NewGuid().ToString("N"))).FullName;

        public static void Preparar()
        {
            ProtNt.diretorioDats = Pasta;
            ProtNt.DiretorioLogs = Path.Combine(Pasta, "Logs");
            ProtNt.dadosSistema.NomeSistema = "Testes";
            // Lines are name;password;power, giving CAIXA power 1 and GERENTE power 5.
            File.WriteAllText(Path.Combine(Pasta, "NTU.dat"), "CAIXA;1234;1\nGERENTE;9999;5\n");
            // Cleared so that users held from an earlier test are not reused.
            Login.Usuarios = null;
        }

        public static string ArquivoLog()
        {
            // DiretorioLogs is concatenated without a separator before a yyyyMM suffix, followed
            // by a dd-MM-yy file name; this must match the path the library writes to.
            return ProtNt.DiretorioLogs + DateTime.Now.ToString("yyyyMM") + "\\" + DateTime.Now.ToString("dd-MM-yy") + "-Testes.log";
        }
    }
}
