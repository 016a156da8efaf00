/*
 * Keeps id/nome rows of tblControleHorasGrupoEconomico in the local SQLite database and exchanges
 * the same rows with the remote layer behind classComunicacao, and also looks up a
 * classControleHorasUsuario by login. The constructor takes the shared connection
 * classModulo.conexaoGeral, so every instance can run the local methods, including rows that
 * listarLocal materializes. Each remote call builds a new classComunicacao, hooks the private
 * completion handler and starts the request. The handler turns the reply into a nested EventArgs
 * and raises the class event. Callers subscribe to that event before calling any API method,
 * because the handler invokes it directly.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace classesAPP
{
    /// <summary>
    /// sqlite-net maps this class to tblControleHorasGrupoEconomico, and id and nome become
    /// columns. lstDados is excluded by [Ignore], and the connection is a private field rather than
    /// a property, so it is not mapped either.
    /// </summary>
    [TableAttribute("tblControleHorasGrupoEconomico")]
    public class classControleHorasGrupoEconomico
    {
        /// <summary>
        /// Every local method depends on this connection. If classModulo.conexaoGeral is null when
        /// the object is built, each of them fails with a null reference.
        /// </summary>
        SQLiteConnection _conexao;

        public int id { get; set; }
        public string nome { get; set; }
        /// <summary>
        /// Because of [Ignore], no column backs this list, so the local queries never fill it.
        /// </summary>
        [Ignore]
        public List<classGrupoEconomicoDados> lstDados { get; set; }

        /// <summary>
        /// Receives the exception message when CriarTabela fails.
        /// </summary>
        string str_erro = string.Empty;

        /// <summary>
        /// Raised once per completed API call with either the returned list or error text. The same
        /// event serves listarGruposAPI, inserirGruposAPI and deletarGruposAPI, so all three
        /// deliver the same argument shape.
        /// </summary>
        public event EventHandler<classControleHorasGrupoEconomicoEventArgs> onClassControleGorasGrupoEconomicoCompleted;

        public classControleHorasGrupoEconomico()
        {
            _conexao = classModulo.conexaoGeral;
        }

        #region Métodos

        #region Local

        /// <summary>
        /// Creates the table from the mapped properties. It returns false and records the exception
        /// message instead of throwing.
        /// </summary>
        public Boolean CriarTabela()
        {
            try
            {
                _conexao.CreateTable<classControleHorasGrupoEconomico>();
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public void inserirLocal()
        {
            // Values are bound through the ? placeholders in the order id, nome. There is no
            // exception handling here, so a failure propagates to the caller, unlike CriarTabela.
            _conexao.Query<classControleHorasGrupoEconomico>("INSERT INTO tblControleHorasGrupoEconomico(id, nome ) VALUES(?, ?) ", id, nome);
        }

        public void deletarLocal()
        {
            // Removes every row in the table, not just the one matching this object.
            _conexao.Query<classControleHorasGrupoEconomico>("DELETE FROM tblControleHorasGrupoEconomico");
        }

        public List<classControleHorasGrupoEconomico> listarLocal()
        {
            // Returns all rows as new instances, and an empty table yields an empty list.
            return _conexao.Query<classControleHorasGrupoEconomico>("SELECT * FROM tblControleHorasGrupoEconomico");
        }
        #endregion

        #region API

        public void listarGruposAPI(int buscarCNPJ)
        {
            // A new communication object is created per call, each subscribed to the same handler,
            // so replies from overlapping calls all arrive on the one class event.
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarGrupoControleHoras(buscarCNPJ);
        }

        public void inserirGruposAPI()
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // Sends this instance itself, so id and nome are set before the call.
            objComunicao.inserirGrupoControleHoras(this);
        }

        public void deletarGruposAPI(int id)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.deletarGruposEconomicos(id);
        }
        #endregion

        #endregion

        #region Eventos
        /// <summary>
        /// Manipula as respostas da camada de acesso 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            // There are three outcomes. Success carries the list. An error with a friendly message
            // carries only that message. Otherwise the raw messageError is passed and
            // mensagemErroAmigavel becomes null rather than empty, so consumers test it with
            // IsNullOrEmpty.
            if (!e.erro)
            {
                // On success the list comes from lstControlehorasGrupoEconomico of the reply, and
                // both message fields are empty strings.
                onClassControleGorasGrupoEconomicoCompleted(this, new classControleHorasGrupoEconomicoEventArgs(false, string.Empty, e.objclassRetorno.lstControlehorasGrupoEconomico, string.Empty));
            }
            else
            {
                //Caso se a mensagem estiver preenchida
                if (!String.IsNullOrEmpty(e.mensagemErroAmigavel))
                    onClassControleGorasGrupoEconomicoCompleted(this, new classControleHorasGrupoEconomicoEventArgs(true, string.Empty, null, e.mensagemErroAmigavel));
                else
                    //Usa a mensagem original
                    onClassControleGorasGrupoEconomicoCompleted(this, new classControleHorasGrupoEconomicoEventArgs(true, e.messageError, null, null));
            }
        }
        #endregion

        /// <summary>
        /// Payload of the class event. The list is null whenever erro is true.
        /// </summary>
        public class classControleHorasGrupoEconomicoEventArgs : EventArgs
        {
            #region Propriedades
            private Boolean _erro;
            public Boolean erro
            {
                get { return _erro; }
                set { _erro = value; }
            }

            private string _strErro = string.Empty;
            public string messageError
            {
                get { return _strErro; }
                set { _strErro = value; }
            }

            private List<classControleHorasGrupoEconomico> _lstclassControleHorasGrupoEconomico;
            public List<classControleHorasGrupoEconomico> lstclassControleHorasGrupoEconomico
            {
                get { return _lstclassControleHorasGrupoEconomico; }
                set { _lstclassControleHorasGrupoEconomico = value; }
            }

            private string _strErroAmigavel = string.Empty;
            public string mensagemErroAmigavel
            {
                get { return _strErroAmigavel; }
                set { _strErroAmigavel = value; }
            }
            #endregion

            /// <summary>
            /// The arguments overwrite the string.Empty field defaults, so a null passed here
            /// leaves that message null.
            /// </summary>
            public classControleHorasGrupoEconomicoEventArgs(Boolean erro_, string strErro_, List<classControleHorasGrupoEconomico> _lstclassControleHorasGrupoEconomico_, string _strErroAmigavel_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstclassControleHorasGrupoEconomico = _lstclassControleHorasGrupoEconomico_;
                _strErroAmigavel = _strErroAmigavel_;
            }
        }
    }

    /// <summary>
    /// Not mapped to a table. It holds login data and fetches one user through classComunicacao.
    /// </summary>
    public class classControleHorasUsuario
    {
        #region Eventos
        public event EventHandler<classControleHorasUsuarioEventArgs> onControleHorasUsuarioCompleted;
        #endregion

        #region Propriedades
        public int id { get; set; }
        public string nome { get; set; }
        public string senha { get; set; }
        public string loginUsuario { get; set; }

        string str_erro = string.Empty;
        public string erro
        {
            get { return str_erro; }
        }

        string strErroAmigavel = string.Empty; // mensagem de retorno só para exibir ao usuario
        #endregion

        public classControleHorasUsuario()
        {
        }

        #region Métodos

        #region API
        /// <summary>
        /// Starts the lookup by login. The result arrives later on onControleHorasUsuarioCompleted,
        /// not as a return value, so a handler must already be attached.
        /// </summary>
        public void obterUsuario(string loginUsuario)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.obterUsuarioLogin(loginUsuario);
        }
        #endregion
        #endregion

        #region Eventos
        /// <summary>
        /// Manipula as respostas da camada de acesso 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            // Uses the same three-way split as the group handler. On success the user object comes
            // from objControleHorasUsuario of the reply, and on error it is null.
            if (!e.erro)
            {
                onControleHorasUsuarioCompleted(this, new classControleHorasUsuarioEventArgs(false, string.Empty, e.objclassRetorno.objControleHorasUsuario, string.Empty));
            }
            else
            {
                //Caso se a mensagem estiver preenchida
                if (!String.IsNullOrEmpty(e.mensagemErroAmigavel))
                    onControleHorasUsuarioCompleted(this, new classControleHorasUsuarioEventArgs(true, string.Empty, null, e.mensagemErroAmigavel));
                else
                    //Usa a mensagem original
                    onControleHorasUsuarioCompleted(this, new classControleHorasUsuarioEventArgs(true, e.messageError, null, null));
            }

        }

        #endregion

        #region Classe de Envio de Evento
        /// <summary>
        ///  Classe de envio de eventos da camada de acesso a dados para outra camada
        /// </summary>
        public class classControleHorasUsuarioEventArgs : EventArgs
        {
            private Boolean _erro;
            public Boolean erro
            {
                get { return _erro; }
                set { _erro = value; }
            }

            private string _strErro = string.Empty;
            public string messageError
            {
                get { return _strErro; }
                set { _strErro = value; }
            }

            private classControleHorasUsuario _objclassControleHoraUsuarios;
            public classControleHorasUsuario objclassControleHoraUsuarios
            {
                get { return _objclassControleHoraUsuarios; }
                set { _objclassControleHoraUsuarios = value; }
            }

            private string _strErroAmigavel = string.Empty;
            public string mensagemErroAmigavel
            {
                get { return _strErroAmigavel; }
                set { _strErroAmigavel = value; }
            }

            public classControleHorasUsuarioEventArgs(Boolean erro_, string strErro_, classControleHorasUsuario _objclassControleHoraUsuarios_, string _strErroAmigavel_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _objclassControleHoraUsuarios = _objclassControleHoraUsuarios_;
                _strErroAmigavel = _strErroAmigavel_;
            }
        }
        #endregion
    }
}
