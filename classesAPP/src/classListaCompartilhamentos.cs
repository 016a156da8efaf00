/*
 * Holds a sharing record (list code, client, CPF, name) and runs the sharing operations against
 * the remote API, keeping nothing locally. listar, inserir and excluir each create a
 * classComunicacao, subscribe the same handler and start one request. The handler raises
 * onClassListaCompartilhamentosCompleted with the response's lstListaCompartilhamentos, or with
 * the error text on failure. All three calls report through this one event, so the event arguments
 * do not say which call finished.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using SQLite;

namespace classesAPP
{

    #region [Entidade]

    public class classListaCompartilhamentos
    {
        #region [ Public ]

        public int ID { get; set; }

        public int cd_listaCompras { get; set; }

        public int cd_cliente { get; set; }

        public string CPF { get; set; }

        public string nome { get; set; }

        public string erro
        {
            get { return str_erro; }
        }

        /// <summary>
        /// Raised without a null check, so subscribe before starting any call.
        /// </summary>
        public event EventHandler<classListaCompartilhamentosEventArgs> onClassListaCompartilhamentosCompleted;

        /// <summary>
        /// Only the argument selects the list; this instance's properties are not sent.
        /// </summary>
        public void listar(int CdListaCompras)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarCompartilhamentos(CdListaCompras);
        }
        /// <summary>
        /// Sends this instance's CPF and cd_listaCompras together with the two arguments, so set
        /// those properties first.
        /// </summary>
        public void inserir(string criador, string lista)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.inserirListaCompartilhamentos(CPF, cd_listaCompras, criador, lista);
        }
        /// <summary>
        /// The server is told which record to remove only through this instance's ID.
        /// </summary>
        public void excluir()
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.excluirListaCompartilhamentos(ID);
        }

        #endregion

        #region [ Privado ]

        void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                // On success the event carries the response's list whichever call was made. On
                // failure the list is null and messageError holds the communication error.
                onClassListaCompartilhamentosCompleted(this, new classListaCompartilhamentosEventArgs(false, String.Empty, e.objclassRetorno.lstListaCompartilhamentos));
            }
            else
            {
                onClassListaCompartilhamentosCompleted(this, new classListaCompartilhamentosEventArgs(true, e.messageError, null));
            }

        }

        private string str_erro = String.Empty;

        #endregion

        public classListaCompartilhamentos()
        {

        }

        /// <summary>
        /// Result of a sharing call; lstListaCompartilhamentos is null whenever erro is true.
        /// </summary>
        public class classListaCompartilhamentosEventArgs : System.EventArgs
        {
            private string _strErro = String.Empty;
            private bool _erro;
            private List<classListaCompartilhamentos> _lstListaCompartilhamentos;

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
            public List<classListaCompartilhamentos> lstListaCompartilhamentos
            {
                get
                {
                    return _lstListaCompartilhamentos;
                }
                set
                {
                    _lstListaCompartilhamentos = value;
                }
            }

            public classListaCompartilhamentosEventArgs(Boolean erro_, String strErro_, List<classListaCompartilhamentos> _lstListaCompartilhamentos_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstListaCompartilhamentos = _lstListaCompartilhamentos_;
            }

        }
    }

    #endregion
}
