/*
 * Represents one hours-control entry and sends list and insert requests for such entries to the
 * API. Both requests go through a new classComunicacao, whose completion handler turns its result
 * into onClassControleHorasDadosCompleted arguments carrying the returned list or an error. The
 * class has a table name attribute but holds no connection and does no local storage.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace classesAPP
{
    [Table("tblControleHorasDadosHoras")]
    public class classControleHorasDadosHoras
    {
        public int id { get; set; }
        public int cd_GrupoEconomico { get; set; }
        public int cd_Usuario { get; set; }
        public decimal qtdHoras { get; set; }
        public DateTime data { get; set; }
        public string observacao { get; set; }
        public string nomeUsuario { get; set; }
        public string erro { get { return str_erro; } }
        /// <summary>
        /// Raised for both API calls. Subscribe before calling either one, because the handler
        /// invokes it without a null check.
        /// </summary>
        public event EventHandler<classControleHorasDadosHorasEventArgs> onClassControleHorasDadosCompleted;

        public class classControleHorasDadosHorasEventArgs : EventArgs
        {

            private bool _erro;
            private List<classControleHorasDadosHoras> _lstclassControleHorasDadosHoras;

            public bool erro { get { return _erro; } set { _erro = value; } }
            public string messageError { get { return _strErro; } set { _strErro = value; } }
            public List<classControleHorasDadosHoras> lstclassControleHorasDadosHoras { get { return _lstclassControleHorasDadosHoras; } set { _lstclassControleHorasDadosHoras = value; } }
            /// <summary>
            /// Filled instead of messageError when the API supplied a friendly message.
            /// </summary>
            public string mensagemErroAmigavel { get { return _strErroAmigavel; } set { _strErroAmigavel = value; } }

            private string _strErro = string.Empty;
            private string _strErroAmigavel = string.Empty;

            public classControleHorasDadosHorasEventArgs(bool erro_, string strErro_, List<classControleHorasDadosHoras> _lstclassControleHorasDadosHoras_, string _strErroAmigavel_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _strErroAmigavel = _strErroAmigavel_;

                _lstclassControleHorasDadosHoras = _lstclassControleHorasDadosHoras_;
            }
        }
        private string str_erro = string.Empty;

        public void listarControleHorasDadosHorasAPI(int _codigoGrupo)
        {
            classComunicacao objComunicacao = new classComunicacao();        // Classe de comunicação com a API
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            // The group code is the only input; the entries come back in the event's list.
            objComunicacao.listarControleHorasDados(_codigoGrupo);
        }

        public void inserirControleHorasDadosHorasAPI()
        {
            classComunicacao objComunicacao = new classComunicacao();        // Classe de comunicação com a API
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            // Sends this whole object, so set its fields before calling.
            objComunicacao.inserirAlterarControleDadosHoras(this);
        }

        private void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onClassControleHorasDadosCompleted(this, new classControleHorasDadosHorasEventArgs(false, string.Empty, e.objclassRetorno.lstControleHorasDadosHoras, string.Empty));
            else
            {
                // A friendly message takes priority and is sent with an empty technical message.
                // Otherwise the technical message is sent and the friendly one is null.
                if (!string.IsNullOrEmpty(e.mensagemErroAmigavel))
                    onClassControleHorasDadosCompleted(this, new classControleHorasDadosHorasEventArgs(true, string.Empty, null, e.mensagemErroAmigavel));
                else
                    onClassControleHorasDadosCompleted(this, new classControleHorasDadosHorasEventArgs(true, e.messageError, null, null));
            }

        }
    }
}
