/*
 * Stores device data, a CNPJ and a serial number, in tblConfiguracaoDispositivo, and passes an
 * authentication request on to the API. Inserir swaps whatever rows exist for one given object,
 * and the read methods query rows through sqlite-net's table queries. ObterAutenticacaoAPI hands
 * the request to a new classComunicacao. When that object signals completion, this class raises
 * onclassConfiguracaoDispositivoCompleted with an error flag and message.
 */
using System;
using SQLite;
using System.Linq;
using System.Collections.Generic;

namespace classesAPP
{
    [Table("tblConfiguracaoDispositivo")]
    public class classConfiguracaoDispositivo
    {
        private SQLiteConnection _conexao;

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Cnpj { get; set; }
        public string NumeroSerieDispositivo { get; set; }

        public string erro { get { return str_erro; } }
        private string str_erro = string.Empty;

        /// <summary>
        /// Needs a subscriber before ObterAutenticacaoAPI is called, because the completion handler
        /// raises it without a null check.
        /// </summary>
        public event EventHandler<classConfiguracaoDispositivoEventArgs> onclassConfiguracaoDispositivoCompleted;
        /// <summary>
        /// Carries only the success or failure flag and the error text, with no data from the API.
        /// </summary>
        public class classConfiguracaoDispositivoEventArgs : EventArgs
        {
            private bool _erro;
            public bool erro { get { return _erro; } set { _erro = value; } }
            public string messageError { get { return _strErro; } set { _strErro = value; } }
            private string _strErro = string.Empty;
            public classConfiguracaoDispositivoEventArgs(bool erro_, string strErro_)
            {
                _erro = erro_;
                _strErro = strErro_;
            }
        }

        public classConfiguracaoDispositivo()
        {
            _conexao = classModulo.conexaoGeral;
        }

        public bool CriarTabela()
        {
            try
            {
                _conexao.CreateTable<classConfiguracaoDispositivo>(CreateFlags.None);
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool Inserir(classConfiguracaoDispositivo obj)
        {
            try
            {
                // Clearing first leaves obj as the only row. Insert then fills obj.ID from the
                // autoincrement key.
                _conexao.DeleteAll<classConfiguracaoDispositivo>();
                _conexao.Insert(obj);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool Deletar()
        {
            try
            {
                _conexao.DeleteAll<classConfiguracaoDispositivo>();

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public classConfiguracaoDispositivo ObterPorCNPJ(string cnpj)
        {
            // Exact string comparison on Cnpj; returns null when no row matches.
            return _conexao.Table<classConfiguracaoDispositivo>().Where(x => x.Cnpj == cnpj).FirstOrDefault();
        }

        public classConfiguracaoDispositivo Obter()
        {
            // Returns the first row, or null on an empty table.
            return _conexao.Table<classConfiguracaoDispositivo>().FirstOrDefault();
        }

        public List<classConfiguracaoDispositivo> Listar()
        {
            return _conexao.Table<classConfiguracaoDispositivo>().ToList();
        }

        public void Dispose()
        {
            _conexao.Dispose();
            _conexao.Close();
        }

        public void ObterAutenticacaoAPI(string cnpj, string numeroSerieDispositivo, int sistema, int modoConsulta)
        {
            // A fresh classComunicacao is created for each call, so each request has its own
            // subscription.
            classComunicacao objComunicacao = new classComunicacao();        // Classe de comunicação com a API
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            objComunicacao.ObterAutenticacaoAPI(cnpj, numeroSerieDispositivo, sistema, modoConsulta);
        }

        private void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            // The API's error text is passed on only on failure; on success the message is empty.
            if (!e.erro)
                onclassConfiguracaoDispositivoCompleted(this, new classConfiguracaoDispositivoEventArgs(false, string.Empty));
            else
                onclassConfiguracaoDispositivoCompleted(this, new classConfiguracaoDispositivoEventArgs(true, e.messageError));
        }
    }
}
