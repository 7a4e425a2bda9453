/*
 * Keeps the logged-in operator and their power level in static state, and checks user names and
 * passwords against the user list loaded from the data directory, plus a configurable technician
 * account. Permission checks compare a power level with each operation's required level from
 * NiveisAcesso, which DefinirNivelAcesso fills. When the current operator lacks the level,
 * Permitir shows a manager authorization dialog. Allowed actions go to daily log files as tagged
 * lines, and ItemLog and ListaLog read them back.
 */
using static ValvaLio.ProtNt;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace ValvaLio
{
    public class Login
    {
        /// <summary>
        /// Set once, when the Login type is first initialized.
        /// </summary>
        public static System.DateTime IniciouSistema { get; } = DateTime.Now;

        public class Nta
        {
            public String Codigo;
            public String Descricao;
            public String Nivel;
            public Int32 Poder;
        }

        /// <summary>
        /// Stays null until DefinirNivelAcesso adds the first entry; while it is null, every
        /// operation needs power 9.
        /// </summary>
        static List<Nta> NiveisAcesso { get; set; } = null;

        /// <summary>
        /// Together these track the last log file and the time of the last write, so Log can tell
        /// normal clock progress from a manual date change.
        /// </summary>
        private static string logFileName = "";
        private static DateTime horaUltimoLog;
        private static readonly Stopwatch tempoDesdeUltimoLog = new Stopwatch();

        // A conta do técnico (senha do mês ou do dia) só existe com o appSettings "Login.Tecnico"
        private static readonly String tecnico = ConfigurationManager.AppSettings["Login.Tecnico"];

        private static String operador;
        public static String Operador
        {
            get { return operador; }
            // Trimmed on assignment, so comparisons elsewhere use the name without padding.
            set { operador = value.Trim(); }
        }

        private static Int32 poder;
        public static Int32 Poder
        {
            get { return poder; }
            set { poder = value; }
        }

        private static List<ntUsers> usuarios;
        public static List<ntUsers> Usuarios
        {
            get 
            {
                // The list is loaded from disk on first access and reused afterwards, until it is
                // replaced through the setter.
                if (usuarios == null)
                    usuarios = ProtNt.CarregarNTU(ProtNt.diretorioDats);
                return usuarios;
            }
            set { usuarios = value; }
        }

        private String senha;
        public String Senha
        {
            get { return senha; }
            set { senha = value; }
        }

        /// <summary>
        /// Pre-fills Senha with the current operator's password, or with the technician's monthly
        /// password, when an operator is already set.
        /// </summary>
        public Login()
        {
            if (!String.IsNullOrEmpty(Login.Operador))
            {                
                if (Login.Operador == tecnico)
                {
                    Senha = ProtNt.ntUsers.senhaMes();
                }
                else
                {
                    var U = Usuarios.Where(u => u.Usuario.Trim() == Login.Operador).FirstOrDefault();

                    if (U != null)
                        Senha = U.Senha;
                }
            }
        }

        public bool Logar(String User, String Pass)
        {
            var U = BuscarUser(User, Pass);
                        
            // A failed login clears the static operator and power, so an earlier session does not
            // stay active.
            if (U == null)
            {
                Operador = "";
                Senha = "";
                Poder = 0;
                return false;
            }

            Operador = U.Usuario;
            Poder = U.Poder;
            return true;
        }

        internal static ntUsers BuscarUser(string User, string Pass)
        {
            // Returning early on an empty name also means a null technician setting can never
            // match.
            if (String.IsNullOrEmpty(User)) 
                return null;

            if (User == tecnico)
            {
                // For the technician, either password gives a user with power 9 that is not in the
                // list; a wrong password falls through to the normal lookup.
                if (Pass == ntUsers.senhaMes() || Pass == ntUsers.senhaDia())
                    return new ProtNt.ntUsers() { Usuario = User, Poder = 9, Senha = Pass };
            }
            // Stored names are trimmed before comparison, and the password is compared
            // case-sensitively after trimming only the stored value.
            var U = Usuarios.Where(u => u.Usuario.Trim() == User).FirstOrDefault();

            if (U == null)
                return null;

            if (!U.Senha.Trim().Equals(Pass))
                return null;

            return U;
        }

        public static void DefinirNivelAcesso(String C, String D, String N, String P)
        {
            var Nta = new Nta();
            // Each field is trimmed at the end, decoded with CodeDecript, then trimmed again.
            Nta.Codigo = CodeDecript(Encoding.Default.GetBytes(C.TrimEnd())).Trim();
            Nta.Descricao = CodeDecript(Encoding.Default.GetBytes(D.TrimEnd())).Trim();
            Nta.Nivel = CodeDecript(Encoding.Default.GetBytes(N.TrimEnd())).Trim();

            // If the decoded power is not a number, it falls back to 9, the highest level used
            // here.
            if (!Int32.TryParse(CodeDecript(Encoding.Default.GetBytes(P.TrimEnd())).Trim(), out Nta.Poder))
                Nta.Poder = 9;

            if (Login.NiveisAcesso == null)
                Login.NiveisAcesso = new List<Nta>();

            Login.NiveisAcesso.Add(Nta);
        }

        public static bool Permite(String codigoOperacao)
        {
            Nta nta;
            return Permite(codigoOperacao, poder, out nta);
        }

        /// <summary>
        /// The requested code is upper-cased before lookup, but stored codes are not, so only
        /// entries with upper-case codes can ever match.
        /// </summary>
        public static bool Permite(String codigoOperacao, int poder, out Nta nta)
        {
            if (Login.NiveisAcesso == null)
                nta = null;
            else
                nta = Login.NiveisAcesso.Where(n => n.Codigo == codigoOperacao.ToUpper()).FirstOrDefault();

            if (nta == null)
            {
                // Operations without a configured level get a synthetic entry requiring power 9.
                nta = new Nta()
                {
                    Codigo = codigoOperacao,
                    Descricao = codigoOperacao,
                    Nivel = "0",
                    Poder = 9
                };                
            }

            // Passes when the required power is at most the given power; for example, an entry of
            // 5 allows users of 5 to 9.
            if (nta.Poder <= poder)
                return true;

            return false;
        }

        public static bool Permitir(String codigoOperacao)
        {
            Nta nta;

            if (Permite(codigoOperacao, Poder, out nta))
            {
                Log(nta.Descricao, codigoOperacao);
                return true;
            }

            // When the operator lacks the level, a manager can authorize through the dialog;
            // success needs both a chosen user and permitiu set.
            var frm = new valvaLio.frmGerenteAutoriza(nta);
            frm.ShowDialog();

            if (frm.Usuario == null || !frm.permitiu)
                return false;

            Log("Gerente " + frm.Usuario.Usuario.Trim() + " autorizou "  + Operador + " a " + nta.Descricao, codigoOperacao);
            return true;
        }

        /// <summary>
        /// Checks the given credentials directly, without a dialog; a denial is not logged.
        /// </summary>
        public static bool Permitir(String codigoOperacao, String User, String Pass)
        {
            var U = BuscarUser(User, Pass);

            if (U == null)
                return false;
            
            Nta nta;
            if (Permite(codigoOperacao, U.Poder, out nta))
            {
                Log("Gerente " + U.Usuario.Trim() + " autorizou " + Operador + " a " + nta.Descricao, codigoOperacao);
                return true;
            }

            return false;
        }

        public static void Log(String Texto, String codigoOperacao)
        {
            try
            {
                // Writes to a monthly folder holding one file per day, named after the system.
                var fileName = ProtNt.DiretorioLogs + DateTime.Now.ToString("yyyyMM") + "\\" + DateTime.Now.ToString("dd-MM-yy") + "-" + ProtNt.dadosSistema.NomeSistema + ".log";                
                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }
                // Line breaks are encoded so each entry stays on a single line; ItemLog turns the
                // marker back into a newline.
                var ACTION = Texto.Replace("\r\n", "<\\CHR(13)>").Replace("\n", "<\\CHR(13)>").Replace("\r", "");
                var linha = "<DH>" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "<\\DH>" +
                            "<CPU>" + Environment.MachineName + "<\\CPU>" +
                            "<HD>" + ProtNt.dadosProtecao.NumeroHD + "<\\HD>" +
                            "<USER>" + Operador + "<\\USER>" +
                            "<FUNC>" + codigoOperacao + "<\\FUNC>" +
                            "<ACT>" + ACTION + "<\\ACT>";

                // The file is opened for exclusive writing and positioned at its end, which
                // appends the line.
                using (FileStream file = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                {
                    using (StreamWriter writer = new StreamWriter(file))
                    {
                        // Posiciona o cursor no fim do ficheiro
                        file.Position = file.Length;
                        writer.WriteLine(linha);
                    }
                }

                // Passar a meia-noite ou o mês com o sistema aberto não é mudar a data
                if (String.IsNullOrWhiteSpace(logFileName) || DateTime.Now.Date == (horaUltimoLog + tempoDesdeUltimoLog.Elapsed).Date)
                    logFileName = fileName;
                else if (logFileName != fileName)
                {
                    // Gravar mensagem que houve alteração no processo
                    linha = "<DH>" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "<\\DH>" +
                            "<CPU>" + Environment.MachineName + "<\\CPU>" +
                            "<HD>" + ProtNt.dadosProtecao.NumeroHD + "<\\HD>" +
                            "<USER>" + Operador + "<\\USER>" +
                            "<FUNC>" + codigoOperacao + "<\\FUNC>" +
                            "<ACT>Mudou a data do computador com o sistema aberto<\\ACT>";

                    // Runs only when the clock moved to a different date than the stopwatch
                    // predicts and the file name changed; the note goes into the previous file.
                    using (FileStream file = new FileStream(logFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                    {
                        using (StreamWriter writer = new StreamWriter(file))
                        {
                            // Posiciona o cursor no fim do ficheiro
                            file.Position = file.Length;
                            writer.WriteLine(linha);
                        }
                    }

                    logFileName = fileName;
                }
                // The expected date is this time plus the stopwatch's elapsed time, so a real
                // midnight rollover matches and only a changed clock does not. For example, 20
                // seconds after a write at 23:59:50, both dates fall on the next day.
                horaUltimoLog = DateTime.Now;
                tempoDesdeUltimoLog.Restart();
            }
            catch(Exception)
            {
                // Any failure is rethrown as a new exception carrying only the operation code and
                // text, without the original error.
                throw new Exception(codigoOperacao + " => " + Texto);
            }
        }

        public class ItemLog
        {
            private DateTime dataHora;
            private string cpu;
            private string hd;
            private string user;
            private string operacao;
            private string descricao;
            public DateTime DataHora
            {
                get { return dataHora; }
                set { dataHora = value; }
            }
            public string Cpu
            {
                get { return cpu; }
                set { cpu = value; }
            }
            public string Hd
            {
                get { return hd; }
                set { hd = value; }
            }
            public string User
            {
                get { return user; }
                set { user = value; }
            }
            public string Operacao
            {
                get { return operacao; }
                set { operacao = value; }
            }
            public string Descricao
            {
                get { return descricao; }
                set { descricao = value; }
            }

            public ItemLog()
            {

            }

            /// <summary>
            /// Each field is found by regex and split on angle brackets; the parts are empty, tag,
            /// value, closing tag and empty, so index 2 is the value.
            /// </summary>
            public ItemLog(string linhaLog)
            {
                char[] delimiters = new char[] { '<', '>' };
                try
                {
                    var dtStr = System.Text.RegularExpressions.Regex.Match(linhaLog, "<DH>[\\s\\S]*?<\\\\DH>").Value.Split(delimiters)[2];
                    // If the date does not parse, DataHora is left at DateTime.MinValue.
                    DateTime.TryParseExact(dtStr, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dataHora);
                    // A missing tag gives an empty match with only one part, so index 2 throws;
                    // the catch then leaves this field and those after it null.
                    Cpu = System.Text.RegularExpressions.Regex.Match(linhaLog, "<CPU>[\\s\\S]*?<\\\\CPU>").Value.Split(delimiters)[2];
                    Hd = System.Text.RegularExpressions.Regex.Match(linhaLog, "<HD>[\\s\\S]*?<\\\\HD>").Value.Split(delimiters)[2];
                    User = System.Text.RegularExpressions.Regex.Match(linhaLog, "<USER>[\\s\\S]*?<\\\\USER>").Value.Split(delimiters)[2];
                    Operacao = System.Text.RegularExpressions.Regex.Match(linhaLog, "<FUNC>[\\s\\S]*?<\\\\FUNC>").Value.Split(delimiters)[2];
                    // Descricao removes the tags instead of splitting, so values that contain
                    // angle brackets survive.
                    Descricao = System.Text.RegularExpressions.Regex.Match(linhaLog, "<ACT>[\\s\\S]*?<\\\\ACT>").Value.Replace("<ACT>", "").Replace("<\\ACT>","").Replace("<\\CHR(13)>", "\n");
                }
                catch
                {
                    // Alguma das linhas tem caracter indevido que impede a conversão
                }
            }
        }

        public static List<ItemLog> ListaLog(string fileNameLog)
        {
            var listaLog = new List<ItemLog>();

            if (File.Exists(fileNameLog))
            {
                // Lines are split on newlines, empty lines are dropped and carriage returns are
                // stripped, so both line-ending styles parse; a missing file gives an empty list.
                var linhas = File.ReadAllText(fileNameLog).Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var linha in linhas)
                {
                    listaLog.Add(new ItemLog(linha.Replace("\r", "")));
                }
            }

            return listaLog;
        }
    }
}
