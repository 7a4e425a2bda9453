/*
 * Tests of the activation and release windows, the counter-key and release-password checks, and
 * the web calls. Each test starts from a fixed serial, disk number, limit date and run count.
 * Wrong inputs must leave the limit date and run count unchanged.
 */
using System;
using System.Net;
using System.Windows.Forms;
using valvaLio.Code.ProtNT.Forms;
using Xunit;

namespace ValvaLio.Tests
{
    public class ProtecaoTests
    {
        public ProtecaoTests()
        {
            Ambiente.Preparar();
            // Replacing dadosProtecao gives every test the same known values.
            ProtNt.dadosProtecao = new ProtNt.DadosProtecao { NumeroSerie = 123456, NumeroHD = 987654321, DtLimite = new DateTime(2026, 3, 5), Execucoes = 4 };
        }

        [Fact]
        public void AtivarMostraChaveDataESerieEContraChaveErradaNaoAtiva()
        {
            using (var tela = new pntAtivar())
            {
                tela.Show();
                var chave = tela.Controls["txtChave"].Text;

                Assert.Matches(@"^\d{5}(-\d{5}){5}-\d{3}$", chave);
                Assert.Equal("05/03/2026", tela.Controls["lblDataLimite"].Text);
                Assert.Equal("Série:123456 HD:987654321", tela.Controls["lblSerieHD"].Text);
                Assert.Equal("", tela.Controls["txtContraChave"].Text.Replace("-", "").Trim());

                // An all-zero counter-key and a partly blank one are both refused.
                Assert.False(ProtNt.Reset(chave, "00000-00000-00000"));
                Assert.False(ProtNt.Reset(chave, "12345-     -     "));
                Assert.Equal(new DateTime(2026, 3, 5), ProtNt.dadosProtecao.DtLimite);
                Assert.Equal(4, ProtNt.dadosProtecao.Execucoes);
            }
        }

        /// <summary>
        /// Zero runs or a limit already past give the exhausted message, while three runs with the
        /// limit today give the nearly-exhausted one.
        /// </summary>
        [Theory]
        [InlineData(0, 10, "Crédito ESGOTADO !")]
        [InlineData(3, -1, "Crédito ESGOTADO !")]
        [InlineData(3, 0, "Crédito de uso quase esgotado")]
        public void LiberaMostraOCreditoRestante(int execucoes, int diasAteOLimite, string mensagem)
        {
            ProtNt.dadosProtecao.Execucoes = execucoes;
            ProtNt.dadosProtecao.DtLimite = DateTime.Today.AddDays(diasAteOLimite);

            using (var tela = new pntLibera())
            {
                tela.Show();
                Assert.Equal(mensagem, tela.Controls["lblMensagem"].Text);
                // With hyphens removed, the key is the serial, the last three digits of the disk
                // number, the day count as five digits, and the run count. For example, 123456,
                // 321, 9560 days and 3 runs give 123456321095603.
                Assert.Equal("123456" + "321" + ((int)(DateTime.Today - new DateTime(2000, 1, 1)).TotalDays).ToString("D5") + execucoes, tela.Controls["txtChave"].Text.Replace("-", ""));
                // This label breaks the line where the activation window uses a space.
                Assert.Equal("Série:123456\nHD:987654321", tela.Controls["lblSerieHD"].Text);
            }
        }

        [Fact]
        public void SenhaDeLiberacaoErradaERecusada()
        {
            // An all-zero password and an empty one are both refused, and the limit stays as the
            // constructor set it.
            Assert.False(ProtNt.LiberacaoMensal_LerContraChave("000000-000000"));
            Assert.False(ProtNt.LiberacaoMensal_LerContraChave(""));
            Assert.Equal(new DateTime(2026, 3, 5), ProtNt.dadosProtecao.DtLimite);
        }

        [Fact]
        public void AtivarViaInternetTrazARecusaDoServidor()
        {
            // The test expects the configured server to refuse, with an error message that carries
            // the serial number.
            Assert.False(ProtNt.WebAPI.AtivarEstacao());
            Assert.Contains("123456", ProtNt.WebAPI.MensagemErro);
        }

        [Fact]
        public void LiberarViaInternetSemServidorLancaWebException()
        {
            var endereco = ProtNt.WebAPI.Endereco;
            try
            {
                // The test expects nothing to answer at this address, so SenhaLiberacao throws
                // WebException. The address is static, so finally restores it for the other tests.
                ProtNt.WebAPI.Endereco = "http://localhost:9/";
                Assert.Throws<WebException>(() => ProtNt.WebAPI.SenhaLiberacao());
            }
            finally
            {
                ProtNt.WebAPI.Endereco = endereco;
            }
        }
    }
}
