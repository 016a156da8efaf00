/*
 * Holds one purchase order with the fields exchanged with the service, and runs operations on it
 * asynchronously through classComunicacao. Each public operation creates a new classComunicacao,
 * subscribes the shared completion handler and starts the request. The handler turns the outcome
 * into classPedidosComprasAppEventArgs and raises onClassPedidosComprasAppCompleted. On success it
 * carries the returned order list and the pending-separation flag; on failure it carries the error
 * text. A subscriber must be attached to that event before any operation starts, because the
 * handler calls Invoke on it directly, which throws when there is no subscriber.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace classesAPP
{
    public class classPedidosComprasApp
    {
        public int ID { get; set; }
        public string titulo { get; set; }
        public string observacao { get; set; }
        public DateTime dataCriacao { get; set; }
        public DateTime dataCriacaoCliente { get; set; }
        public int cd_cliente { get; set; }
        public string cpf { get; set; }
        public int cd_status { get; set; }
        public string fantasia { get; set; }
        public string status { get; set; }
        public int filial { get; set; }
        public decimal valorTotal { get; set; }
        public string nome { get; set; }
        public string descricaoStatus { get; set; }
        public decimal valorEntrega { get; set; }
        public string horarioEntrega { get; set; }
        public int cd_tipoEntrega { get; set; }
        public string endereco { get; set; }
        public string bairro { get; set; }
        public string UF { get; set; }
        public string municipio { get; set; }
        public string CEP { get; set; }
        public int cd_origem { get; set; }
        public string pedidoCodigoOrigem { get; set; }
        public string pedidoCodigoEntregaIFood { get; set; }
        public string pedidoCodigoPedidoIFood { get; set; }
        public string telCliente { get; set; }
        public string qntItensTotal { get; set; }
        public string qntItensSeparados { get; set; }
        public string MotivoCancelamento { get; set; }

        /// <summary>
        /// Seven colors, the same count as the members of enumStatusPedido; the last two are both
        /// green.
        /// </summary>
        public List<Color> lstColorsStatus = new List<Color>() { Color.FromHex("CFDF00"), Color.Purple, Color.Black, Color.Orange, Color.Red, Color.Green, Color.Green };

        /// <summary>
        /// Two colors, the same count as the members of enumTiposEntregas.
        /// </summary>
        public List<Color> lstColorsTiposEntregas = new List<Color>() { Color.Purple, Color.Orange };

        private string str_erro = string.Empty;

        public string erro { get { return str_erro; } }

        /*Indica que o pedido está marcado para edição*/
        public bool MarcadoParaEdicao { get; set; } = false;

        /// <summary>
        /// Result passed to onClassPedidosComprasAppCompleted. On failure, erro is true,
        /// messageError holds the text, the list is null and the pending flag is false.
        /// </summary>
        public class classPedidosComprasAppEventArgs : EventArgs
        {
            private bool _erro;
            public bool erro { get { return _erro; } set { _erro = value; } }

            private string _strErro = string.Empty;
            public string messageError { get { return _strErro; } set { _strErro = value; } }
            private bool _existePedidoComprasPendenteSeparacao;
            public bool existePedidoComprasPendenteSeparacao { get { return _existePedidoComprasPendenteSeparacao; } set { _existePedidoComprasPendenteSeparacao = value; } }

            private List<classPedidosComprasApp> _lstPedidosComprasApp;
            public List<classPedidosComprasApp> lstPedidosComprasApp { get { return _lstPedidosComprasApp; } set { _lstPedidosComprasApp = value; } }

            public classPedidosComprasAppEventArgs(bool erro_, string strErro_, List<classPedidosComprasApp> _lstPedidosComprasApp_, bool _existePedidoComprasPendenteSeparacao_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstPedidosComprasApp = _lstPedidosComprasApp_;
                _existePedidoComprasPendenteSeparacao = _existePedidoComprasPendenteSeparacao_;
            }
        }

        public event EventHandler<classPedidosComprasAppEventArgs> onClassPedidosComprasAppCompleted;

        /// <summary>
        /// Requests the orders matching the given filters; the list arrives in the event's
        /// lstPedidosComprasApp.
        /// </summary>
        public void listar(int filial, int codigo, int cd_tipoEntrega, int numero_cliente, int datePicker)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicacao.listarPedidosComprasApp(filial, codigo, cd_tipoEntrega, numero_cliente, datePicker);
        }

        /// <summary>
        /// Sends this object itself, so its current field values are what the request carries.
        /// </summary>
        public void inserirAlterar()
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicacao.inserirAlterarPedidosComprasApp(this);
        }

        public void fecharPedidoSiteMercado(string codigoPedidoOrigem, int idPedido, string nomeSeparador)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicacao.alterStatusSeparadoSiteMercado(codigoPedidoOrigem, idPedido, nomeSeparador);
        }

        /// <summary>
        /// Closes several orders in one request, all under the same separator name.
        /// </summary>
        public void fecharMultiplosPedidoSiteMercado(List<classPedidosComprasApp> lst_pedidos, string nomeSeparador)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicacao.alterStatusMultiplosSeparadoSiteMercado(lst_pedidos, nomeSeparador);
        }

        /// <summary>
        /// Uses ID and MotivoCancelamento, so both must be set before calling.
        /// </summary>
        public void cancelar()
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicacao.cancelarPedido(ID, MotivoCancelamento);
        }

        /// <summary>
        /// Uses this object's ID, pedidoCodigoOrigem and cd_origem, so all three must be set first.
        /// </summary>
        public void cancelarSiteMercado()
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicacao.cancelarPedidoSiteMercado(ID, pedidoCodigoOrigem, cd_origem);
        }

        /// <summary>
        /// Runs when a request finishes, which may be after the starting call has returned. It
        /// reads e.objclassRetorno only when the request succeeded.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted1(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                onClassPedidosComprasAppCompleted.Invoke(this, new classPedidosComprasAppEventArgs(false, string.Empty, e.objclassRetorno.lstPedidosComprasApp, e.objclassRetorno.existePedidoComprasPendenteSeparacao));
            }
            else
            {
                onClassPedidosComprasAppCompleted.Invoke(this, new classPedidosComprasAppEventArgs(true, e.messageError, null, false));
            }
        }

        /// <summary>
        /// Explicit values start at 1 here and in the two enums below, so an int field holding 0
        /// matches no member.
        /// </summary>
        public enum enumOrigem
        {
            appFidelidade = 1,
            SiteMercado = 2,
            Web = 3,
        }

        public enum enumTiposEntregas
        {
            Retirada = 1,
            Domicilio = 2
        }

        public enum enumStatusPedido
        {
            PendenteSeparacao = 1,
            EmSeparacao = 2,
            pendenteEntrega = 3,
            aguardandoTrocaCliente = 4,
            Cancelado = 5,
            aguardandoPagamento = 6,
            Finalizado = 7
        }
    }
}
