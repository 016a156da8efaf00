/*
 * Holds one user record and runs an asynchronous credential check. verificar forwards the name,
 * password, branch and rule to a fresh classComunicacao. When that completes, the private handler
 * raises onClassUsuariosCompleted with the returned user object and its list of
 * classFilialPorUsuario. On failure it raises the event with the error text instead, plus a
 * friendly message when the reply carried one. Subscribe to the event before calling verificar,
 * because the handler invokes it directly.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    public class classUsuarios
    {

        private string str_erro = "";
        private string strErroAmigavel = "";

        #region Propriedades <<<

        public int RECNUM { get; set; }

        public int CODIGO { get; set; }

        public int NUMERO { get; set; }

        public string NOME { get; set; }

        public string senha { get; set; }

        public int vendedor { get; set; }

        public string vendedorFantasia { get; set; }

        public int cd_deposito { get; set; }

        public string descricaoDeposito { get; set; }

        public int cd_operador { get; set; }

        public bool temRotaVendedor { get; set; }

        public string erro
        {
            get { return str_erro; }
        }
        #endregion

        #region Events Async

        #region PUBLIC

        /// <summary>
        /// The arguments reach verificarUsuario unchanged. A new classComunicacao per call means
        /// each check has its own subscription and handlers do not accumulate.
        /// </summary>
        public void verificar(string numeUsuario, string senhaUsuario, int filial, int cd_regra)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicacao.verificarUsuario(numeUsuario, senhaUsuario, filial, cd_regra);
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// On success the friendly message is passed as null. On failure the user and the branch
        /// list are both null.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onClassUsuariosCompleted(this, new classUsuariosEventArgs(
                    false
                    , string.Empty
                    , e.objclassRetorno.objUsuario ?? null
                    , e.objclassRetorno.lstFilialPorUsuarios ?? null
                    , null
                ));
            else
            {
                // The friendly message is forwarded only when it is non-empty; otherwise the args
                // receive null. For example, an empty mensagemErroAmigavel from the reply reaches
                // listeners as null, so test it with string.IsNullOrEmpty rather than comparing it
                // to an empty string.
                if (!string.IsNullOrEmpty(e.mensagemErroAmigavel))
                    onClassUsuariosCompleted(this, new classUsuariosEventArgs(
                    true
                    , e.messageError
                    , null
                    , null
                    , e.mensagemErroAmigavel
                ));
                else
                    onClassUsuariosCompleted(this, new classUsuariosEventArgs(
                    true
                    , e.messageError
                    , null
                    , null
                    , null
                ));

            }
        }

        #endregion

        public event EventHandler<classUsuariosEventArgs> onClassUsuariosCompleted;
        #region Nested classUsuariosEventArgs <<<

        /// <summary>
        /// Outcome of one verificar call: the error flag and text, the user and branch list on
        /// success, and an optional friendly message on failure.
        /// </summary>
        public class classUsuariosEventArgs : EventArgs
        {
            private string _strErro = string.Empty;
            private bool _erro;
            private classUsuarios _objclassUsuarios;
            private List<classFilialPorUsuario> _lstFilialPorUsuarios;
            /// <summary>
            /// The string.Empty default does not last, because the constructor overwrites it with
            /// its argument, which can be null.
            /// </summary>
            private string _strErroAmigavel = string.Empty;

            public bool erro
            {
                get
                {
                    return _erro;
                }

                set
                {
                    _erro = value;
                }
            }

            public string messageError
            {
                get
                {
                    return _strErro;
                }

                set
                {
                    _strErro = value;
                }
            }

            public classUsuarios objclassUsuarios
            {
                get
                {
                    return _objclassUsuarios;
                }

                set
                {
                    _objclassUsuarios = value;
                }
            }

            public List<classFilialPorUsuario> lstFilialPorUsuarios
            {
                get
                {
                    return _lstFilialPorUsuarios;
                }

                set
                {
                    _lstFilialPorUsuarios = value;
                }
            }

            public string mensagemErroAmigavel
            {
                get
                {
                    return _strErroAmigavel;
                }

                set
                {
                    _strErroAmigavel = value;
                }
            }

            /// <summary>
            /// Every field is set from its argument exactly as given, null included.
            /// </summary>
            public classUsuariosEventArgs(bool erro_, string strErro_, classUsuarios _objclassUsuarios_, List<classFilialPorUsuario> _lstFilialPorUsuarios_, string _strErroAmigavel_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _objclassUsuarios = _objclassUsuarios_;
                _strErroAmigavel = _strErroAmigavel_;
                _lstFilialPorUsuarios = _lstFilialPorUsuarios_;
            }
        }

        #endregion

        #endregion



    }
}
