/*
 * Loads sales statistics for a connection string and date range from classComunicacao and passes
 * them on through onClassEstatisticasVendaCompleted. listarApi builds a new communication object
 * per call, subscribes the private handler and starts listarEstatisticasVendas. The handler wraps
 * either lstEstatisticaVenda from the returned objclassRetorno or the error messages in a
 * classEstatisticasVendaEventArgs. The records in the list are classEstatisticasVenda objects
 * using tipo, descricao, valor and html, and a handler must be attached before listarApi runs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace classesAPP
{
    public class classEstatisticasVenda
    {
        String str_erro = String.Empty;

        public classEstatisticasVenda()
        {

        }

        /// <summary>
        /// Request failures are not stored here; they travel in the event arguments.
        /// </summary>
        public string erro { get { return str_erro; } set { str_erro = value; } }


        public string tipo { get; set; }
        public string descricao { get; set; }
        public decimal valor { get; set; }
        public string html { get; set; }


        //Events
        public event EventHandler<classEstatisticasVendaEventArgs> onClassEstatisticasVendaCompleted;

        //Functions
        public void listarApi(string strConexao, DateTime dataInicial, DateTime dataFinal)
        {
            // A fresh classComunicacao per call keeps each request's completion handler tied to
            // that request alone.
            classComunicacao objComunicao = new classesAPP.classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarEstatisticasVendas(strConexao, dataInicial, dataFinal);
        }

        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classesAPP.classComunicacaoAsyncEventArgs e)
        {
            if (e.erro == false)
            {
                // On success the error flag is false and both message arguments are null.
                onClassEstatisticasVendaCompleted(this, new classesAPP.classEstatisticasVenda.classEstatisticasVendaEventArgs(false, null, null, e.objclassRetorno.lstEstatisticaVenda));
            }
            else
            {
                // On failure messageError and messageErrorAmigavel carry the communication
                // object's technical and friendly texts, and the list is null.
                onClassEstatisticasVendaCompleted(this, new classesAPP.classEstatisticasVenda.classEstatisticasVendaEventArgs(true, e.messageError, e.mensagemErroAmigavel, null));
            }
        }

        /// <summary>
        /// One instance is shared by all subscribers of the event for a given completion.
        /// </summary>
        public class classEstatisticasVendaEventArgs : System.EventArgs
        {
            private bool _erro;
            private List<classEstatisticasVenda> _lstEstatisticaVendas;
            String _strErro = String.Empty;

            String _strErroAmigavel = String.Empty;

            public classEstatisticasVendaEventArgs(bool erro_, String strErro_,
                String _strErroAmigavel_,
                List<classEstatisticasVenda> _lstEstatisticaVendas_)
            {
                this._erro = erro_;
                this._strErro = strErro_;
                this._strErroAmigavel = _strErroAmigavel_;
                this._lstEstatisticaVendas = _lstEstatisticaVendas_;
            }

            public bool erro { get { return _erro; } set { _erro = value; } }

            public String messageError { get { return _strErro; } set { _strErro = value; } }

            public string messageErrorAmigavel { get { return _strErroAmigavel; } set { _strErroAmigavel = value; } }

            public List<classEstatisticasVenda> lstEstatisticaVendas { get { return _lstEstatisticaVendas; } set { _lstEstatisticaVendas = value; } }
        }
    }
}
