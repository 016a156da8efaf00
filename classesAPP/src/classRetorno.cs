/*
 * Carries the result of an API call: an error flag with technical and friendly messages, and one
 * member for each kind of payload the calls can return. In the code shown,
 * classControleHorasDadosHoras reads only lstControleHorasDadosHoras from it, through the
 * completion event's objclassRetorno.
 */
using System.Collections.Generic;

namespace classesAPP
{
    public class classRetorno
    {
        /// <summary>
        /// Lists and objects start as null, unlike the two message strings at the end, so check
        /// them before use.
        /// </summary>
        public bool error;
        public classClientes objCliente;
        public List<classFiliais> lstFiliais;
        public List<classMercadorias> lstMercadorias;
        public List<classExtratoFidelidade> lstExtratoFidelidade;
        public List<classChatClientes> lstChatClientes;
        public List<classListaMercadorias> lstListaComprasMercadorias;
        public List<classListaCompras> lstListaCompras;
        public List<classListaCompartilhamentos> lstListaCompartilhamentos;
        public List<classPedidosComprasApp> lstPedidosComprasApp;
        public List<classPedidosComprasAppMercadorias> lstPedidosComprasAppMercadorias;
        /// <summary>
        /// A nested list: each inner list holds classPedidosComprasAppMercadorias items.
        /// </summary>
        public List<List<classPedidosComprasAppMercadorias>> lstMultiplosPedidosComprasAppMercadorias;
        public List<classEstruturasMercadorias> lstEstInt;
        public List<classClientesEnderecoEntregas> lstClientesEnderecoEntregas;
        public List<classFechamentoPedidoCompras> lstFechamentoPedidoCompras;
        public List<classClientesCartoes> lstClienteCartoes;
        public List<classPedidosComprasAppStatus> lstPedidosComprasAppStatus;
        public List<classHorariosEntregas> lstHorariosEntregas;
        public List<classSugestoes> lstSugestoes;
        public classFiltrosAPP objFiltrosApp;
        /// <summary>
        /// A plain int, so it reads 0 when unset.
        /// </summary>
        public int filialDefault;
        public List<classClientes> lstClientes;
        public List<classVendedor> lstvendedor;
        public List<classEspera> lstEspera;
        public List<classImagemCarrossel> lstImgCarrosel;
        public List<classRegrasUsuariosHabilitadas> lstRegrasHabilitadas;
        public classUsuarios objUsuario;
        public List<classTabelaPrecos> lstTabelasPrecos;
        public List<classFabricante> lstFabricante;
        public List<classEstoqueMercadorias> lstEstoqueMercadorias;
        public List<classEsperaItem> lstEsperaItem;
        public List<classEsperaFinalizado> lstEsperaFinalizado;
        public List<classEstatisticasVenda> lstEstatisticaVenda;
        public List<classEstatisticaCPCR> lstEstatisticaCPCR;
        public List<classEstatisticaProdutos> lstEstatisticaProdutos;
        public classControleHorasUsuario objControleHorasUsuario;
        public List<classControleHorasGrupoEconomico> lstControlehorasGrupoEconomico;
        public List<classControleHorasDadosHoras> lstControleHorasDadosHoras;
        public List<classFormasPagamentosApp> lstFormasPagamentosApp;
        public List<classBox> lstBox;
        public List<classBoxContagem> lstBoxContagem;
        public classBoxContagem objListaBoxContagem;
        public List<classBoxContagemMercadorias> lstBoxContagemMercadorias;
        /// <summary>
        /// False when unset.
        /// </summary>
        public bool existePedidoComprasPendenteSeparacao;
        public string messageUltimoUsuarioSeparouMercadoria;
        public string stringConexaoMultiBanco;
        public List<classFichas> lstFichas;
        public List<classPreVenda> lstPreVendas;
        public List<classGrupoLanchonete> lstGrupoLanchonete;
        public classPreVenda objPreVenda;
        public List<classFilialPorUsuario> lstFilialPorUsuarios;
        public classItem objItem;
        public List<classVendedorRota> lstVendedorRotas;
        public List<classVendedorRotaClienteNaoPedidoMotivo> lstVendedorRotaClienteNaoPedidoMotivos;
        public List<classPedidosFabricaEvrozo> lstPedidosFabricaEvrozo;
        public classPedidosFabricaEvrozo objPedidosFabricaEvrozo;
        public List<classValoresEntregasAPPMunicipios> lstValoresEntregasAPPMunicipios;
        /// <summary>
        /// Both messages start as empty strings, so an unset message reads as empty rather than
        /// null.
        /// </summary>
        public string messageError = string.Empty;
        public string messageErroAmigavel = string.Empty;
    }
}
