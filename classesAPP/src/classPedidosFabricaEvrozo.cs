/*
 * Client-side model of a factory order and its photographed items. Each server operation creates a
 * new classComunicacao, attaches one of two private handlers and sends a single request.
 * listarPedidos is the only method wired to ObjComunicao_onclassComunicacaoCompleted; every item
 * and order operation goes to ObjComunicao_onclassComunicacaoCompleted1. Both handlers build
 * classPedidosFabricaEvrozoEventArgs the same way: on success they fill the list or the single
 * order, and on error they pass messageError, plus the user-facing message only when one was
 * given.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace classesAPP
{
    /// <summary>
    /// Factory order holding photographed items. List results come through
    /// onListPedidosFabricaEvrozoCompleted and single-order operations through
    /// onPedidosFabricaEvrozoCompleted.
    /// </summary>
    public class classPedidosFabricaEvrozo
    {
        #region ' COnstrutores '
        public classPedidosFabricaEvrozo()
        {
            // Starts as an empty list so a new order can be enumerated before any item is
            // attached; anything later assigned to Itens, including null, replaces it.
            this.Itens = new List<classPedidosFabricaEvrozoItens>();
        }
        public event EventHandler<classPedidosFabricaEvrozoEventArgs> onListPedidosFabricaEvrozoCompleted;
        public event EventHandler<classPedidosFabricaEvrozoEventArgs> onPedidosFabricaEvrozoCompleted;

        #endregion

        #region " Propriedades "

        #region " Atributos "
        public int Id { get; set; }
        public DateTime Data { get; set; }
        public int Cd_Usuario { get; set; }
        public string Usuario { get; set; }
        public int Cd_Status { get; set; }
        public string DescricaoStatus { get; set; }
        public int Filial { get; set; }       
        /// <summary>
        /// Declared as IEnumerable, so items cannot be appended through this property's type; a new
        /// collection has to be assigned instead.
        /// </summary>
        public IEnumerable<classPedidosFabricaEvrozoItens> Itens { get; set; }
        #endregion        
        #endregion

        #region " Propriedades não presentes no banco "

        string str_erro = string.Empty;
        public string erro
        {
            get
            {
                return str_erro;
            }
        }
        string strErroAmigavel = string.Empty;
        #endregion

        #region " Métodos "

        /// <summary>
        /// Passes _cd_status as the only filter; the result arrives in lstPedidosFabricaEvrozo on
        /// onListPedidosFabricaEvrozoCompleted.
        /// </summary>
        public void listarPedidos(int _cd_status)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarPedidosEvrozo(_cd_status);
        }

        /// <summary>
        /// Sends the item, cd_filial and cd_usuario together; the completion carries an order, not
        /// the item, in objPedidoFabricaEvrozo.
        /// </summary>
        public void inserirItem(classPedidosFabricaEvrozoItens classPedidosFabricaEvrozoItens, int cd_filial, int cd_usuario)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicao.inseriItemEvrozo(classPedidosFabricaEvrozoItens, cd_filial, cd_usuario);
        }

        public void excluirItem(int _cd_PedidosFabricaEvrozoItem)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicao.ExcluirItemEvrozo(_cd_PedidosFabricaEvrozoItem);
        }

        /// <summary>
        /// Fetches one order by id. The loaded order is the completion's objPedidoFabricaEvrozo;
        /// this instance's own properties are not updated.
        /// </summary>
        public void obter(int _cd_PedidosFabricaEvrozo)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicao.ObterPedidosEvrozo(_cd_PedidosFabricaEvrozo);
        }

        /// <summary>
        /// Sends only the order id; this method passes no target status.
        /// </summary>
        public void alterarStatus(int _cd_PedidosFabricaEvrozo)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicao.AlterarStatusPedidoEvrozo(_cd_PedidosFabricaEvrozo);
        }

        /// <summary>
        /// Deletes a whole order, whereas excluirItem takes an item id; both report on
        /// onPedidosFabricaEvrozoCompleted.
        /// </summary>
        public void excluir(int _cd_PedidosFabricaEvrozo)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicao.ExcluirPedidosEvrozo(_cd_PedidosFabricaEvrozo);
        }

        /// <summary>
        /// A mensagemErroAmigavel that is null or empty is forwarded as null, so listeners only
        /// need a null check. For example, "" becomes null, while "Try again" is passed as is.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted1(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onPedidosFabricaEvrozoCompleted(this, new classPedidosFabricaEvrozoEventArgs(false, string.Empty, null, e.objclassRetorno.objPedidosFabricaEvrozo, null));
            else
            {
                if (!string.IsNullOrEmpty(e.mensagemErroAmigavel))
                    onPedidosFabricaEvrozoCompleted(this, new classPedidosFabricaEvrozoEventArgs(true, e.messageError, null, null, e.mensagemErroAmigavel));
                else
                    onPedidosFabricaEvrozoCompleted(this, new classPedidosFabricaEvrozoEventArgs(true, e.messageError, null, null, null));
            }
        }


        /// <summary>
        /// Same error mapping as the single-order handler, but on success the reply's
        /// lstPedidosFabricaEvrozo fills the list and objPedidoFabricaEvrozo stays null.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onListPedidosFabricaEvrozoCompleted(this, new classPedidosFabricaEvrozoEventArgs(false, string.Empty, e.objclassRetorno.lstPedidosFabricaEvrozo, null, null));
            else
            {
                if (!string.IsNullOrEmpty(e.mensagemErroAmigavel))
                    onListPedidosFabricaEvrozoCompleted(this, new classPedidosFabricaEvrozoEventArgs(true, e.messageError, null, null, e.mensagemErroAmigavel));
                else
                    onListPedidosFabricaEvrozoCompleted(this, new classPedidosFabricaEvrozoEventArgs(true, e.messageError, null, null, null));
            }
        }


        /// <summary>
        /// Shared by both events; each instance fills at most one of lstPedidosFabricaEvrozo and
        /// objPedidoFabricaEvrozo, and neither on error.
        /// </summary>
        public class classPedidosFabricaEvrozoEventArgs : EventArgs
        {
            bool _erro;
            string _strErro = string.Empty;
            string _strErroAmigavel = string.Empty;
            List<classPedidosFabricaEvrozo> _lstPedidosFabricaEvrozo;
            classPedidosFabricaEvrozo _objPedidoFabricaEvrozo;

            public bool erro
            {
                get { return _erro; }
                set { _erro = value; }
            }
            public string messageError
            {
                get { return _strErro; }
                set { _strErro = value; }
            }
            public List<classPedidosFabricaEvrozo> lstPedidosFabricaEvrozo
            {
                get { return _lstPedidosFabricaEvrozo; }
                set { _lstPedidosFabricaEvrozo = value; }
            }
            public classPedidosFabricaEvrozo objPedidoFabricaEvrozo
            {
                get { return _objPedidoFabricaEvrozo; }
                set { _objPedidoFabricaEvrozo = value; }
            }
            public string mensagemErroAmigavel
            {
                get { return _strErroAmigavel; }
                set { _strErroAmigavel = value; }
            }

            public classPedidosFabricaEvrozoEventArgs(bool erro_, string strErro_, List<classPedidosFabricaEvrozo> _lstPedidosFabricaEvrozo_, classPedidosFabricaEvrozo _objPedidoFabricaEvrozo_, string _strErroAmigavel_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _strErroAmigavel = _strErroAmigavel_;
                _lstPedidosFabricaEvrozo = _lstPedidosFabricaEvrozo_;
                _objPedidoFabricaEvrozo = _objPedidoFabricaEvrozo_;
            }
        }
        #endregion
    }
}
