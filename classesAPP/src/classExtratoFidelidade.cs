/*
 * Requests the loyalty statement for a CPF through classComunicacao and passes the entries to
 * subscribers of onClassExtratoFidelidadeCompleted. Each entry is a classExtratoFidelidade with a
 * document number, history text, posting and expiry dates and a star count. The private handler
 * chooses between a success result carrying objclassRetorno.lstExtratoFidelidade and a failure
 * result carrying messageError. Both results are wrapped in classExtratoFidelidadeEventArgs, and a
 * handler must be attached before the request is started.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    public class classExtratoFidelidade
    {
        public Int32 ID { get; set; }
        public string CNPJ_CPF { get; set; }
        public string historico { get; set; }
        public DateTime dataLancamento { get; set; }
        public DateTime dataExpiracoes { get; set; }
        public Int32 estrelas { get; set; }

        // Erro
        String str_erro = String.Empty;

        // Eventos
        public event EventHandler<classExtratoFidelidadeEventArgs> onClassExtratoFidelidadeCompleted;

        //funções
        public void listarExtratoFidelidadePorCPF(String _cpf)
        {
            classComunicacao objComunicacao = new classesAPP.classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            // The CPF is passed exactly as received, with no formatting or validation here.
            objComunicacao.listarExtratoFidelidadePorCPF(_cpf);
        }

        private void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if(e.erro == false)
            {
                // On success the message is string.Empty.
                onClassExtratoFidelidadeCompleted(this, new classesAPP.classExtratoFidelidade.classExtratoFidelidadeEventArgs(false, string.Empty, e.objclassRetorno.lstExtratoFidelidade));
            }
            else
            {
                // Only messageError is forwarded on failure; no friendly message reaches
                // subscribers.
                onClassExtratoFidelidadeCompleted(this, new classesAPP.classExtratoFidelidade.classExtratoFidelidadeEventArgs(true, e.messageError, null));
            }
        }


        public string erro
        {
            get { return str_erro; }
        }

        /// <summary>
        /// It does not derive from EventArgs, yet EventHandler&lt;T&gt; still accepts it because
        /// that generic delegate places no constraint on T.
        /// </summary>
        public class classExtratoFidelidadeEventArgs
        {
            private bool _erro;
            private List<classExtratoFidelidade> _lstExtratoFidelidade;
            String _strErro = String.Empty;

            public classExtratoFidelidadeEventArgs(bool erro_, String strErro_, List<classExtratoFidelidade> _lstExtratoFidelidade_)
            {
                this._erro = erro_;
                this._strErro = strErro_;
                this._lstExtratoFidelidade = _lstExtratoFidelidade_;

            }

            public bool erro { get { return _erro; } set { _erro = value; } }

            public String messageError { get { return _strErro; } set { _strErro = value; } }

            public List<classExtratoFidelidade> lstExtratoFidelidade { get { return _lstExtratoFidelidade; } set { _lstExtratoFidelidade = value; } }
        }
    }

    
}
