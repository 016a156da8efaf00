/*
 * Models a snack-bar product group with its items and lists groups through the API. Listar (with a
 * search term) and ListarPorIdPreVenda each create their own classComunicacao and subscribe the
 * same handler. That handler raises onClassGrupoLanchoneteListCompleted with
 * e.objclassRetorno.lstGrupoLanchonete, or with a null list and the error message. Both calls are
 * asynchronous, so results arrive only through the event. The event is raised without a null
 * check, so subscribe before calling either method.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    public class classGrupoLanchonete
    {
        public int codigo { get; set; }
        public string descricao { get; set; }
        public IList<classItem> Itens { get; set; }
        public classGrupoLanchonete()
        {
            // Starts Itens as an empty list so a new group can be filled without a null check.
            Itens = new List<classItem>();
        }

        public event EventHandler<classGrupoLanchoneteListEventArgs> onClassGrupoLanchoneteListCompleted;

        /// <summary>
        /// strConexao is handed unchanged to classComunicacao together with the pre-sale code and
        /// the search term.
        /// </summary>
        public void Listar(string strConexao, int _cd_prevenda, string termoProcura)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicacao.ListarGruposLanchonete(strConexao, _cd_prevenda, termoProcura);
        }

        public void ListarPorIdPreVenda(string strConexao, int _cd_prevenda)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicacao.ListarGruposLanchonetePorIdPreVenda(strConexao, _cd_prevenda);
        }

        /// <summary>
        /// Serves both listing methods, so a subscriber can't tell from the event which call
        /// produced it.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onClassGrupoLanchoneteListCompleted(this, new classGrupoLanchoneteListEventArgs(false, string.Empty, e.objclassRetorno.lstGrupoLanchonete));
            else
                onClassGrupoLanchoneteListCompleted(this, new classGrupoLanchoneteListEventArgs(true, e.messageError, null));
        }
        /// <summary>
        /// lstGrupoLanchonete is null whenever erro is true, so check erro before reading it.
        /// </summary>
        public class classGrupoLanchoneteListEventArgs : EventArgs
        {
            private bool _erro;
            public bool erro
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

            private List<classGrupoLanchonete> _lstGrupoLanchonete;

            public List<classGrupoLanchonete> lstGrupoLanchonete
            {
                get { return _lstGrupoLanchonete; }
                set { _lstGrupoLanchonete = value; }
            }

            public classGrupoLanchoneteListEventArgs(bool erro_, string strErro_, List<classGrupoLanchonete> _lstGrupoLanchonete_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstGrupoLanchonete = _lstGrupoLanchonete_;
            }
        }
    }
}
