/*
 * Requests statistics records from the server through classComunicacao and returns them by raising
 * onClassEstatisticasCPCRCompleted. The class is both the record type in the returned list and the
 * object that starts the request. listarCPCRApi creates a fresh communication object, subscribes
 * its private handler and forwards the filters. The handler turns the communication result into a
 * classEstatisticasCPCREventArgs that carries either the list or the two error messages. Attach a
 * handler to the event before calling listarCPCRApi, because the event is invoked directly.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace classesAPP
{
    public class classEstatisticaCPCR
    {
        String str_erro = String.Empty;

        public classEstatisticaCPCR()
        {

        }

        public string erro { get { return str_erro; } set { str_erro = value; } }


        public DateTime data { get; set; }
        public decimal CR { get; set; }
        public decimal CP { get; set; }
        public string HTML { get; set; }
    
        /// <summary>
        /// Raised once per completed request. On success erro is false and the list is set; on
        /// failure both messages are set and the list is null.
        /// </summary>
        public event EventHandler<classEstatisticasCPCREventArgs> onClassEstatisticasCPCRCompleted;

        /// <summary>
        /// Filial, the date range and the user code are forwarded unchanged. A new classComunicacao
        /// per call keeps each request's handler on its own communication object.
        /// </summary>
        public void listarCPCRApi(int filial, DateTime dataInicial, DateTime dataFinal,int _cd_usuario)
        {
            classComunicacao objComunicacao = new classesAPP.classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicacao.listarEstatisticasCPCR(filial, dataInicial, dataFinal,_cd_usuario);
        }

        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classesAPP.classComunicacaoAsyncEventArgs e)
        {
            if (e.erro == false)
            {
                // On success the list comes from objclassRetorno.lstEstatisticaCPCR, and both
                // message arguments are passed as null rather than empty strings.
                onClassEstatisticasCPCRCompleted(this, new classesAPP.classEstatisticaCPCR.classEstatisticasCPCREventArgs(false, null, null,  e.objclassRetorno.lstEstatisticaCPCR));
            }
            else
            {
                // On failure the technical and friendly texts come straight from the communication
                // result, and the list is null.
                onClassEstatisticasCPCRCompleted(this, new classesAPP.classEstatisticaCPCR.classEstatisticasCPCREventArgs(true, e.messageError, e.mensagemErroAmigavel, null));
            }
        }

        /// <summary>
        /// A single instance reaches every subscriber of one completion, and all of its properties
        /// have public setters.
        /// </summary>
        public class classEstatisticasCPCREventArgs : System.EventArgs
        {
            private bool _erro;
            private List<classEstatisticaCPCR> _lstEstatisticaCPCR;
            String _strErro = String.Empty;

            String _strErroAmigavel = String.Empty;

            public classEstatisticasCPCREventArgs(bool erro_, String strErro_,
                String _strErroAmigavel_,
                List<classEstatisticaCPCR> _lstEstatisticaCPCR_)
            {
                this._erro = erro_;
                this._strErro = strErro_;
                this._strErroAmigavel = _strErroAmigavel_;
                this._lstEstatisticaCPCR = _lstEstatisticaCPCR_;
            }

            public bool erro { get { return _erro; } set { _erro = value; } }

            public String messageError { get { return _strErro; } set { _strErro = value; } }

            public string messageErrorAmigavel { get { return _strErroAmigavel; } set { _strErroAmigavel = value; } }

            public List<classEstatisticaCPCR> lstEstatisticaCPCR { get { return _lstEstatisticaCPCR; } set { _lstEstatisticaCPCR = value; } }
        }
    }
}
