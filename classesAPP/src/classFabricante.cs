/*
 * Looks up manufacturers by description through classComunicacao and reports the matches through
 * onClassFabricanteCompleted. listar creates a new communication object, subscribes the private
 * handler and sends the filter. The handler wraps either lstFabricante from the response or
 * messageError in a classFabricanteEventArgs, and a handler must be attached to the event before
 * listar is called.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace classesAPP
{
    public class classFabricante
    {

        //Events
        public event EventHandler<classFabricanteEventArgs> onClassFabricanteCompleted;

        //Prop
        public Int32 ID { get; set; }
        public string descricao { get; set; }

        //Erro
        String str_erro = String.Empty;
        /// <summary>
        /// Not set by the lookup; request errors travel in the event arguments instead.
        /// </summary>
        public string erro { get { return str_erro; } set { str_erro = value; } }


        //Functions
        public void listar(String descricao)
        {
            // The descricao argument is sent, not the descricao property of this instance.
            classComunicacao objComunicao = new classesAPP.classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarFabricante(descricao);
        }

        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classesAPP.classComunicacaoAsyncEventArgs e)
        {
            if (e.erro == false)
            {
                // On success the message is empty and the list is the one returned.
                onClassFabricanteCompleted(this, new classesAPP.classFabricante.classFabricanteEventArgs(false, string.Empty, e.objclassRetorno.lstFabricante));
            }
            else
            {
                // On failure the list is null and only the technical message is kept.
                onClassFabricanteCompleted(this, new classesAPP.classFabricante.classFabricanteEventArgs(true, e.messageError, null));
            }
        }


        /// <summary>
        /// All properties stay settable, so a subscriber could alter what later subscribers read.
        /// </summary>
        public class classFabricanteEventArgs : System.EventArgs
        {
            private bool _erro;
            private List<classFabricante> _lstFabricante;
            String _strErro = String.Empty;

            public classFabricanteEventArgs(bool erro_, String strErro_, List<classFabricante> _lstFabricante_)
            {
                this._erro = erro_;
                this._strErro = strErro_;
                this._lstFabricante = _lstFabricante_;

            }

            public bool erro { get { return _erro; } set { _erro = value; } }

            public String messageError { get { return _strErro; } set { _strErro = value; } }

            public List<classFabricante> lstFabricante { get { return _lstFabricante; } set { _lstFabricante = value; } }

        }
    }
}
