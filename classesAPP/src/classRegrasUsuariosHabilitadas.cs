/*
 * Keeps a local SQLite table of enabled rule codes and asks a remote service for them. Each
 * instance of the table-mapped class is both one row (filial, usuario, cd_regra) and the gateway
 * that creates, fills, clears and queries that table through the connection it takes at
 * construction. The local methods return a success flag and leave any exception message in erro
 * instead of throwing. The remote methods hand the work to a new classComunicacao and report back
 * only through onClassRegrasHabilitadasCompleted, whose arguments carry either the fetched rule
 * list or the error texts. The nested enum gives names to the integer rule codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace classesAPP
{
    /// <summary>
    /// sqlite-net maps this class to tblRegrasHabilidatas, and the public int properties with both
    /// getter and setter (filial, cd_regra, usuario) become its columns. No member has a
    /// primary-key or unique attribute, so the table accepts any number of identical rows.
    /// </summary>
    [Table("tblRegrasHabilidatas")]
    public class classRegrasUsuariosHabilitadas
    {
        /// <summary>
        /// Arguments of onClassRegrasHabilitadasCompleted. An instance describes either a failure
        /// (erro true, both message texts, null list) or a success (erro false, empty messages, the
        /// list taken from the communication result). The completion handler at the end of the
        /// outer class is the only place shown that builds one.
        /// </summary>
        public class classRegrasUsuariosHabilitadasEventArgs : EventArgs
        {
            /// <summary>
            /// The single constructor assigns all four fields, so a handler never sees these
            /// initial values unless a setter later puts them back.
            /// </summary>
            private bool _erro = false;
            private string _strErro = string.Empty;
            private string _strErroAmigavel = string.Empty;
            private List<classRegrasUsuariosHabilitadas> _lstRegrasHabilitadas = null;

            /// <summary>
            /// Subscribers should branch on this flag first, because the other three members only
            /// hold meaningful data for one of its two values.
            /// </summary>
            public bool erro { get => _erro; set => _erro = value; }
            /// <summary>
            /// messageError takes the communication layer's messageError and messageErrorAmigavel
            /// takes its mensagemErroAmigavel. Both are String.Empty on success.
            /// </summary>
            public string messageError { get => _strErro; set => _strErro = value; }
            public string messageErrorAmigavel { get => _strErroAmigavel; set => _strErroAmigavel = value; }
            /// <summary>
            /// Null whenever erro is true, so check erro before iterating. On success the list is
            /// passed through exactly as the communication result held it, with no null or empty
            /// check here.
            /// </summary>
            public List<classRegrasUsuariosHabilitadas> lstRegrasHabilitadas { get => _lstRegrasHabilitadas; set => _lstRegrasHabilitadas = value; }

            /// <summary>
            /// The parameters are the flag, the technical message, the second message, then the
            /// list. Swapping the two strings still compiles because both are string.
            /// </summary>
            public classRegrasUsuariosHabilitadasEventArgs(bool erro_,string strErro_,string _strErroAmigavel_, List<classRegrasUsuariosHabilitadas> _lstRegrasHabilitadas_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _strErroAmigavel = _strErroAmigavel_;
                _lstRegrasHabilitadas = _lstRegrasHabilitadas_;
            }
        }


        /// <summary>
        /// Named integer rule codes. A member without an initializer takes the previous member's
        /// value plus one, so adding or removing a member shifts every implicit value after it, up
        /// to the next explicit one. Any int code saved earlier would then map to a different
        /// member. Several explicit initializers leave gaps or restart the count, and declaration
        /// order is not numeric order.
        /// </summary>
        public enum enumRegrasAcesso
        {
            /// <summary>
            /// Numbering starts at 1, so 0 (the value of default(enumRegrasAcesso), or of an unset
            /// int cast to this enum) names no member. Counting on from here,
            /// FaturamentoTransferenciaAlterarStatus closes this first run at 219.
            /// </summary>
            EntregasMenuCadastro = 1,
            EntregasMenuCarregamento,
            EntregasMenuFinalização,
            RegrasMenuRegras,
            EntregasCadastroSalvar,
            EntregasCadastroExcluir,
            EntregasCadastroEditar,
            EntregasCadastroImprimir,
            EntregasCadastroTrocarFilial,
            EntregasCarregamentoTrocarFilial,
            EntregasCarregamentoCarregar,
            EntregasFinalizacaoImprimir,
            EntregasFinalizacaoFinalizar,
            EntregasFinalizacaoAlterarStatus,
            CadastroEstruturaMenu,
            CadastroEstrururaSalvar,
            CadastroEstruturaExcluir,
            CadastroEstruturaAlterar,
            CadastroFornecedorMenu,
            CadastroFornecedorSalvar,
            CadastroFornecedorExcluir,
            CadastroFornecedorAlterar,
            CadastroEstruturaInternetMenu,
            CadastroEstruturaInternetSalvar,
            CadastroEstruturaInternetExcluir,
            CadastroEstruturaInternetAlterar,
            CadastroCompradorMenu,
            CadastroCompradorSalvar,
            CadastroCompradorExcluir,
            CadastroCompradorAlterar,
            CadastroConvenioMenu,
            CadastroConvenioSalvar,
            CadastroConvenioExcluir,
            CadastroConvenioAlterar,
            CadastroVendedorMenu,
            CadastroVendedorSalvar,
            CadastroVendedorExcluir,
            CadastroVendedorAlterar,
            CadastroClientesMenu,
            CadastroClientesSalvar,
            CadastroClientesExcluir,
            CadastroClientesAlterar,
            ConvenioMenu,
            ConvenioAlterarFilial,
            ConvenioBaixarConvenio,
            ConvenioAlterarJuros,
            BoletosMenu,
            BoletosAlterarFilial,
            BoletosGerarBoleto,
            RemessaMenu,
            RemessaAlterarFilial,
            RemessaGerar,
            RetornoBancoMenu,
            RetornoBancoprocessar,
            NotasCuponsMenu,
            NotasCuponsNovo,
            NotasCuponsGerarXML,
            NotasCuponsAlterarFilial,
            AdministracaoAlterarSenhaMenu,
            EntregasFinalizacaoAlterarFilial,
            LoginAcesso,
            CadastroGrupoBalancaMenu,
            CadastroGrupoBalancaSalvar,
            CadastroGrupoBalancaExcluir,
            CadastroGrupoBalancaAlterar,
            CadastroTaraBalancaMenu,
            CadastroTaraBalancaSalvar,
            CadastroTaraBalancaExcluir,
            CadastroTaraBalancaAlterar,
            CadastroServicoMenu,
            CadastroServicoSalvar,
            CadastroServicoExcluir,
            CadastroServicoAlterar,
            CadastroECFMenu,
            CadastroECFSalvar,
            CadastroECFExcluir,
            CadastroECFAlterar,
            CadastroECFAlterarFilial,
            CadastroSituacaoFiscalMenu,
            CadastroSituacaoFiscalSalvar,
            CadastroSituacaoFiscalExcluir,
            CadastroSituacaoFiscalAlterar,
            CadastroSituacaoFiscalImportar,
            CadastroHistoricoCaixaMenu,
            CadastroHistoricoCaixaSalvar,
            CadastroHistoricoCaixaExcluir,
            CadastroHistoricoCaixaAlterar,
            CadastroOperadorCaixaMenu,
            CadastroOperadorCaixaSalvar,
            CadastroOperadorCaixaExcluir,
            CadastroOperadorCaixaAlterar,
            CadastroPlanoContasMenu,
            CadastroPlanoContasSalvar,
            CadastroPlanoContasExcluir,
            CadastroPlanoContasAlterar,
            CadastroNCMMenu,
            CadastroNCMSalvar,
            CadastroNCMExcluir,
            CadastroNCMAlterar,
            CadastroLocalPagamentoMenu,
            CadastroLocalPagamentoSalvar,
            CadastroLocalPagamentoExcluir,
            CadastroLocalPagamentoAlterar,
            CadastroCFOPMenu,
            CadastroCFOPSalvar,
            CadastroCFOPExcluir,
            CadastroCFOPAlterar,
            CadastroFormaRecebimentoMenu,
            CadastroFormaRecebimentoSalvar,
            CadastroFormaRecebimentoExcluir,
            CadastroFormaRecebimentoAlterar,
            CadastroInfNutriMenu,
            CadastroInfNutriSalvar,
            CadastroInfNutriExcluir,
            CadastroInfNutriAlterar,
            CadastroMercadoriasNoFornecedorMenu,
            CadastroMercadoriasNoFornecedorSalvar,
            CadastroMercadoriasNoFornecedorExcluir,
            CadastroMercadoriasNoFornecedorAlterar,
            CadastroCSTPisCofinsMenu,
            CadastroCSTPisCofinsSalvar,
            CadastroCSTPisCofinsExcluir,
            CadastroCSTPisCofinsAlterar,
            CadastroCadernosPisCofinsMenu,
            CadastroCadernosPisCofinsSalvar,
            CadastroCadernosPisCofinsExcluir,
            CadastroCadernosPisCofinsAlterar,
            CadastroTabelaCST04Menu,
            CadastroTabelaCST04Salvar,
            CadastroTabelaCST04Excluir,
            CadastroTabelaCST04Alterar,
            CadastroTabelaCST05Menu,
            CadastroTabelaCST05Salvar,
            CadastroTabelaCST05Excluir,
            CadastroTabelaCST05Alterar,
            CadastroTabelaCST06Menu,
            CadastroTabelaCST06Salvar,
            CadastroTabelaCST06Excluir,
            CadastroTabelaCST06Alterar,
            CadastroCodigoComumMenu,
            CadastroCodigoComumSalvar,
            CadastroCodigoComumExcluir,
            CadastroCodigoComumAlterar,
            CadastroUsuariosMenu,
            CadastroUsuariosSalvar,
            CadastroUsuariosExcluir,
            CadastroUsuariosAlterar,
            CadastroMercadoriasMenu,
            CadastroMercadoriasSalvar,
            CadastroMercadoriasExcluir,
            CadastroMercadoriasAlterar,
            CadastroFiliaisMenu,
            CadastroFiliaisSalvar,
            CadastroFiliaisExcluir,
            CadastroFiliaisAlterar,
            AdministracaoMacros,
            MercadoriasAlteracaoPrecosMenu,
            MercadoriasAlteracaoPrecosAlterarFilial,
            MercadoriasAlteracaoPrecosAlterar,
            CadastroMercadoriasPorFilialMenu,
            CadastroMercadoriasPorFilialSalvar,
            CadastroMercadoriasPorFilialExcluir,
            CadastroMercadoriasPorFilialAlterar,
            CadastroMercadoriasPorFilialAlterarFilial,
            FiscalLivrodeEntradasMenu,
            FiscalLivrodeEntradasSalvar,
            FiscalLivrodeEntradasEstornar,
            FiscalLivrodeEntradasAlterar,
            FiscalLivrodeEntradasAlterarFilial,
            FiscalLivrodeSaidasMenu,
            FiscalLivrodeSaidasSalvar,
            FiscalLivrodeSaidasExcluir,
            FiscalLivrodeSaidasAlterar,
            FiscalLivrodeSaidasAlterarFilial,
            MercadoriasPedidosMenu,
            MercadoriasPedidosSalvar,
            MercadoriasPedidosExcluir,
            MercadoriasPedidosAlterar,
            MercadoriasPedidosAlterarFilial,
            MercadoriasPedidosAlterarForaPeriodoTrabalho,
            FiscalLivrodeEntradasAlterarForaPeriodoTrabalho,
            FiscalLivrodeSaidasAlterarForaPeriodoTrabalho,
            MercadoriasPedidosAlterarTributacao,
            ComprasPedidosMenu,
            ComprasPedidosSalvar,
            ComprasPedidosExcluir,
            ComprasPedidosAlterar,
            ComprasPedidosAlterarFilial,
            ComprasPedidosAlterarTributacao,
            ImportarXMLMenu,
            MercadoriasRecebimentoPedidosMenu,
            MercadoriasRecebimentoPedidosSalvar,
            MercadoriasRecebimentoPedidosAlterar,
            MercadoriasRecebimentoPedidosAlterarFilial,
            MercadoriasAprovacaoPrecosMenu,
            MercadoriasAprovacaoPrecosAlterarFilial,
            MercadoriasAprovacaoPrecosAprovarPrecos,
            MercadoriasAprovacaoPrecosConfirmarAlteracao,
            ContasPagarMenu,
            ContasPagarAlterarFilial,
            ContasPagarAlterarBloqueados,
            ContasPagarAlterarLiberados,
            ContasPagarBaixarTitulos,
            ContasPagarLiberarTitulos,
            ContasPagarExcluirBloqueados,
            ContasPagarExcluirLiberados,
            ContasPagarNovoLancamento,
            FaturamentoMonitoramentoNFeMenu,
            FaturamentoMonitoramentoNFeAlterarFilial,
            FaturamentoMonitoramentoNFeCancelarNFe,
            FaturamentoMonitoramentoNFeEnviarEmail,
            FaturamentoMonitoramentoNFeImprimirDANFE,
            FaturamentoMonitoramentoNFeGerarXML,
            FaturamentoCartaCorrecaoMenu,
            FaturamentoTransferenciaMenu,
            FaturamentoTransferenciaNovoLancamento,
            FaturamentoTransferenciaAlterarAberto,
            FaturamentoTransferenciaAlterarEmConferencia,
            FaturamentoTransferenciaAlterarStatus,
            /// <summary>
            /// The explicit 221 skips 220. The next member is pinned to 223, which skips 222, and
            /// counting resumes from there, so FaturamentoPedidosClienteMenu is 224.
            /// </summary>
            FaturamentoTransferenciaExcluir = 221,
            FaturamentoTransferenciaConfirmarTransferencia = 223,
            FaturamentoPedidosClienteMenu,
            FaturamentoPedidosClienteAlterarFilial,
            FaturamentoPedidosClienteNovoLancamento,
            FaturamentoPedidosClienteEditarBloqueado,
            FaturamentoPedidosClienteEditarLiberado,
            FaturamentoPedidosClienteExcluirBloqueado,
            FaturamentoPedidosClienteExcluirLiberado,
            FaturamentoPedidosClienteLiberar,
            FaturamentoPedidosClienteFaturar,
            ManutencaoConsolidacaoVendasMenu,
            ManutencaoConsolidacaoVendasAlterarFilial,
            ManutencaoFlashVendasMenu,
            ManutencaoFlashVendasAlterarFilial,
            ContasReceberTitulosAbertosMenu,
            ContasReceberTitulosAbertosAlterarFilial,
            ContasReceberTitulosAbertosAlterarBloqueados,
            ContasReceberTitulosAbertosAlterarLiberados,
            ContasReceberTitulosAbertosBaixarTitulos,
            ContasReceberTitulosAbertosLiberarTitulos,
            ContasReceberTitulosAbertosExcluirBloqueados,
            ContasReceberTitulosAbertosExcluirLiberados,
            ContasReceberTitulosAbertosNovoLancamento,
            ContasReceberTitulosLiquidadosMenu,
            ContasReceberTitulosLiquidadosAlterarFilial,
            ContasReceberTitulosLiquidadosEstornar,
            ContasReceberTitulosAbertosAlterarTipodeTitulos,
            ContasPagarTitulosAbertosAlterarTipodeTitulos,
            ContasPagarTitulosLiquidadosMenu,
            ContasPagarTitulosLiquidadosAlterarFilial,
            ContasPagarTitulosLiquidadosEstornar,
            FinanceiroListaNegraMenu,
            FinanceiroListaNegraInserir,
            FinanceiroListaNegraAlterar,
            FinanceiroListaNegraExcluir,
            MercadoriasInventarioMenu,
            MercadoriasInventarioNovo,
            MercadoriasInventarioAlterar,
            MercadoriasInventarioExcluir,
            MercadoriasInventarioImportarColetor,
            MercadoriasInventarioPrepararDivergencias,
            MercadoriasInventarioGravarContagem,
            MercadoriasInventarioExcluirContagem,
            MercadoriasInventarioAlterarFilial,
            FinanceiroCaixaDiarioRazaoMenu,
            FinanceiroCaixaDiarioRazaoNovo,
            FinanceiroCaixaDiarioRazaoAlterarFilial,
            MercadoriasAcertaEstoqueMenu,
            MercadoriasAcertaEstoqueNovo,
            MercadoriasAcertaEstoqueAlterarFilial,
            MercadoriasAcertaEstoqueExcluirDatabase,
            FaturamentoNFEntradaMenu,
            FaturamentoNFEntradaAlterarFilial,
            FaturamentoNFEntradaNovoLancamento,
            FaturamentoNFEntradaEditarBloqueado,
            FaturamentoNFEntradaEditarLiberado,
            FaturamentoNFEntradaExcluirBloqueado,
            FaturamentoNFEntradaExcluirLiberado,
            FaturamentoNFEntradaLiberar,
            FaturamentoNFEntradaFaturar,
            MercadoriasTrocasMenu,
            MercadoriasTrocasAlterarFilial,
            MercadoriasTrocasNovoLancamento,
            MercadoriasTrocasEditar,
            MercadoriasTrocasExcluir,
            MercadoriasTrocasImportarColetor,
            MercadoriasTrocasGerarPedido,
            MercadoriasAvariasMenu,
            MercadoriasAvariasAlterarFilial,
            MercadoriasAvariasNovoLancamento,
            MercadoriasAvariasEditar,
            MercadoriasAvariasExcluir,
            MercadoriasAvariasImportarColetor,
            MercadoriasAvariasGerarPedido,
            MercadoriasMovimentaEstoqueMenu,
            MercadoriasMovimentaEstoqueAlterarFilial,
            MercadoriasMovimentaEstoqueNovoLancamento,
            FinanceiroFechamentoCaixaMenu,
            FinanceiroFechamentoCaixaAlterarFilial,
            FinanceiroFechamentoCaixaNovoLancamento,
            FinanceiroFechamentoCaixaEditar,
            FinanceiroFechamentoCaixaExcluir,
            FinanceiroFechamentoCaixaExcluirLancamentoCartoes,
            FinanceiroFechamentoCaixaEnquadrarCartoes,
            FinanceiroFechamentoCaixaAlterarEnquadramentoCartoes,
            CadastroFormaRecebimentoAlterarBins,
            CadastroFormaRecebimentoBinsSalvar,
            CadastroFormaRecebimentoBinsAlterar,
            CadastroFormaRecebimentoBinsExcluir,
            ManutencaoCargaColetorDadosMenu,
            ManutencaoCargaColetorDadosAlterarFilial,
            ManutencaoCargaBalancaMenu,
            ManutencaoCargaBalancaAlterarFilial,
            FinanceiroFechamentoCaixaGerarMapaResumo,
            FiscalMapaResumoMenu,
            FiscalMapaResumoAlterarFilial,
            FiscalMapaResumoExcluir,
            ComprasPrePedidoComprasMenu,
            MetasDistribuicaoSemanaMenu,
            ComprasPrePedidoComprasComprarTodasFiliais,
            ComprasPrePedidoComprasExcluir,
            ComprasPrePedidoComprasEditarAberto,
            ComprasPrePedidoComprasEditarAprovado,
            ComprasPrePedidoComprasAprovar,
            ComprasPrePedidoComprasGerarPedido,
            ComprasPrePedidoComprasNovoLancamento,
            MetasDistribuicaoSemanaExcluir,
            MetasDistribuicaoSemanaEditar,
            MetasDistribuicaoSemanaNovoLancamento,
            MetasDistribuicaoSemanaAlterarFilial,
            MetasMetasGruposMenu,
            MetasMetasGruposSalvar,
            MetasMetasGruposAlterar,
            MetasMetasGruposExcluir,
            MetasMetasGruposAlterarFilial,
            MetasMetasPorGrupoMenu,
            MetasMetasPorGrupoSalvar,
            MetasMetasPorGrupoAlterar,
            MetasMetasPorGrupoExcluir,
            MetasMetasPorGrupoAlterarFilial,
            MetasMetasPorGrupoAlterarValor,
            MetasMetasPorDiaMenu,
            MetasMetasPorDiaSalvar,
            MetasMetasPorDiaAlterar,
            MetasMetasPorDiaExcluir,
            MetasMetasPorDiaAlterarFilial,
            MetasMetasPorGrupoGerarMetaPorValor,
            MetasMetasPorGrupoGerarMetaPorAnalise,
            MetasApresentacaoAcessoTile,
            MetasMetasPorDiaDecisaoMetaPorDia,
            FaturamentoCartaCorrecaoAlterarFilial,
            CadastroUsuariosExternosMenu,
            CadastroUsuariosExternosSalvar,
            CadastroUsuariosExternosAlterar,
            CadastroUsuariosExternosExcluir,
            ComprasCotacaoComprasAdministracaoMenu,
            ComprasCotacaoComprasAdministracaoExcluir,
            ComprasCotacaoComprasAdministracaoAlterarStatus,
            ComprasCotacaoComprasAdministracaoNovoLancamento,
            ComprasCotacaoComprasVencedoresMenu,
            ComprasCotacaoComprasVencedoresAlterarStatus,
            ComprasCotacaoComprasVencedoresSelecionarVencedores,
            ComprasCotacaoComprasPedidosMenu,
            ComprasCotacaoComprasPedidosGerarPedidos,
            ComprasCotacaoComprasAdministracaoAlterar,
            ComprasComprasAssociadosMenu,
            ComprasComprasAssociadosExcluir,
            ComprasComprasAssociadosAlterarStatus,
            ComprasComprasAssociadosNovoLancamento,
            ComprasComprasAssociadosAlterar,
            ComprasCotacaoComprasPedidosGerarPedidosTodasFiliais,
            InformacoesMercadoriasMenu,
            InformacoesMercadoriasAlterarFiliais,
            FiscalSpedFiscalMenu,
            FiscalSpedFiscalAlterarFilial,
            FiscalSpedContribuicoesMenu,
            FiscalSpedContribuicoesAlterarFilial,
            CadastroComputadoresMenu,
            CadastroComputadoresExcluir,
            CadastroComputadoresSalvar,
            CadastroComputadoresAlterar,
            FiscalSintegraMenu,
            FiscalSintegraAlterarFilial,
            ManutencaoImportarTabelaIBPTMenu,
            ManutencaoImportarTabelaIBPTAlterarFilial,
            CadastroAgendaMenu,
            CadastroAgendaSalvar,
            CadastroAgendaExcluir,
            CadastroAgendaAlterar,
            CadastroFuncionariosMenu,
            CadastroFuncionariosSalvar,
            CadastroFuncionariosExcluir,
            CadastroFuncionariosAlterar,
            ManutencaoControleSistemaMenu,
            ManutencaoControleSistemaAlterar,
            ContasPagarTitulosAbertosRecibo,
            MercadoriasPedidosExcluirMercadoriasXML,
            /// <summary>
            /// This 400 equals what counting would give after
            /// MercadoriasPedidosExcluirMercadoriasXML (399), so it pins the value without opening
            /// a gap.
            /// </summary>
            CadastroDepositosMenu = 400,
            FiscalInventarioFiscalMenu,
            CadastroContratoComercialMenu,
            CadastroContratoComercialNovo,
            CadastroContratoComercialEditarBloqueado,
            CadastroContratoComercialEditarLiberado,
            CadastroContratoComercialExcluir,
            FaturamentoNotasCuponsDevolucaoMenu,
            FaturamentoNotasCuponsDevolucaoAlterarFilial,
            MercadoriasAnaliseRentabilidadeMenu,
            MercadoriasAnaliseRentabilidadeAlterarFilial,
            ComprasCotacaoComprasPedidosGerarPedidosCompra,
            ComprasCotacaoComprasPedidosGerarPedidosAssociados,
            FinanceiroResultadoFinanceiroMenu,
            FinanceiroResultadoFinanceiroAlterarFilial,
            FiscalApuracaoICMSMenu,
            FiscalApuracaoICMSAlterarFilial,
            MercadoriasAvariasMovimentacaoAvaria,
            MercadoriasAlteracaoPrecosRetirarPromocaoVencida,
            CadastroInformacoesComplementaresItemMenu,
            CadastroInformacoesComplementaresItemSalvar,
            CadastroInformacoesComplementaresItemExcluir,
            CadastroInformacoesComplementaresItemAlterar,
            DepositoMovimentacaoMenu,
            DepositoMovimentacaoAlterarFilial,
            DepositoMovimentacaoNovo,
            DepositoMovimentacaoExcluir,
            DepositoMovimentacaoAlterar,
            InformacaoesMercadoriasProcurarMercadorias,
            MercadoriasRecebimentoPedidosAtualizaLivroEntrada,
            MercadoriasAlteracaoPrecosSimulaCustos,
            MercadoriasAlteracaoPrecosAlteraCustos,
            FaturamentoPedidosClientePermiteFaturarBloqueado,
            FaturamentoTransferenciaAlterarFilialOrigem,
            FaturamentoTransferenciaAlterarFilialDestino,
            FinanceiroCaixaDiarioRazaoExcluir,
            FinanceiroCaixaDiarioRazaoAlterarForaPeriodoTrabalho,
            ManutencaoTabelaIcmsrMenu,
            MercadoriasAlteracaoPrecosRegrasPreco,
            FaturamentoNFComplementodeICMSMenu,
            FaturamentoNFComplementodeICMSAlterarFilial,
            FaturamentoPedidosClientePermiteLancarIPI,
            ComprasAssociadosDisponibilidadeEstoqueAoAssociadoMenuPedidos,
            ComprasAssociadosDisponibilidadeEstoqueAoAssociadoAlterarFilial,
            /// <summary>
            /// Same case as above: 444 matches the implicit successor of the previous member (443).
            /// </summary>
            CadastroMercadoriasAlterarControle = 444,
            ComprasAnaliseConcorrentesCadastroMenu,
            ComprasAnaliseConcorrentesCadastroSalvar,
            ComprasAnaliseConcorrentesCadastroAlterar,
            ComprasAnaliseConcorrentesCadastroExcluir,
            ComprasAnaliseConcorrentesAdministracaoMenu,
            ComprasAnaliseConcorrentesAdministracaoNovo,
            ComprasAnaliseConcorrentesAdministracaoExcluir,
            ComprasComprasAssociadosExcluirPorFornecedor,
            ComprasComprasAssociadosEditarPorFornecedor,
            PlanoContabilCadastroMenu,
            CadastroHistoricosContabilMenu,
            ContabilLancamentosContabeisMenu,
            ContabilDREMenu,
            FaturamentoPedidosEditarPagamento,
            CadastroMercadoriasPorFilialExcluirTributacao,
            MercadoriasProducaoEstoqueMenu,
            MercadoriasProducaoEstoqueExcluir,
            MercadoriasProducaoEstoqueAlterarFilial,
            ComprasComprasAssociadosPedidoViaNucleoMenu,
            ComprasComprasAssociadosPedidoViaNucleoExcluir,
            ContasReceberTitulosAbertosConciliacaoCartao,
            MercadoriasMovimentaDepositosMenu,
            MercadoriasMovimentaDepositosNovo,
            MercadoriasMovimentaDepositosAlterar,
            MercadoriasMovimentaDepositosExcluir,
            MercadoriasMovimentaDepositosAlterarFilial,
            FaturamentoCarregamentoMenu,
            FaturamentoCarregamentoNovo,
            FaturamentoCarregamentoAlterar,
            FaturamentoCarregamentoExcluir,
            FaturamentoCarregamentoFaturar,
            FaturamentoCancelamentoExtemporaneoMenu,
            ComprasAssociadosEstoqueAssociadoMenu,
            /// <summary>
            /// Pinned to 488 while the previous member, ComprasAssociadosEstoqueAssociadoMenu, is
            /// 477. Codes 478 to 487 therefore belong to no member.
            /// </summary>
            CadastrodePrazosMenu = 488,
            ContasPagarTitulosAbertosPorFornecedorMenu,
            ContasPagarTitulosAbertosPorFornecedorAlterarFilial,
            ContasPagarTitulosAbertosPorFornecedorBaixar,
            CadastroFornecedorAdiantamentoIncluir,
            CadastroFornecedorAdiantamentoExcluir,
            CadastroClientesAnteciapcaoIncluir,
            CadastroClientesAntecipacaoExcluir,
            ContasReceberTitulosAbertosPorClienteMenu,
            ContasReceberTitulosAbertosPorClienteAlterarFilial,
            ContasReceberTitulosAbertosPorClienteBaixar,
            ContabilRazaoMenu,
            ContabilDiarioMenu,
            ContabilBalanceteMenu,
            ComprasComprasAssociadosPedidoViaNucleoDesmembrar,
            ContasPagarTitulosAbertosAlterarLocalPagamento,
            ComprasComprasAssociadosPedidoViaNucleoEditar,
            ImportarXMLAlterarManifesto,
            CadastroFornecedorControleComercialIncluirCreditoManual,
            CadastroFornecedorControleComercialIncluirDebitoManual,
            CadastroFornecedorControleComercialExcluir,
            ComprasAssociadosDisponibilidadeEstoqueAoAssociadoMenuMercadorias,
            ConvenioAlterarDesconto,
            ContasPagarTitulosAbertosPorLocalPagamentoMenu,
            ContasPagarTitulosAbertosPorLocalPagamentoAlterarFilial,
            ContasPagarTitulosAbertosPorLocalPagamentoBaixar,
            MercadoriasPedidosAlterarPedidoCancelado,
            ContabilConliacaoContabilMenu,
            ContabilConliacaoContabilAlterarFilial,
            ManutencaoCargaGeralWMSMenu,
            StarFerramentasAuxiliaresPreVendaMenu,
            StarFerramentasAuxiliaresPreVendaIncluir,
            StarFerramentasAuxiliaresPreVendaExcluir,
            StarFerramentasAuxiliaresPreVendaAlterarValorUnitario,
            ContabilBalancoPatrimonialMenu,
            StarFerramentasAuxiliaresEtiquetasListarEstoque,
            ContabilNotasExplicativasMenu,
            ContabilSpedECDMenu,
            MercadoriasPedidosExcluirMercadoriasdoPedido,
            ComprasPedidosExcluirMercadoriasdoPedido,
            ComprasComprasAssociadosCopiarCompraAssociado,
            ComprasComprasAssociadosPedidoDiretoAvulso,
            ComprasComprasAssociadosAlterarDadosComerciaisMercadorias,
            FaturamentoPedidosAtualizaLivro,
            ManutencaoNumeracaoSistemaMenu,
            ManutencaoNumeracaoSistemaAlterar,
            GrupoEconomicoMenu,
            ContabilSPEDECFMenu,
            /// <summary>
            /// 536 again equals the implicit successor of ContabilSPEDECFMenu (535), so no gap
            /// appears here.
            /// </summary>
            ProgramaFidelidadeMenuMercadorias = 536,
            ProgramaFidelidadeMenuExtrato,
            ProgramaFidelidadeExtratoResgateEstrelas,
            ProgramaFidelidadeExtratoNovoRegistroAvulso,
            ProgramaFidelidadeExtratoAlterarRegistroAvulso,
            ProgramaFidelidadeExtratoExcluirRegistroAvulso,
            ProgramaFidelidadeExtratoImprimirCupom,
            ProgramaFidelidadeExtratoReImprimirCupom,
            ProgramaFidelidadeExtratoCadastrarCupomFidelidade,
            CadastroClientesAlterarSenhaPortalFidelidade,
            ContasAReceberTitulosEmAbertoDesmembrarCartoes,
            MercadoriasAlteracaoPrecosCadastrarEncartes,
            MercadoriasAlteracaoPrecosAplicarEncartes,
            CadastroTabelaCST09Menu,
            CadastroTabelaCST09Salvar,
            CadastroTabelaCST09Excluir,
            CadastroTabelaCST09Alterar,
            MercadoriasTrocasLotesMenu,
            MercadoriasTrocasLotesAlterarFilial,
            MercadoriasTrocasLotesNovoLote,
            MercadoriasTrocasLotesEditar,
            MercadoriasTrocasLotesExcluir,
            MercadoriasTrocasLotesGerarPedido,
            CadastroMercadoriasAlterarImagem,
            CadastroMercadoriasAlterarBarras,
            ContasReceberTitulosAbertosLancarCaixaDiario,
            MercadoriasPedidosCadastrarMercadoriasUsoConsumoXML,
            StarFerramentasAuxiliaresOperadoresCaixaMenu,
            ManutencaoAlertaFiscalMenu,
            ManutencaoEDIRelacionamentoMercadoriasMenu,
            CadastroFabricantesMenu,
            CadastroFabricantesInserir,
            CadastroFabricantesAlterar,
            CadastroFabricantesExcluir,
            CadastroFormaPagamentoPDVMenu,
            CadastroFormaPagamentoPDVInserir,
            CadastroFormaPagamentoPDVAlterar,
            CadastroFormaPagamentoPDVExcluir,
            FaturamentoPedidosClienteBalcaoMenu,
            FaturamentoPedidosClienteBalcaoAlterarFilial,
            FaturamentoPedidosClienteBalcaoEditarBloqueado,
            FaturamentoPedidosClienteBalcaoEditarLiberado,
            FaturamentoPedidosClienteBalcaoExcluirBloqueado,
            FaturamentoPedidosClienteBalcaoExcluirLiberado,
            FaturamentoPedidosClienteBalcaoLiberarPedido,
            FaturamentoPedidosClienteBalcaoLiberarDesconto,
            FaturamentoPedidosClienteBalcaoAlterarVendedor,
            FaturamentoPedidosClienteBalcaoPermiteFaturarBloqueado,
            FaturamentoCTeMenu,
            FaturamentoCTeNovo,
            FaturamentoCTeCancelarCTe,
            FaturamentoCTeAlterarFilial,
            FaturamentoTransferenciaOcultarEstoque,
            StarFerramentasAuxiliaresCaixaMenu,
            InformacaoesMercadoriasExibirMargemTabelaPreco,
            StarFerramentasAuxiliaresExpedicaoMenu,
            AdministracaoRelatorios,
            CadastroOperadorLogisticoMenu,
            CadastroClientesNaoValidarCPFCNPJ,
            FaturamentoPedidosClienteBalcaoAlterarPrecoMaior,
            FaturamentoPedidosClienteBalcaoApresentarMargem,
            FaturamentoPedidosClienteBalcaoAlterarValorPedidoGeral,
            MercadoriasAprovacaoPrecosAlterarMargemCadastro,
            CadastroClientesAlterarTipoChequePreDatado,
            CadastroFuncionariosExibirDadosSalarios,
            FaturamentoPedidosAlterarVendedor,
            ManutencaoScannTechMenu,
            StarFerramentasAuxiliaresExpedicaoPedidoMenu,
            /// <summary>
            /// Jumps to 605 after StarFerramentasAuxiliaresExpedicaoPedidoMenu (603), leaving 604
            /// unused. The next member is pinned to 610, so 606 to 609 are unused as well.
            /// </summary>
            mobileConsultaMercadoria = 605,
            StarFerramentasAuxiliaresEstatisticasMenu = 610,
            StarFerramentasAuxiliaresEstatisticasFilial,
            /// <summary>
            /// Pinned to 614 after StarFerramentasAuxiliaresEstatisticasFilial (611), so 612 and
            /// 613 name nothing. This run then counts up to
            /// ComprasAssociadosMercadoriasSubstituirFornecedor at 619.
            /// </summary>
            CadastroClientesSincronismoTotalLocalNucleo = 614,
            CadastroClientesSincronismoTotalNucleoLocal,
            CadastroClientesSincronismoParcialNucleoLocal,
            MercadoriasAlteracaoSincronismoFidelidadeNucleoLocal,
            AnalisesEstatisticasNucleo,
            ComprasAssociadosMercadoriasSubstituirFornecedor,
            /// <summary>
            /// 621 skips 620. The next member, at 623, skips 622, and ManutencaoFGFMenu at 626
            /// skips 625.
            /// </summary>
            FaturamentoPedidosClientesFiltrarClientesVendedor = 621,
            ComprasPedidosAlterarStatusRecbtoMercadorias = 623,
            CadastroClientesCadastroCampanhasSMS,
            ManutencaoFGFMenu = 626,
            CadastroTipoTituloMenu,
            StarConcentradorRetornoPDVMenu,
            StarConcentradorRetornoPDVAlterarFilial,
            StarConcentradorCargaPDVMenu,
            StarConcentradorCargaPDVAlterarFilial,
            StarConcentradorCargaPDVAtualizaPDV,
            StarConcentradorCargaPDVAtualizaClientes,
            StarConcentradorCargaPDVCargaGeral,
            StarConcentradorCargaPDVCargaSeletiva,
            StarFerramentasAuxiliaresCaixaReimprimirNFCe,
            StarConcentradorCaixasMenu,
            StarConcentradorCaixasAlterarFilial,
            StarConcentradorCaixasAlterarRegras,
            /// <summary>
            /// Two members on one line, out of numeric order. StarConcentradorConfiguraPDV is 650,
            /// then chatClientes restarts the count at 640. The members that follow therefore take
            /// 641 and 642, below the 650 just declared.
            /// </summary>
            StarConcentradorConfiguraPDV = 650, chatClientes = 640,
            CadastroClientesCadastroCampanhasAPPFidelidade,
            StarRetaguardaMobileAndroidItensCotacaoColetor,
            /// <summary>
            /// Pinned to 649. The next member then drops back to 643, and that run counts through
            /// ContabilLancamentosContabeisModelosMenu at 648, stopping just short of 649 and 650,
            /// so no value repeats.
            /// </summary>
            StarRetaguardaMobileAndroidTrocaMercadoriaMobile=649,
            CadastroDeclaracaoEntregaMercadoriaMenu = 643,
            CadastroDeclaracaoEntregaMercadoriaInserir,
            CadastroDeclaracaoEntregaMercadoriaAlterar,
            CadastroDeclaracaoEntregaMercadoriaExcluir,
            ComprasAssociadosAdministracaoAlterarFilial,
            ContabilLancamentosContabeisModelosMenu,
            /// <summary>
            /// Starts at 651, just past StarConcentradorConfiguraPDV's 650, and this run covers 651
            /// to 656.
            /// </summary>
            ManutencaoMixFiscalMenu = 651,
            ManutencaoMixFiscalAlterarFilial,
            StarRetaguardaMobileAndroidImpressaoEtiquetaMobile,
            StarRetaguardaMobileAndroidMovimentaEstoqueMobile,
            StarConcentradorFormPagMenu,
            StarConcentradorFormPagAlterarFilial,
            /// <summary>
            /// 658 skips 657. The three members on the next line take 659, 660 and 661, and
            /// counting continues to CadastrosCorrocelImagensAppMenu at 666.
            /// </summary>
            Manutencao10KN = 658,
            CadastrosMercadoriasEstruturasAppMenu, CadastrosTiposFiltrosAppMenu, CadastrosAppRegrasEntregaBloqueioRegra1,
            CadastrosAppRegrasRetiradaBloqueioRegra1,
            ManutencaoResultate,
            StarFerramentasAuxiliaresCaixaAPPMenu,
            StarFerramentasAuxiliaresCaixaAPPReimprimirNFCe,
            CadastrosCorrocelImagensAppMenu,
            /// <summary>
            /// The explicit 675 after 666 leaves 667 to 674 unused. The last three members are each
            /// written out, as 675, 676 and 677.
            /// </summary>
            EstatisticaVendas = 675,
            EstatisticaPagarReceber = 676,
            EstatisticaProdutos = 677
        }

        /// <summary>
        /// Captured once in the constructor from classModulo.conexaoGeral and used by every local
        /// method. Assigning a new value to that source later does not reach an instance that
        /// already exists.
        /// </summary>
        private SQLiteConnection _conexao;

        /// <summary>
        /// Raised from the communication callback after both listar and verificarRegrasHabilitada,
        /// and the arguments do not say which call finished. It is invoked without a null check, so
        /// a subscriber must be attached before either call, or raising it throws
        /// NullReferenceException.
        /// </summary>
        public event EventHandler<classRegrasUsuariosHabilitadasEventArgs> onClassRegrasHabilitadasCompleted;

        /// <summary>
        /// Column values of one row. inserirRegistroLocal writes whatever these three hold at that
        /// moment, so set all of them first.
        /// </summary>
        public int filial { get; set; }
        public int cd_regra { get; set; }
        public int usuario { get; set; }

        /// <summary>
        /// Last exception message from a local database method. It is written only on failure and
        /// never cleared, so after a later success it still shows the old text. Read it only right
        /// after a call returned false.
        /// </summary>
        private string str_erro = string.Empty;

        /// <summary>
        /// Read-only view of str_erro. It has nothing to do with the erro flag of the event
        /// arguments, which reports remote failures.
        /// </summary>
        public string erro { get => str_erro; }

        /// <summary>
        /// classModulo.conexaoGeral must be assigned before construction. If it is null, each local
        /// method fails inside its try block and returns false with the exception message in erro.
        /// </summary>
        public classRegrasUsuariosHabilitadas()
        {
            _conexao = classModulo.conexaoGeral;
        }

        /// <summary>
        /// Returns true once the table exists. Failures are reported as false plus erro rather than
        /// as an exception.
        /// </summary>
        public Boolean criarTabela()
        {
            try
            {
                // sqlite-net issues a create-if-not-exists and adds any missing mapped columns, so
                // calling this on every start keeps the rows already stored.
                _conexao.CreateTable<classRegrasUsuariosHabilitadas>();

                return true;
            }
            catch (Exception e)
            {
                this.str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes one row from this instance's current properties. There is no existence check and
        /// the table has no key, so two calls with the same values store the same row twice.
        /// </summary>
        public Boolean inserirRegistroLocal()
        {
            try
            {
                // Placeholders bind by position, so the arguments must follow the column list
                // (filial, usuario, cd_regra), not the order the properties are declared in. Query
                // only executes the statement here; an insert yields no rows to map to
                // classConfig, and the result is discarded.
                _conexao.Query<classConfig>("Insert into tblRegrasHabilidatas(filial, usuario, cd_regra) values (?,?,?)", filial,
                                                                                                                                 usuario,
                                                                                                                                 cd_regra);
                return true;
            }
            catch (Exception e)
            {
                this.str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true when the statement ran. On failure it returns false and leaves the message
        /// in erro.
        /// </summary>
        public Boolean deletarRegistrosLocais()
        {
            try
            {
                // No WHERE clause, so this removes every row for all filial and usuario values,
                // not just the ones this instance holds.
                _conexao.Query<classConfig>("delete from tblRegrasHabilidatas");
                return true;
            }
            catch (Exception e)
            {
                this.str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Reports through the ref argument whether any local row has the given rule code. The
        /// return value says whether the query ran, not whether the rule exists. True with existe
        /// false means no match. False means existe was left as the caller passed it and erro holds
        /// the message, so check the return value before trusting existe.
        /// </summary>
        public Boolean existeRegraHabilitada(Int32 cd_regra, ref Boolean existe)
        {
            try
            {
                // The parameter cd_regra hides the property of the same name, and neither filial
                // nor usuario is in the filter. For example, if rows with cd_regra 10 exist for
                // filial 1 and filial 2, asking for 10 sets existe true whatever filial or user
                // the caller has in mind, and asking for 11 sets it false. Rows are mapped to
                // classClientesCartoes, but only their count is read.
                List<classClientesCartoes> consultaLista = _conexao.Query<classClientesCartoes>("select * from tblRegrasHabilidatas where  cd_regra = ?", cd_regra);

                // Only zero versus non-zero matters, so duplicate rows for the same code still
                // give true.
                if (consultaLista.Count == 0)
                {
                    existe = false;
                }
                else
                {
                    existe = true;
                }
                return true;
            }
            catch (Exception e)
            {
                this.str_erro = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Asks the remote side, through a fresh classComunicacao, about one rule for the given
        /// filial and credentials. Nothing is returned here. The outcome comes only through
        /// onClassRegrasHabilitadasCompleted, built from the same lstRegrasHabilitadas field a
        /// listing uses. Unlike in listar, usuario is a string and comes with a senha.
        /// </summary>
        public void verificarRegrasHabilitada(Int32 filial, string usuario, string senha, Int32 regra)
        {
            // A new communication object is created for every call, each with its own subscription
            // to this instance's handler. The object is not kept, so nothing here detaches the
            // handler or cancels the request.
            classComunicacao objComunicao = new classComunicacao();

            // Subscribing before the request starts means a completion raised during the call
            // itself is not missed.
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;

            objComunicao.verificarRegrasHabilitada(filial, usuario, senha, regra);
        }

        /// <summary>
        /// Requests the enabled rules for one filial and numeric usuario. The list arrives only in
        /// the event arguments, and nothing here writes it to the local table or clears old rows.
        /// </summary>
        public void listar(Int32 filial, Int32 usuario)
        {
            classComunicacao objComunicao = new classComunicacao();

            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;

            // Completion goes to the same handler as verificarRegrasHabilitada, so two calls in
            // flight on one instance cannot be told apart in the event.
            objComunicao.listarRegrasHabilitadas(filial, usuario);
        }

        /// <summary>
        /// Turns the communication result into this class's event. On success the list comes from
        /// e.objclassRetorno.lstRegrasHabilitadas and both messages are empty. On failure both
        /// messages are copied and the list is null, so the two shapes never mix.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                // e.objclassRetorno is dereferenced without a check, so any result reported as
                // successful must carry a return object, or this line throws before the event is
                // raised.
                onClassRegrasHabilitadasCompleted(this, new classRegrasUsuariosHabilitadasEventArgs(false, String.Empty, String.Empty, e.objclassRetorno.lstRegrasHabilitadas));
            }
            else
                onClassRegrasHabilitadasCompleted(this, new classRegrasUsuariosHabilitadasEventArgs(true, e.messageError, e.mensagemErroAmigavel, null));

        }
    }

}
