using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;

namespace ValvaLio
{
    /// <summary>
    /// Pastas, utilizadores e proteção do sistema: a chave de ativação e a de liberação mensal, a
    /// leitura das contra-chaves e a ativação e liberação via internet.
    /// </summary>
    public static class ProtNt
    {
        // Pastas definidas pelo programa ao iniciar
        public static string diretorioDats = "";

        private static string diretorioLogs = "";
        public static string DiretorioLogs
        {
            get { return diretorioLogs; }
            set
            {
                // Login.Log acrescenta o nome do ficheiro: a pasta termina sempre com um separador
                diretorioLogs = value;
                if (!diretorioLogs.EndsWith("\\") && !diretorioLogs.EndsWith("/"))
                    diretorioLogs += Path.DirectorySeparatorChar;
            }
        }

        public class DadosSistema
        {
            public String NomeSistema = "";
        }

        public static DadosSistema dadosSistema = new DadosSistema();

        // Definidos pelo programa ao iniciar; renovados pelas contra-chaves aceites
        public class DadosProtecao
        {
            public Int32 NumeroSerie;
            public Int64 NumeroHD;
            public DateTime DtLimite;
            public Int32 Execucoes;
        }

        public static DadosProtecao dadosProtecao = new DadosProtecao();

        public class ntUsers
        {
            public String Usuario = "";
            public String Senha = "";
            public Int32 Poder;

            // Senhas do técnico (a conta do appSettings Login.Tecnico): a do mês e a do dia
            public static String senhaMes()
            {
                return SenhaData(DateTime.Today.Year * 100 + DateTime.Today.Month);
            }

            public static String senhaDia()
            {
                return SenhaData(DateTime.Today.Year * 10000 + DateTime.Today.Month * 100 + DateTime.Today.Day);
            }

            private static String SenhaData(Int32 data)
            {
                return ((data * 7919L + 104729L) % 1000000L).ToString("D6");
            }
        }

        // Utilizadores do ficheiro NTU.dat da pasta, um por linha: USUARIO;SENHA;PODER
        public static List<ntUsers> CarregarNTU(String diretorio)
        {
            var usuarios = new List<ntUsers>();
            var arquivo = Path.Combine(diretorio, "NTU.dat");

            if (!File.Exists(arquivo))
                return usuarios;

            foreach (var linha in File.ReadAllLines(arquivo))
            {
                var campos = linha.Split(';');
                Int32 poder;
                if (campos.Length == 3 && Int32.TryParse(campos[2], out poder))
                    usuarios.Add(new ntUsers() { Usuario = campos[0], Senha = campos[1], Poder = poder });
            }

            return usuarios;
        }

        // Inverso da codificação dos campos de nível de acesso: cada byte de '!' a '~' foi deslocado
        // dentro dessa faixa conforme a sua posição; os espaços e os demais bytes ficam como estão.
        public static String CodeDecript(byte[] dados)
        {
            var bytes = new byte[dados.Length];

            for (int i = 0; i < dados.Length; i++)
            {
                bytes[i] = dados[i];
                if (dados[i] >= 33 && dados[i] <= 126)
                    bytes[i] = (byte)(33 + (dados[i] - 33 + 94 - (i * 7 + 3) % 94) % 94);
            }

            return Encoding.Default.GetString(bytes);
        }

        private static readonly DateTime DataBase = new DateTime(2000, 1, 1);

        private static readonly byte[] Segredo = { 0x52, 0x00, 0x21, 0x84, 0xF5, 0x27, 0x1C, 0x3C, 0x5C, 0x57, 0x34, 0x85, 0xBF, 0xA0, 0xA0, 0x91, 0x07, 0x43, 0x97, 0xA4, 0x0A, 0x05, 0x96, 0x73 };

        // Série (6 dígitos) e HD (10): que cópia, em que computador
        private static String Copia()
        {
            return (dadosProtecao.NumeroSerie % 1000000).ToString("D6") + (dadosProtecao.NumeroHD % 10000000000L).ToString("D10");
        }

        private static String Digitos(String texto)
        {
            return new String((texto ?? "").Where(c => c >= '0' && c <= '9').ToArray());
        }

        // Dígitos do resumo (HMAC-SHA256 com o segredo) da chave e dos dados que a contra-chave leva
        private static String Resumo(String digitos, Int32 quantos)
        {
            using (var hmac = new HMACSHA256(Segredo))
            {
                var hash = hmac.ComputeHash(Encoding.ASCII.GetBytes(digitos));
                return (BitConverter.ToUInt64(hash, 0) % (UInt64)Math.Pow(10, quantos)).ToString("D" + quantos);
            }
        }

        // A contra-chave leva a nova data limite (dias desde 01/01/2000), as execuções e o resumo;
        // só quando o resumo confere com a chave renova dadosProtecao
        private static bool Renovar(String digitosChave, String contraChave, Int32 tamanho, Int32 digitosExecucoes)
        {
            var digitos = Digitos(contraChave);
            var dados = 5 + digitosExecucoes;

            if (digitos.Length != tamanho || Resumo(digitosChave + digitos.Substring(0, dados), tamanho - dados) != digitos.Substring(dados))
                return false;

            dadosProtecao.DtLimite = DataBase.AddDays(Int32.Parse(digitos.Substring(0, 5)));
            dadosProtecao.Execucoes = Int32.Parse(digitos.Substring(5, digitosExecucoes));
            return true;
        }

        // 33 dígitos: série, HD, data de hoje, data limite e um dígito verificador, em grupos de 5
        public static String Ativacao_GerarChave()
        {
            var digitos = Copia() + DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + dadosProtecao.DtLimite.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            digitos += (digitos.Sum(c => c - '0') % 10).ToString();

            var grupos = new List<String>();
            for (int i = 0; i < digitos.Length; i += 5)
                grupos.Add(digitos.Substring(i, Math.Min(5, digitos.Length - i)));

            return String.Join("-", grupos);
        }

        // Contra-chave de 15 dígitos: data limite (5), execuções (3) e resumo (7)
        public static bool Reset(String chave, String contraChave)
        {
            var digitosChave = Digitos(chave);
            return digitosChave.StartsWith(Copia()) && Renovar(digitosChave, contraChave, 15, 3);
        }

        // 15 dígitos: série, fim do HD (3), dias desde 01/01/2000 e execuções restantes (até 9)
        public static String LiberacaoMensal_GerarChave()
        {
            return (dadosProtecao.NumeroSerie % 1000000).ToString("D6") + (dadosProtecao.NumeroHD % 1000).ToString("D3") + ((Int32)(DateTime.Today - DataBase).TotalDays).ToString("D5") + Math.Max(0, Math.Min(9, dadosProtecao.Execucoes)).ToString();
        }

        // Senha de 12 dígitos: data limite (5), execuções (2) e resumo (5)
        public static bool LiberacaoMensal_LerContraChave(String senha)
        {
            return Renovar(LiberacaoMensal_GerarChave(), senha, 12, 2);
        }

        /// <summary>
        /// Ativação e liberação pelo servidor de licenças, cujo endereço vem do appSettings
        /// "ProtNt.WebAPI" do .config do programa.
        /// </summary>
        public static class WebAPI
        {
            public static String MensagemCliente = "";
            public static String MensagemErro = "";
            public static String Endereco = ConfigurationManager.AppSettings["ProtNt.WebAPI"];

            // Uma falha de rede fica em MensagemErro
            public static bool AtivarEstacao()
            {
                var chave = Ativacao_GerarChave();
                String contraChave;

                try
                {
                    contraChave = Enviar("ativar", chave);
                }
                catch (WebException ex)
                {
                    MensagemErro = ex.Message;
                    return false;
                }

                return contraChave != "" && Reset(chave, contraChave);
            }

            // Uma falha de rede sai como WebException
            public static bool SenhaLiberacao()
            {
                var senha = Enviar("liberar", LiberacaoMensal_GerarChave());
                return senha != "" && LiberacaoMensal_LerContraChave(senha);
            }

            // Envia série, HD e chave; guarda as mensagens da resposta e devolve a contra-chave dela
            private static String Enviar(String acao, String chave)
            {
                MensagemCliente = "";
                MensagemErro = "";

                using (var cliente = new WebClient())
                {
                    var dados = new NameValueCollection();
                    dados.Add("Serie", dadosProtecao.NumeroSerie.ToString());
                    dados.Add("HD", dadosProtecao.NumeroHD.ToString());
                    dados.Add("Chave", chave);

                    var resposta = new JavaScriptSerializer().Deserialize<Dictionary<String, String>>(Encoding.UTF8.GetString(cliente.UploadValues(Endereco + acao, dados)));
                    String contraChave;
                    resposta.TryGetValue("MensagemCliente", out MensagemCliente);
                    resposta.TryGetValue("MensagemErro", out MensagemErro);
                    resposta.TryGetValue("ContraChave", out contraChave);
                    return contraChave ?? "";
                }
            }
        }
    }
}
