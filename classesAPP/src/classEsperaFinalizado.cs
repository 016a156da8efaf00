/*
 * Bundles one classEspera header with its classEsperaItem list and sends the whole object to the
 * remote layer through classComunicacao. inserirRegistroAPI hooks the private handler on a fresh
 * communication object. The handler raises onClassEsperaFinalizadoCompleted with
 * lstEsperaFinalizado on success, or with an error message otherwise. Nothing here touches the
 * local database.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace classesAPP
{
    public class classEsperaFinalizado
    {
        #region Eventos
        public event EventHandler<classEsperaFinalizadoEventArgs> onClassEsperaFinalizadoCompleted;
        #endregion

        #region Propriedades

        /// <summary>
        /// Header and items travel with this object, because inserirRegistroAPI passes this as a
        /// whole.
        /// </summary>
        public classEspera objEspera { get; set; }
        public List<classEsperaItem> lstEsperaItem { get; set; }

        string str_erro = string.Empty;
        public string erro
        {
            get { return str_erro; }
            set { str_erro = value; }
        }
        #endregion

        #region Metodos

        public classEsperaFinalizado()
        {

        }

        #region Api
        public void inserirRegistroAPI()
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.inserirAlterarEsperaFinalizado(this);
        }
        #endregion

        #endregion

        #region Eventos
        /// <summary>
        /// Manipula Respostas Classe Comunicacao 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            // A non-empty friendly message is reported as an error even when e.erro is false. It
            // is delivered in messageError, because these EventArgs have no separate friendly
            // field.
            if (!String.IsNullOrEmpty(e.mensagemErroAmigavel))
                onClassEsperaFinalizadoCompleted(this, new classEsperaFinalizadoEventArgs(true, e.mensagemErroAmigavel, null));
            else
            {
                if (!e.erro)
                {
                    // With no friendly message and no error, lstEsperaFinalizado of the reply is
                    // forwarded with an empty message.
                    onClassEsperaFinalizadoCompleted(this, new classEsperaFinalizadoEventArgs(false, string.Empty, e.objclassRetorno.lstEsperaFinalizado));
                }
                else
                {
                    onClassEsperaFinalizadoCompleted(this, new classEsperaFinalizadoEventArgs(true, e.messageError, null));
                }
            }
        }
        #endregion

        #region Classe de Envio de Evento
        /// <summary>
        ///  Classe de envio de eventos da camada de acesso a dados para outra camada
        /// </summary>
        public class classEsperaFinalizadoEventArgs : EventArgs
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

            private List<classEsperaFinalizado> _lstEsperaFinalizado;
            public List<classEsperaFinalizado> lstEsperaFinalizado
            {
                get { return _lstEsperaFinalizado; }
                set { _lstEsperaFinalizado = value; }
            }

            /// <summary>
            /// Carries only erro, the message and the list, and the list is null on every error
            /// path.
            /// </summary>
            public classEsperaFinalizadoEventArgs(Boolean erro_, string strErro_, List<classEsperaFinalizado> _lstEsperaFinalizado_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstEsperaFinalizado = _lstEsperaFinalizado_;
            }
        }
        #endregion
    }
}
