/*
 * Fetches product statistics for a connection string, date range, order and top count through
 * classComunicacao and reports them via onClassEstatisticasProdutosCompleted. listarApi creates a
 * new communication object, wires the private handler to its completion event and starts the
 * request. The handler builds a classEstatisticaProdutostArgs holding either the returned
 * lstEstatisticaProdutos or the technical and friendly error messages. Each list item is itself a
 * classEstatisticaProdutos carrying descricao, valor, quantidade and corGrafico. A handler must be
 * attached to the event before listarApi is called.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace classesAPP
{
    public class classEstatisticaProdutos
    {
        String str_erro = String.Empty;

        public classEstatisticaProdutos()
        {

        }

        public string erro { get { return str_erro; } set { str_erro = value; } }


        public string descricao { get; set; }
        public decimal valor { get; set; }
        public decimal quantidade { get; set; }
        public string corGrafico { get; set; }



        public event EventHandler<classEstatisticaProdutostArgs> onClassEstatisticasProdutosCompleted;

        /// <summary>
        /// ordem and top are passed through without any range check in this class.
        /// </summary>
        public void listarApi(string strConexao, DateTime dataInicial, DateTime dataFinal, int ordem, int top)
        {
            classComunicacao objComunicao = new classesAPP.classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarEstatisticasProdutos(strConexao, dataInicial, dataFinal, ordem, top);
        }

        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classesAPP.classComunicacaoAsyncEventArgs e)
        {
            if (e.erro == false)
            {
                // On success the friendly and technical messages are null rather than empty.
                onClassEstatisticasProdutosCompleted(this, new classesAPP.classEstatisticaProdutos.classEstatisticaProdutostArgs(false, null, null, e.objclassRetorno.lstEstatisticaProdutos));
            }
            else
            {
                // On failure the list is null, so subscribers should check erro before reading
                // lstEstatisticaProdutos.
                onClassEstatisticasProdutosCompleted(this, new classesAPP.classEstatisticaProdutos.classEstatisticaProdutostArgs(true, e.messageError, e.mensagemErroAmigavel, null));
            }
        }

        /// <summary>
        /// Every property has a public setter, and the same instance is handed to all subscribers.
        /// A subscriber that changes a value therefore changes what later subscribers read.
        /// </summary>
        public class classEstatisticaProdutostArgs : System.EventArgs
        {
            private bool _erro;
            private List<classEstatisticaProdutos> _lstEstatisticaProdutos;
            String _strErro = String.Empty;

            String _strErroAmigavel = String.Empty;

            public classEstatisticaProdutostArgs(bool erro_, String strErro_,
                String _strErroAmigavel_,
                List<classEstatisticaProdutos> _lstEstatisticaProdutos_)
            {
                this._erro = erro_;
                this._strErro = strErro_;
                this._strErroAmigavel = _strErroAmigavel_;
                this._lstEstatisticaProdutos = _lstEstatisticaProdutos_;
            }

            public bool erro { get { return _erro; } set { _erro = value; } }

            public String messageError { get { return _strErro; } set { _strErro = value; } }

            public string messageErrorAmigavel { get { return _strErroAmigavel; } set { _strErroAmigavel = value; } }

            public List<classEstatisticaProdutos> lstEstatisticaProdutos { get { return _lstEstatisticaProdutos; } set { _lstEstatisticaProdutos = value; } }
        }
    }
}
