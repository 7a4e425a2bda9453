using System.Windows.Forms;

namespace valvaLio.Forms
{
    public static class Message_Box
    {
        // Todos os avisos são uma caixa simples de informação
        public static void Aviso(string texto, string titulo, int tipo)
        {
            MessageBox.Show(texto, titulo, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // Com gravarLog, o texto vai também para o log de operações
        public static void Error(string texto, string titulo, bool gravarLog)
        {
            if (gravarLog)
                ValvaLio.Login.Log(texto, titulo);

            MessageBox.Show(texto, titulo, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
