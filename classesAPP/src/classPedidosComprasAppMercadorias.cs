/*
 * Holds one merchandise line of a purchase order being picked, with server-backed operations that
 * all work the same way: each public method builds a new classComunicacao, attaches
 * ObjComunicao_onclassComunicacaoCompleted, then issues one request. Every operation ends in that
 * one handler, whether it lists, inserts, deletes or changes quantity or status. The handler
 * repackages the reply as classPedidosComprasAppMercadoriasEventArgs and raises
 * onClassPedidosComprasAppMercadoriasCompleted, so a listener cannot tell from the event alone
 * which request finished. Most other properties are display state such as colors, visibility flags
 * and formatted quantities, which this class stores but does not fill in.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace classesAPP
{
    public class classPedidosComprasAppMercadorias
    {
        /// <summary>
        /// The shared handler raises this without a null check, so a listener must be attached
        /// before any request is started.
        /// </summary>
        public event EventHandler<classPedidosComprasAppMercadoriasEventArgs> onClassPedidosComprasAppMercadoriasCompleted;

        public int ID { get; set; }
        public string descricao { get; set; }
        public int cd_mercadoria { get; set; }
        public int cd_PedidosComprasApp { get; set; }
        public int cd_statusPai { get; set; }
        public int cd_status { get; set; }
        /// <summary>
        /// Trims only descricao and appends the code in brackets plus a trailing space. For
        /// example, descricao " Rice " with cd_mercadoria 15 gives "Rice [15] ". It throws if
        /// descricao is null.
        /// </summary>
        public string DescricaoComCodigo {
            get
            {
                return descricao.Trim() + " [" + cd_mercadoria.ToString() + "] ";
            }
        }
        public decimal quantidade { get; set; }
        public decimal quantidadeSeparada { get; set; }
        public byte[] foto { get; set; }
        public string status { get; set; }
        public string UC { get; set; }
        public string observacao { get; set; }
        public decimal valor { get; set; }
        public decimal valorTotal { get; set; }
        public long mercadoriaCodigoOrigem { get; set; }
        public string localizacaoSeparador { get; set; }
        public string estrutura { get; set; }
        public string CorNaListView { get; set; }
        public bool ImgTrocarVisivel { get; set; }
        public bool QuantidadeHabilitado { get; set; }
        public bool ImgBoxVisivel { get; set; }
        public bool ImgInformationVisivel { get; set; }
        public bool BotaoDesistenciaVisivel { get; set; }
        public bool BotaoIndisponivelVisivel { get; set; }
        /// <summary>
        /// A four-entry color palette built anew for every instance; unlike the surrounding members
        /// it is a field rather than a property.
        /// </summary>
        public List<Color> lstColors = new List<Color>() { Color.FromHex("CFDF00"), Color.Purple, Color.Orange, Color.FromHex("FF0000") };
        public List<string> lstBarras { get; set; }
        public string CorBoxStatus { get; set; }
        public string ImgBoxSource { get; set; }
        public string BarrasItens { get; set; }
        public string QuantidadeRequisitadaFormatada { get; set; }
        public string QuantidadeFormatada { get; set; }
        public string MensagemQuantidadeDivergente { get; set; }
        /// <summary>
        /// Member values start at 1, so an int left at its default 0 matches no member.
        /// </summary>
        public enum enumStatusMercadorias
        {
            pendenteSeparacao = 1,
            separado = 2,
            aguardandoTrocaCliente = 3,
            desistenciaOuIndisponivel = 4
        }

        /// <summary>
        /// Case-insensitive test on the unit code: "UN", "Ub" or "un" give false, and any other
        /// unit such as "KG" gives true. IsInteger is its exact complement, and both throw if UC is
        /// null.
        /// </summary>
        public bool IsDecimal
        {
            get
            {
                return UC.ToLower() != "un" && UC.ToLower() != "ub";
            }
        }
        public bool IsInteger
        {
            get
            {
                return UC.ToLower() == "un" || UC.ToLower() == "ub";
            }
        }

        string str_erro = string.Empty;
        public string erro
        {
            get
            {
                return str_erro;
            }
        }

        /// <summary>
        /// Sends cd_filial as the string "0" for callers that have no filial; the reply comes back
        /// through onClassPedidosComprasAppMercadoriasCompleted.
        /// </summary>
        public void listar(int cd_PedidoCompras)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarPedidosComprasAppMercadorias(cd_PedidoCompras, "0");
        }
        /// <summary>
        /// Exclusivo para controle de filial -
        /// </summary>
        public void listar(int cd_PedidoCompras,string cd_filial)
        {
            // Same request as the one-argument overload, except that cd_filial is passed through
            // unchanged as a string.
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarPedidosComprasAppMercadorias(cd_PedidoCompras, cd_filial);
        }

        /// <summary>
        /// Unlike the listar overloads, cd_filial is an int here, and the whole list of orders goes
        /// out in one request, so one completion answers the batch.
        /// </summary>
        public void listarmultiplos(List<classPedidosComprasApp> lst_pedidos, int cd_filial)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarMultiplosPedidosComprasAppMercadorias(lst_pedidos, cd_filial);
        }

        /// <summary>
        /// Identifies the row only by this.ID, so ID must already be set, for example from a listed
        /// item, before calling.
        /// </summary>
        public void excluir()
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.excluirPedidoComprasAppMercadoria(this.ID);
        }

        /// <summary>
        /// Sends the whole list in one request; the instance this is called on only relays the
        /// completion.
        /// </summary>
        public void alterarQuantidade(List<classPedidosComprasAppMercadorias> _lstPedidosComprasAppMercadorias)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.AlterarPedidosComprasmercadoriasAppQuantidade(_lstPedidosComprasAppMercadorias);
        }

        public void desistenciaIndisponivelSiteMercado(string codigoPedidoOrigem, long codigoMercadoriaOrigem, int opcao, int cd_PedidosComprasAppMercadoria)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.desistenciaIndisponivelSiteMercado(codigoPedidoOrigem, codigoMercadoriaOrigem, opcao, cd_PedidosComprasAppMercadoria);
        }

        /// <summary>
        /// Takes every value as a parameter instead of reading this instance's properties, so it
        /// can be called on any instance.
        /// </summary>
        public void alterarQuantidadeStatus(int id, decimal quantidade, int status, string uc, long mercadoriaCodigoOrigem, string pedidoCodigoOrigem, int filial, int cd_usuario)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.AlterarPedidosComprasmercadoriasAppQuantidadeStatus(id, quantidade, status, uc, mercadoriaCodigoOrigem, pedidoCodigoOrigem, filial, cd_usuario);
        }

        /// <summary>
        /// Batch counterpart of inserirUnicaMercadoria: the list is sent in one request.
        /// </summary>
        public void inserir(List<classPedidosComprasAppMercadorias> _lstPedidosComprasAppMercadorias)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.inserirPedidosComprasmercadoriasAppMercadorias(_lstPedidosComprasAppMercadorias);
        }

        /// <summary>
        /// On success, the reply's list, pending-separation flag and last-picker message are copied
        /// into the event. On error, only erro and messageError are meaningful: the list and
        /// message are null and the flag is false, so listeners must check erro before using the
        /// list.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onClassPedidosComprasAppMercadoriasCompleted(this, new classPedidosComprasAppMercadoriasEventArgs(false, string.Empty, e.objclassRetorno.lstPedidosComprasAppMercadorias, e.objclassRetorno.existePedidoComprasPendenteSeparacao, e.objclassRetorno.messageUltimoUsuarioSeparouMercadoria));
            else
                onClassPedidosComprasAppMercadoriasCompleted(this, new classPedidosComprasAppMercadoriasEventArgs(true, e.messageError, null, false, null));
        }

        /// <summary>
        /// Sends this instance itself, so its property values at call time make up the request.
        /// </summary>
        public void inserirUnicaMercadoria()
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.inserirMercadoriaPedido(this);
        }

        /// <summary>
        /// Values are set by the constructor, but every property also has a setter, so listeners
        /// can overwrite them.
        /// </summary>
        public class classPedidosComprasAppMercadoriasEventArgs : EventArgs
        {
            bool _erro;
            string _strErro = string.Empty;
            List<classPedidosComprasAppMercadorias> _lstPedidosComprasAppMercadorias;
            bool _existePedidoPendente;
            string _messageUltimoUsuarioSeparouMercadoria;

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
            public string messageUltimoUsuarioSeparouMercadoria
            {
                get { return _messageUltimoUsuarioSeparouMercadoria; }
                set { _messageUltimoUsuarioSeparouMercadoria = value; }
            }
            public List<classPedidosComprasAppMercadorias> lstPedidosComprasAppMercadorias
            {
                get { return _lstPedidosComprasAppMercadorias; }
                set { _lstPedidosComprasAppMercadorias = value; }
            }
            public bool existePedidoPendente
            {
                get { return _existePedidoPendente; }
                set { _existePedidoPendente = value; }
            }

            public classPedidosComprasAppMercadoriasEventArgs(bool erro_, string strErro_, List<classPedidosComprasAppMercadorias> _lstPedidosComprasAppMercadorias_, bool _existePedidoPendente_, string _messageUltimoUsuarioSeparouMercadoria_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstPedidosComprasAppMercadorias = _lstPedidosComprasAppMercadorias_;
                _existePedidoPendente = _existePedidoPendente_;
                _messageUltimoUsuarioSeparouMercadoria = _messageUltimoUsuarioSeparouMercadoria_;
            }
        }        
    }
}
