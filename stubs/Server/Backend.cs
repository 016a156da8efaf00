// The stand-in backend's state and its answers, one method per funcao the app reaches.
// Seed data (branches, sections, products, slots, payment methods, carousel, fees, CEPs) comes from seed.json;
// customers, addresses, orders, lists, shares, chat messages and loyalty entries exist only once the app makes them.
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using classesAPP;
using static classesAPP.classFiltrosAPP;

class Seed
{
    public List<classFiliais> filiais = new();
    public List<DescontoEntrega> descontosEntrega = new();
    public Fidelidade fidelidade = new();
    public List<classEstruturasMercadorias> secoes = new();
    public List<classTiposFiltrosAPP> tiposFiltros = new();
    public List<classMercadoriasFiltrosApp> filtros = new();
    public List<Produto> produtos = new();
    public List<Horario> horarios = new();
    public List<classFormasPagamentosApp> formasPagamento = new();
    public List<string> carrossel = new();
    public List<classValoresEntregasAPPMunicipios> entregas = new();
    public List<classEndereco> ceps = new();
}
class DescontoEntrega { public int filial; public decimal valorMinimoCompra, percentualDesconto; }
class Fidelidade { public int estrelasCadastro, validadeDias = 365; public decimal reaisPorEstrela = 10; }
class Horario { public int filial; public classHorariosEntregas.metodo metodoHorarios; public string periodo; }
class PrecoFilial { public decimal? precoNormal, precoPromocao, precoFidelidade; }
class Produto
{
    public int mercadoria, cd_regraPrecos;
    public string descricao, uc, estrutura, imagem, descricaoRegraPreco, htmlDetalhes;
    public List<string> barras = new();
    public List<int> filiais = new(), filtros = new();
    public decimal precoNormal, precoPromocao, precoFidelidade, fatorvendamultiplos, estoque;
    public decimal quantidadeRegraPreco, precoRegraPreco, quantidade2RegraPreco, preco2RegraPreco, quantidade3RegraPreco, preco3RegraPreco;
    public DateTime dataFinal, dataInicialRegraPreco, dataFinalRegraPreco;
    public Dictionary<int, PrecoFilial> precosFilial = new();
}
/// <summary>An order as stored: the header and items in the app's shapes, plus the payment chosen.</summary>
class Pedido
{
    public classPedidosComprasApp cab;
    public List<classPedidosComprasAppMercadorias> itens = new();
    public classFormasPagamentosApp pagamento;
    public int estrelas;
}

class Backend
{
    readonly Seed seed;
    readonly string dir;
    readonly Dictionary<string, byte[]> imagens = new();

    readonly List<classClientes> clientes = new();
    readonly Dictionary<int, string> pushIds = new();
    readonly List<(int cliente, classClientesEnderecoEntregas end)> enderecos = new();
    readonly List<Pedido> pedidos = new();
    readonly List<classListaCompras> listas = new();
    readonly List<classListaMercadorias> itensLista = new();
    readonly List<classListaCompartilhamentos> compartilhamentos = new();
    readonly List<classChatClientes> chat = new();
    readonly List<classExtratoFidelidade> extrato = new();
    readonly Dictionary<string, int> ultimoId = new();   // one id sequence per table

    static readonly string[] statusPedido = { "", "Pendente de separação", "Em separação", "Pendente de entrega",
        "Aguardando troca do cliente", "Cancelado", "Aguardando pagamento", "Finalizado" };
    static readonly string[] statusItem = { "", "Pendente", "Separado", "Aguardando troca", "Indisponível" };

    public Backend(string seedPath)
    {
        seed = Json.Read<Seed>(File.ReadAllText(seedPath));
        dir = Path.GetDirectoryName(Path.GetFullPath(seedPath));
    }

    public static classRetorno Erro(string msg) => new classRetorno { error = true, messageError = msg };
    static classRetorno Amigavel(string msg) => new classRetorno { messageErroAmigavel = msg };
    int NovoId(string tabela) => ultimoId[tabela] = ultimoId.GetValueOrDefault(tabela) + 1;
    static DateTime Hoje => DateTime.Today;
    static decimal R(decimal v, int casas = 2) => Math.Round(v, casas, MidpointRounding.AwayFromZero);   // as the app's "N2" shows it

    public classRetorno Handle(Req r)
    {
        int funcao = r.Int("funcao");
        switch (funcao)
        {
            case 1: return ClientePorCpf(r);
            case 2: return InserirAlterarCliente(r);
            case 3: return new classRetorno { lstFiliais = seed.filiais };
            case 4: return ProdutosFidelidade(r);
            case 5: return RecuperarSenha(r);
            case 6: return new classRetorno { lstExtratoFidelidade = extrato.Where(e => e.CNPJ_CPF == Digitos(r.Str("CPF"))).OrderBy(e => e.dataLancamento).ToList() };
            case 7: return InserirChat(r);
            case 11: return new classRetorno { lstListaCompras = ListasDoCliente(r.Int("cdCliente")) };
            case 12: return InserirAlterarLista(r);
            case 13: return ExcluirLista(r);
            case 14: return ItensDaLista(r.Int("cdLista"));
            case 16: return ExcluirItemLista(r);
            case 17: return MarcarComprado(r);
            case 18: return Compartilhar(r);
            case 19: return new classRetorno { lstListaCompartilhamentos = compartilhamentos.Where(c => c.cd_listaCompras == r.Int("CdListaCompras")).ToList() };
            case 20: return ExcluirCompartilhamento(r);
            case 28: return InserirAlterarItemLista(r);
            case 29: return BuscarChat(r);
            case 30: return new classRetorno { lstEstInt = seed.secoes };
            case 31: return ListarProdutos(r);
            case 32: return ProdutosDoCarrinho(r);
            case 33: return new classRetorno { lstClientesEnderecoEntregas = EnderecosComTaxa(r.Int("cdCliente"), r.Int("FILIAL"), r.Dec("valorTotalCompra")) };
            case 34: return InserirEndereco(r);
            case 35: return FecharPedido(r);
            case 36: return new classRetorno { lstClienteCartoes = new List<classClientesCartoes>() };   // the app has no way to save a card
            case 37: return ListarPedidos(r);
            case 39: return ItensDoPedido(r);
            case 41: return new classRetorno { lstHorariosEntregas = seed.horarios.Where(h => h.filial == r.Int("FILIAL")).Select(h => new classHorariosEntregas { metodoHorarios = h.metodoHorarios, periodo = h.periodo }).ToList() };
            case 42: return Sugestoes(r);
            case 44: return EscolherSubstitutos(r);
            case 45: return CancelarPedido(r);
            case 49: return FilialDefault(r);
            case 57: return new classRetorno { lstImgCarrosel = seed.carrossel.Select(f => new classImagemCarrossel { imagem = Imagem(f) }).ToList() };
            case 108: return new classRetorno { lstFormasPagamentosApp = seed.formasPagamento };
            case 119: return AlterarQuantidadeStatus(r);
            case 145: return new classRetorno { lstValoresEntregasAPPMunicipios = seed.entregas.Where(m => m.filial == r.Int("filial")).ToList() };
            default: return Erro(funcao == 0 ? "Função não informada." : $"Função {funcao} não disponível.");
        }
    }

    // ---------- helpers ----------

    static string Digitos(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());
    static string Chave(string s) => string.IsNullOrWhiteSpace(s) ? "" : classModulo.RemoveAcentos(s.Trim());
    static string T(string s) => s?.Trim() ?? "";

    byte[] Imagem(string arquivo)
    {
        if (string.IsNullOrEmpty(arquivo)) return null;
        if (!imagens.TryGetValue(arquivo, out var bytes))
        {
            var path = Path.Combine(dir, "images", arquivo);
            imagens[arquivo] = bytes = File.Exists(path) ? File.ReadAllBytes(path) : null;
        }
        return bytes;
    }

    classClientes ClientePorCpf(string cpf) => clientes.FirstOrDefault(c => c.cpf == Digitos(cpf));
    classClientes ClientePorNumero(int numero) => clientes.FirstOrDefault(c => c.NUMERO == numero);
    classFiliais Filial(int filial) => seed.filiais.FirstOrDefault(f => f.filial == filial);

    static bool Vigente(DateTime fim) => fim == DateTime.MinValue || fim.Date >= Hoje;

    /// <summary>The promotion price of the product at the branch today (0 when none).</summary>
    static decimal Promocao(Produto p, int filial) =>
        !Vigente(p.dataFinal) ? 0 : p.precosFilial.TryGetValue(filial, out var pf) ? pf.precoPromocao ?? p.precoPromocao : p.precoPromocao;

    /// <summary>
    /// The product as branch <paramref name="filial"/> sells it today, or null when the branch does not.
    /// A loyalty price is charged to the (always loyal) logged-in customer, so when it is the lower one it
    /// also goes out as precoPromocao: the app's price function reads only promotion, normal and rule prices.
    /// </summary>
    classMercadorias Mercadoria(Produto p, int filial)
    {
        if (!p.filiais.Contains(filial)) return null;
        p.precosFilial.TryGetValue(filial, out var pf);
        decimal normal = pf?.precoNormal ?? p.precoNormal;
        decimal promo = Promocao(p, filial);
        decimal fidelidade = Vigente(p.dataFinal) ? pf?.precoFidelidade ?? p.precoFidelidade : 0;
        bool regra = p.cd_regraPrecos != 0 && (p.dataInicialRegraPreco == DateTime.MinValue || p.dataInicialRegraPreco.Date <= Hoje) && Vigente(p.dataFinalRegraPreco);
        var m = new classMercadorias
        {
            mercadoria = p.mercadoria, descricao = p.descricao, uc = p.uc, descricaoUc = p.uc.ToLower() == "kg" ? "Quilo" : "Unidade",
            precoNormal = normal, precoFidelidade = fidelidade,
            precoPromocao = new[] { promo, fidelidade }.Where(v => v > 0).DefaultIfEmpty(0).Min(),
            dataFinal = promo > 0 || fidelidade > 0 ? p.dataFinal : DateTime.MinValue,
            foto = Imagem(p.imagem), estruturaInternet = p.estrutura, estoque = p.estoque, fatorvendamultiplos = p.fatorvendamultiplos,
            htmlDetalhes = p.htmlDetalhes ?? "", observacaoPedidosCompras = "", tpEntrega = "", precoTabela = normal, maiorPreco = normal, fator = 1,
        };
        if (regra)
        {
            m.cd_regraPrecos = p.cd_regraPrecos; m.descricaoRegraPreco = p.descricaoRegraPreco ?? "";
            m.quantidadeRegraPreco = p.quantidadeRegraPreco; m.precoRegraPreco = p.precoRegraPreco;
            m.quantidade2RegraPreco = p.quantidade2RegraPreco; m.preco2RegraPreco = p.preco2RegraPreco;
            m.quantidade3RegraPreco = p.quantidade3RegraPreco; m.preco3RegraPreco = p.preco3RegraPreco;
            m.dataInicialRegraPreco = p.dataInicialRegraPreco; m.dataFinalRegraPreco = p.dataFinalRegraPreco;
        }
        m.precoFinal = m.valorFinal = classModulo.precoFinalMercadoria(m, 1);
        return m;
    }

    IEnumerable<(Produto p, classMercadorias m)> Catalogo(int filial) =>
        seed.produtos.Select(p => (p, m: Mercadoria(p, filial))).Where(x => x.m != null);

    /// <summary>The filter block for a product list: the links of these products, and the filters and types they use.</summary>
    classFiltrosAPP Filtros(IEnumerable<int> codigos)
    {
        var links = seed.produtos.Where(p => codigos.Contains(p.mercadoria))
            .SelectMany(p => p.filtros.Select(f => new classMercadoriasFiltrosAppInterligacao { mercadoria = p.mercadoria, cd_mercadoriaFiltroAPP = f })).ToList();
        var filtros = seed.filtros.Where(f => links.Any(l => l.cd_mercadoriaFiltroAPP == f.id)).ToList();
        return new classFiltrosAPP
        {
            lstMercadoriasFiltrosAppInterligacao = links,
            lstMercadoriasFiltrosApp = filtros,
            lstTiposFiltrosAPP = seed.tiposFiltros.Where(t => filtros.Any(f => f.cd_tipoFiltroAPP == t.codigo)).ToList(),
        };
    }

    classRetorno Produtos(List<classMercadorias> lista) =>
        new classRetorno { lstMercadorias = lista, objFiltrosApp = Filtros(lista.Select(m => m.mercadoria).ToList()) };

    /// <summary>The customer's default branch: the one in the customer's city, else the first one.</summary>
    int FilialDoCliente(classClientes c) =>
        (seed.filiais.FirstOrDefault(f => Chave(f.cidade) == Chave(c.municipio)) ?? seed.filiais.OrderBy(f => f.filial).First()).filial;

    /// <summary>Delivery fee of branch <paramref name="filial"/> to a city/district, or -1 when it does not deliver there.</summary>
    decimal Taxa(int filial, string municipio, string bairro)
    {
        var mun = seed.entregas.FirstOrDefault(m => m.filial == filial && Chave(m.Municipio) == Chave(municipio));
        var bai = mun?.Bairros?.FirstOrDefault(b => Chave(b.Bairro) == Chave(bairro));
        return bai?.valor ?? -1;
    }

    classClientesEnderecoEntregas ComTaxa(classClientesEnderecoEntregas e, int filial, decimal valorCompra)
    {
        decimal taxa = Taxa(filial, e.municipio, e.bairro);
        decimal desconto = taxa < 0 ? 0 : seed.descontosEntrega.Where(d => d.filial == filial && valorCompra >= d.valorMinimoCompra)
            .Select(d => d.percentualDesconto).DefaultIfEmpty(0).Max();
        return new classClientesEnderecoEntregas
        {
            id = e.id, CEP = T(e.CEP), endereco = T(e.endereco), municipio = T(e.municipio), estado = T(e.estado), bairro = T(e.bairro),
            ValorEntregaNormal = taxa, PercentualDesconto = desconto,
            ValorEntregaFinal = taxa < 0 ? -1 : R(taxa * (100 - desconto) / 100, 2),
        };
    }

    List<classClientesEnderecoEntregas> EnderecosComTaxa(int cliente, int filial, decimal valorCompra) =>
        enderecos.Where(x => x.cliente == cliente).Select(x => ComTaxa(x.end, filial, valorCompra)).OrderBy(e => e.id).ToList();

    void LancarEstrelas(string cpf, string historico, int estrelas)
    {
        if (estrelas == 0) return;
        extrato.Add(new classExtratoFidelidade
        {
            ID = NovoId("extrato"), CNPJ_CPF = cpf, historico = historico, estrelas = estrelas,
            dataLancamento = DateTime.Now, dataExpiracoes = DateTime.Now.AddDays(seed.fidelidade.validadeDias),
        });
    }

    // ---------- account (1, 2, 5, 49) ----------

    classRetorno ClientePorCpf(Req r)
    {
        var c = ClientePorCpf(r.Str("CPF"));
        if (c != null && !string.IsNullOrEmpty(r.Str("OneSignalPlayerID"))) pushIds[c.NUMERO] = r.Str("OneSignalPlayerID");
        // Login compares the password on the phone, so it goes out; an unknown CPF is RECNUM 0, not an error.
        // The branch list comes with it: it is the only way the phone's branch table gets filled at login.
        return new classRetorno { objCliente = c ?? new classClientes { RECNUM = 0, cpf = Digitos(r.Str("CPF")) }, lstFiliais = seed.filiais };
    }

    classRetorno InserirAlterarCliente(Req r)
    {
        var d = r.Obj<classClientes>("JSON");
        if (d == null) return Erro("Cadastro não informado.");
        string cpf = Digitos(d.cpf);
        classClientes c;
        if (d.NUMERO == 0)
        {
            if (!classModulo.validarCPF(cpf)) return Erro("CPF inválido.");
            if (ClientePorCpf(cpf) != null) return Erro("CPF já cadastrado.");
            if (string.IsNullOrWhiteSpace(d.NOME) || string.IsNullOrWhiteSpace(d.senha)) return Erro("Nome e senha são obrigatórios.");
            c = new classClientes { NUMERO = NovoId("cliente"), cpf = cpf, situacao = "A", referencia = "" };
            c.RECNUM = c.NUMERO;
            clientes.Add(c);
            LancarEstrelas(cpf, "Bônus de cadastro", seed.fidelidade.estrelasCadastro);
        }
        else
        {
            c = ClientePorNumero(d.NUMERO);
            if (c == null || (cpf != "" && cpf != c.cpf)) return Erro("Cliente não encontrado.");
        }
        c.NOME = T(d.NOME ?? c.NOME); c.email = T(d.email ?? c.email); c.telefone = T(d.telefone ?? c.telefone);
        c.CEP = T(d.CEP ?? c.CEP); c.endereco = T(d.endereco ?? c.endereco); c.bairro = T(d.bairro ?? c.bairro);
        c.municipio = T(d.municipio ?? c.municipio); c.estado = T(d.estado ?? d.UF ?? c.estado); c.UF = c.estado;
        c.senha = T(d.senha ?? c.senha); c.identidade = T(d.identidade ?? c.identidade);
        if (d.dataNascimento != DateTime.MinValue) c.dataNascimento = d.dataNascimento;
        c.mostrarDataNascimento = d.mostrarDataNascimento;
        return new classRetorno { objCliente = c };
    }

    classRetorno RecuperarSenha(Req r)
    {
        var c = ClientePorCpf(r.Str("CPF"));
        if (c == null) return Erro("CPF não encontrado.");
        Console.WriteLine($"(e-mail de recuperação de senha para {c.email})");
        return new classRetorno { objCliente = new classClientes { NUMERO = c.NUMERO, RECNUM = c.RECNUM, NOME = c.NOME, cpf = c.cpf, email = c.email } };
    }

    classRetorno FilialDefault(Req r)
    {
        var c = ClientePorCpf(r.Str("cpf"));
        if (c == null) return Erro("CPF não encontrado.");
        return new classRetorno { filialDefault = FilialDoCliente(c) };
    }

    // ---------- chat (7, 29) ----------

    classRetorno InserirChat(Req r)
    {
        var m = r.BodyAs<classChatClientes>();
        if (m == null) return Erro("Mensagem não informada.");
        var c = ClientePorCpf(m.CNPJ_CPF);
        if (c == null) return Erro("Cliente não encontrado.");
        if (string.IsNullOrWhiteSpace(m.mensagem) && (m.imagem == null || m.imagem.Length == 0)) return Erro("Mensagem vazia.");
        // Direction 1 is the customer writing; the store's side sends with 2 through the same call.
        var nova = new classChatClientes
        {
            ID = NovoId("chat"), CNPJ_CPF = c.cpf, mensagem = m.mensagem?.Trim() ?? "", imagem = m.imagem, data = DateTime.Now,
            cd_direcaoEnvio = m.cd_direcaoEnvio == 2 ? 2 : 1,
        };
        chat.Add(nova);
        return new classRetorno { lstChatClientes = new List<classChatClientes> { nova } };
    }

    classRetorno BuscarChat(Req r)
    {
        string cpf = Digitos(r.Str("CPF"));
        int ultimo = r.Int("UltimoID"), mult = Math.Max(1, r.Int("MULT"));
        var novas = chat.Where(m => m.CNPJ_CPF == cpf && m.ID > ultimo).OrderBy(m => m.ID).ToList();
        if (ultimo == 0) novas = novas.Skip(Math.Max(0, novas.Count - mult * 10)).ToList();
        // Nothing new is null, not an empty list: the menu lights "Novas Mensagens" for any list.
        return new classRetorno { lstChatClientes = novas.Count > 0 ? novas : null };
    }

    // ---------- catalogue (4, 31, 32) ----------

    classRetorno ProdutosFidelidade(Req r) =>
        Produtos(Catalogo(r.Int("FILIAL")).Where(x => x.m.precoFidelidade > 0).Select(x => x.m).ToList());

    classRetorno ListarProdutos(Req r)
    {
        int filial = r.Int("FILIAL");
        string secao = T(r.Str("SECAO")), busca = T(r.Str("descricaoBarra"));
        bool fidelidade = r.Bool("SomenteFidelidade"), promocoes = r.Bool("somentePromocoes");
        var palavras = Chave(busca).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var lista = Catalogo(filial).Where(x =>
                (secao == "" || (x.p.estrutura ?? "").StartsWith(secao)) &&
                (!fidelidade || x.m.precoFidelidade > 0) &&
                (!promocoes || x.m.cd_regraPrecos != 0 || Promocao(x.p, filial) > 0) &&
                (busca == "" || x.p.barras.Contains(busca) || x.p.mercadoria.ToString() == busca || palavras.All(w => Chave(x.p.descricao).Contains(w))))
            .Select(x => x.m).OrderBy(m => m.descricao).ToList();
        return Produtos(lista);
    }

    /// <summary>Exactly the codes asked (",12,34" or "12,34,"), as the branch sells them now.</summary>
    classRetorno ProdutosDoCarrinho(Req r)
    {
        string codigos = r.Str("codigosMercadorias") ?? r.BodyAs<string>() ?? "";
        var pedidos = codigos.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(s => int.TryParse(s, out var n) ? n : 0).Where(n => n > 0).Distinct().ToList();
        int filial = r.Int("FILIAL");
        return Produtos(pedidos.Select(cod => seed.produtos.FirstOrDefault(p => p.mercadoria == cod))
            .Where(p => p != null).Select(p => Mercadoria(p, filial)).Where(m => m != null).ToList());
    }

    // ---------- delivery addresses (34) ----------

    classRetorno InserirEndereco(Req r)
    {
        int cliente = r.Int("cdCliente"), filial = r.Int("FILIAL");
        var e = r.BodyAs<classClientesEnderecoEntregas>();
        if (ClientePorNumero(cliente) == null) return Erro("Cliente não encontrado.");
        if (e == null || string.IsNullOrWhiteSpace(e.CEP) || string.IsNullOrWhiteSpace(e.endereco) || string.IsNullOrWhiteSpace(e.municipio) || string.IsNullOrWhiteSpace(e.bairro))
            return Erro("Endereço incompleto.");
        var comTaxa = ComTaxa(e, filial, r.Dec("valorTotalCompra"));
        // A branch that does not deliver there: one row with fee -1, and nothing is saved.
        if (comTaxa.ValorEntregaNormal < 0) return new classRetorno { lstClientesEnderecoEntregas = new List<classClientesEnderecoEntregas> { comTaxa } };
        var igual = enderecos.FirstOrDefault(x => x.cliente == cliente && Digitos(x.end.CEP) == Digitos(e.CEP) && Chave(x.end.endereco) == Chave(e.endereco));
        if (igual.end != null) enderecos.Remove(igual);   // the same address again moves to the newest id
        enderecos.Add((cliente, new classClientesEnderecoEntregas
        {
            id = NovoId("endereco"), CEP = T(e.CEP), endereco = T(e.endereco), municipio = T(e.municipio), bairro = T(e.bairro), estado = T(e.estado),
        }));
        return new classRetorno { lstClientesEnderecoEntregas = EnderecosComTaxa(cliente, filial, r.Dec("valorTotalCompra")) };
    }

    // ---------- orders (35, 37, 39, 42, 44, 45, 119) ----------

    classRetorno FecharPedido(Req r)
    {
        var f = r.BodyAs<classFechamentoPedidoCompras>();
        if (f == null) return Erro("Pedido não informado.");
        var cliente = ClientePorNumero(f.cd_cliente);
        if (cliente == null) return Amigavel("Cliente não encontrado. Entre novamente no aplicativo.");
        var filial = Filial(f.cd_filial);
        if (filial == null) return Amigavel("Filial do pedido não encontrada.");
        bool entrega = f.objEnderecoEntregas != null;
        int tipo = entrega ? 2 : 1;

        var carrinho = (f.lstCarrinhoCompras ?? new List<classCarrinhoCompras>()).Where(c => c.quantidade > 0).ToList();
        if (carrinho.Count == 0) return Amigavel("O carrinho está vazio!");
        var itens = new List<classPedidosComprasAppMercadorias>();
        foreach (var c in carrinho)
        {
            var p = seed.produtos.FirstOrDefault(x => x.mercadoria == c.cd_mercadoria);
            var m = p == null ? null : Mercadoria(p, filial.filial);
            if (m == null) return Amigavel($"O produto {c.descricao} não está disponível na filial {filial.fantasia}.");
            decimal valor = classModulo.precoFinalMercadoria(m, c.quantidade);
            itens.Add(new classPedidosComprasAppMercadorias
            {
                descricao = m.descricao, cd_mercadoria = m.mercadoria, quantidade = c.quantidade, UC = m.uc, valor = R(valor, 4),
                valorTotal = R(valor * c.quantidade, 2), foto = m.foto, estrutura = m.estruturaInternet,
                observacao = c.observacao ?? "", cd_status = 1, status = statusItem[1],
            });
        }
        decimal valorItens = itens.Sum(i => i.valorTotal);

        var horario = T(f.horarioEntrega);
        var metodo = entrega ? classHorariosEntregas.metodo.entrega : classHorariosEntregas.metodo.retirada;
        if (!seed.horarios.Any(h => h.filial == filial.filial && h.metodoHorarios == metodo && T(h.periodo) == horario))
            return Amigavel("Escolha um horário válido para o pedido.");

        var forma = f.objFormasPagamentos == null ? null :
            seed.formasPagamento.FirstOrDefault(x => x.id == f.objFormasPagamentos.id && x.filial == filial.filial && x.cd_pedidosComprasAppTipoEntrega == tipo);
        if (forma == null) return Amigavel("Escolha uma forma de pagamento válida.");

        decimal minimo = entrega ? filial.valorMinimoPedidosComprasAPPEntrega : filial.valorMinimoPedidosComprasAPPRetirada;
        if (valorItens < minimo) return Amigavel($"O valor mínimo para {(entrega ? "entrega" : "retirada")} é R$ {minimo.ToString("N2", new CultureInfo("pt-BR"))}.");

        classClientesEnderecoEntregas end = null;
        if (entrega)
        {
            var salvo = enderecos.FirstOrDefault(x => x.cliente == cliente.NUMERO && x.end.id == f.objEnderecoEntregas.id).end;
            end = ComTaxa(salvo ?? f.objEnderecoEntregas, filial.filial, valorItens);
            if (end.ValorEntregaNormal < 0) return Amigavel("Desculpe, mas não fazemos entregas nesse endereço!");
        }
        decimal taxaEntrega = end?.ValorEntregaFinal ?? 0;
        decimal conveniencia = entrega ? filial.valorTxConvenienciaPedidosCompraAppEntrega : filial.valorTxConvenienciaPedidosCompraAppRetirada;
        decimal total = valorItens + taxaEntrega + conveniencia;
        if (forma.cd_TiposFormasPagPDV == 6 && f.objFormasPagamentos.trocoPara > 0 && f.objFormasPagamentos.trocoPara < total)
            return Amigavel($"O valor 'Troco Para' deve ser maior que o valor da compra, de R$ {total.ToString("N2", new CultureInfo("pt-BR"))}.");

        var pedido = new Pedido
        {
            pagamento = new classFormasPagamentosApp
            {
                id = forma.id, descricao = forma.descricao, filial = forma.filial, cd_pedidosComprasAppTipoEntrega = forma.cd_pedidosComprasAppTipoEntrega,
                cd_TiposFormasPagPDV = forma.cd_TiposFormasPagPDV, trocoPara = forma.cd_TiposFormasPagPDV == 6 ? f.objFormasPagamentos.trocoPara : 0,
            },
            cab = new classPedidosComprasApp
            {
                ID = NovoId("pedido"), titulo = "Pedido pelo aplicativo", observacao = f.ObservacaoPedidoCompra ?? "",
                dataCriacao = DateTime.Now, dataCriacaoCliente = f.dataCriacaoCliente == DateTime.MinValue ? DateTime.Now : f.dataCriacaoCliente,
                cd_cliente = cliente.NUMERO, cpf = cliente.cpf, nome = cliente.NOME, telCliente = cliente.telefone,
                filial = filial.filial, fantasia = filial.fantasia, horarioEntrega = horario, cd_tipoEntrega = tipo,
                valorEntrega = taxaEntrega + conveniencia,
                endereco = end?.endereco ?? "", bairro = end?.bairro ?? "", municipio = end?.municipio ?? "", UF = end?.estado ?? "", CEP = end?.CEP ?? "",
                cd_origem = 1, pedidoCodigoOrigem = "", pedidoCodigoEntregaIFood = "", pedidoCodigoPedidoIFood = "", MotivoCancelamento = "",
            },
        };
        foreach (var i in itens) { i.ID = NovoId("item"); i.cd_PedidosComprasApp = pedido.cab.ID; }
        pedido.itens = itens;
        DefinirStatus(pedido.cab, 1);
        Recalcular(pedido);
        pedidos.Add(pedido);
        Console.WriteLine($"(pedido {pedido.cab.ID}: {(entrega ? "entrega" : "retirada")} {horario}, {forma.descricao}" +
            (pedido.pagamento.trocoPara > 0 ? $", troco para {pedido.pagamento.trocoPara.ToString("N2", new CultureInfo("pt-BR"))}" : "") + ")");

        pedido.estrelas = (int)Math.Floor(valorItens / seed.fidelidade.reaisPorEstrela);
        LancarEstrelas(cliente.cpf, $"Compra - Pedido Nº {pedido.cab.ID}", pedido.estrelas);

        return new classRetorno
        {
            lstFechamentoPedidoCompras = new List<classFechamentoPedidoCompras> { new classFechamentoPedidoCompras
            {
                cd_cliente = cliente.NUMERO, cd_filial = filial.filial, horarioEntrega = horario, dataCriacaoCliente = pedido.cab.dataCriacaoCliente,
                taxadeConveniencia = conveniencia, objEnderecoEntregas = end, objFormasPagamentos = pedido.pagamento,
                ObservacaoPedidoCompra = pedido.cab.observacao, messagemAmigavel = $"Pedido Nº {pedido.cab.ID} recebido.",
            } },
        };
    }

    static void DefinirStatus(classPedidosComprasApp cab, int status)
    {
        cab.cd_status = status; cab.status = cab.descricaoStatus = statusPedido[status];
    }

    /// <summary>Totals from the items: an unavailable (status 4) item counts for nothing, a picked one for what was picked.</summary>
    static void Recalcular(Pedido p)
    {
        foreach (var i in p.itens)
        {
            i.status = statusItem[i.cd_status];
            i.ImgTrocarVisivel = i.cd_status == 3;
            decimal qtd = i.cd_status == 4 ? 0 : i.cd_status == 2 && i.quantidadeSeparada > 0 ? i.quantidadeSeparada : i.quantidade;
            i.valorTotal = R(i.valor * qtd, 2);
        }
        p.cab.valorTotal = p.itens.Sum(i => i.valorTotal) + p.cab.valorEntrega;
        p.cab.qntItensTotal = p.itens.Count.ToString();
        p.cab.qntItensSeparados = p.itens.Count(i => i.cd_status == 2).ToString();
    }

    classRetorno ListarPedidos(Req r)
    {
        int filial = r.Int("FILIAL"), status = r.Int("STATUS"), tipo = r.Int("cd_tipoEntrega"), cliente = r.Int("numero_cliente"), dias = r.Int("datePicker");
        var desde = Hoje.AddDays(-Math.Max(0, dias));
        var lista = pedidos.Select(p => p.cab).Where(c => c.cd_cliente == cliente && c.dataCriacao >= desde &&
                (filial == 0 || c.filial == filial) && (status == 0 || c.cd_status == status) && (tipo == 0 || c.cd_tipoEntrega == tipo))
            .OrderByDescending(c => c.ID).ToList();
        // No orders is null: the app then says "Você não possui nenhum pedido de compras!".
        return new classRetorno { lstPedidosComprasApp = lista.Count > 0 ? lista : null, existePedidoComprasPendenteSeparacao = lista.Any(c => c.cd_status == 1) };
    }

    Pedido PedidoDoItem(int item) => pedidos.FirstOrDefault(p => p.itens.Any(i => i.ID == item));

    classRetorno Itens(Pedido p, string ultimoUsuario = null) => new classRetorno
    {
        lstPedidosComprasAppMercadorias = p.itens.OrderBy(i => i.ID).ToList(),
        existePedidoComprasPendenteSeparacao = p.itens.Any(i => i.cd_status == 1),
        messageUltimoUsuarioSeparouMercadoria = ultimoUsuario,
    };

    classRetorno ItensDoPedido(Req r)
    {
        int filial = r.Int("filial");
        var p = pedidos.FirstOrDefault(x => x.cab.ID == r.Int("cd_pedidoCompra") && (filial == 0 || x.cab.filial == filial));
        return p == null ? Erro("Pedido não encontrado.") : Itens(p);
    }

    /// <summary>Substitutes for an item: other products of the order's branch from the nearest section level, at most five.</summary>
    classRetorno Sugestoes(Req r)
    {
        int id = r.Int("cd_pedidosComprasAppMercadorias");
        var p = PedidoDoItem(id);
        if (p == null) return Erro("Item do pedido não encontrado.");
        var item = p.itens.First(i => i.ID == id);
        var outros = Catalogo(p.cab.filial).Where(x => x.p.mercadoria != item.cd_mercadoria).ToList();
        var escolhidos = new List<Produto>();
        foreach (int nivel in new[] { 11, 8, 5, 2 })
        {
            string prefixo = (item.estrutura ?? "").Length >= nivel ? item.estrutura.Substring(0, nivel) : null;
            if (prefixo == null) continue;
            escolhidos = outros.Where(x => (x.p.estrutura ?? "").StartsWith(prefixo)).Select(x => x.p).ToList();
            if (escolhidos.Count > 0) break;
        }
        return new classRetorno
        {
            lstSugestoes = escolhidos.Take(5).Select((s, n) => new classSugestoes
            {
                ID = n + 1, cd_pedidosComprasAppMercadorias = id, cd_mercadoria = s.mercadoria, descricao = s.descricao,
                quantidade = Multiplo(s, s.uc.ToLower() != item.UC.ToLower() ? 1 : s.uc.ToLower() == "kg" ? item.quantidade : Math.Max(1, Math.Floor(item.quantidade))),
                objSugestoesFinalizada = null,
            }).ToList(),
        };
    }

    /// <summary>A quantity the product is sold in: up to the next multiple of its sale factor.</summary>
    static decimal Multiplo(Produto p, decimal q) => p.fatorvendamultiplos > 0 ? Math.Ceiling(q / p.fatorvendamultiplos) * p.fatorvendamultiplos : q;

    /// <summary>The customer's choice for an item awaiting a swap: the chosen products become new items, the original one unavailable.</summary>
    classRetorno EscolherSubstitutos(Req r)
    {
        var s = r.BodyAs<classSugestoes>()?.objSugestoesFinalizada;
        if (s == null) return Erro("Escolha não informada.");
        var p = pedidos.FirstOrDefault(x => x.cab.ID == s.cd_pedidoComprasApp);
        var item = p?.itens.FirstOrDefault(i => i.ID == s.cd_pedidoComprasAppMercadoria);
        if (item == null) return Erro("Item do pedido não encontrado.");
        if (item.cd_status != 3) return Erro("Este item não está aguardando troca.");
        foreach (var escolha in s.lstMercadorias ?? new List<classMercadorias>())
        {
            var prod = seed.produtos.FirstOrDefault(x => x.mercadoria == escolha.mercadoria);
            var m = prod == null ? null : Mercadoria(prod, p.cab.filial);
            if (m == null) return Erro($"O produto {escolha.descricao} não está disponível.");
            decimal qtd = escolha.quantidade > 0 ? escolha.quantidade : item.quantidade;
            decimal valor = classModulo.precoFinalMercadoria(m, qtd);
            p.itens.Add(new classPedidosComprasAppMercadorias
            {
                ID = NovoId("item"), cd_PedidosComprasApp = p.cab.ID, descricao = m.descricao, cd_mercadoria = m.mercadoria, quantidade = qtd, UC = m.uc,
                valor = R(valor, 4), foto = m.foto, estrutura = m.estruturaInternet, cd_status = 1,
                observacao = $"Substitui {item.descricao}",
            });
        }
        item.cd_status = 4;
        item.quantidadeSeparada = 0;
        item.observacao = (s.lstMercadorias?.Count ?? 0) == 0 ? "Cliente optou por não substituir" : "Substituído a pedido do cliente";
        if (p.cab.cd_status == 4 && !p.itens.Any(i => i.cd_status == 3)) DefinirStatus(p.cab, 2);
        Recalcular(p);
        return new classRetorno { lstSugestoes = new List<classSugestoes>() };
    }

    classRetorno CancelarPedido(Req r)
    {
        var p = pedidos.FirstOrDefault(x => x.cab.ID == r.Int("cd_pedidoCompras"));
        if (p == null) return Erro("Pedido não encontrado.");
        if (p.cab.cd_status != 1) return Erro("Somente pedidos pendentes de separação podem ser cancelados.");
        DefinirStatus(p.cab, 5);
        p.cab.MotivoCancelamento = string.IsNullOrWhiteSpace(r.Str("motivo_cancelamento")) ? "Cancelado pelo cliente" : r.Str("motivo_cancelamento").Trim();
        LancarEstrelas(p.cab.cpf, $"Estorno - Pedido Nº {p.cab.ID} cancelado", -p.estrelas);
        return new classRetorno
        {
            lstPedidosComprasApp = new List<classPedidosComprasApp> { p.cab },
            existePedidoComprasPendenteSeparacao = pedidos.Any(x => x.cab.cd_cliente == p.cab.cd_cliente && x.cab.cd_status == 1),
        };
    }

    /// <summary>
    /// The store's picking side: sets an item's picked quantity and status (1 pending, 2 picked, 3 awaiting the
    /// customer's swap, 4 unavailable); the order follows: any swap pending → 4, all picked or unavailable → 3, else 2.
    /// </summary>
    classRetorno AlterarQuantidadeStatus(Req r)
    {
        int id = r.Int("id"), status = r.Int("status");
        var p = PedidoDoItem(id);
        if (p == null) return Erro("Item do pedido não encontrado.");
        if (status < 1 || status > 4) return Erro("Status inválido.");
        if (p.cab.cd_status == 5 || p.cab.cd_status == 7) return Erro($"Pedido {statusPedido[p.cab.cd_status].ToLower()}.");
        var item = p.itens.First(i => i.ID == id);
        item.quantidadeSeparada = r.Dec("quantidade");
        item.cd_status = status;
        DefinirStatus(p.cab, p.itens.Any(i => i.cd_status == 3) ? 4 : p.itens.All(i => i.cd_status == 2 || i.cd_status == 4) ? 3 : 2);
        Recalcular(p);
        return Itens(p, $"Separado por {r.Str("usuario")}");
    }

    // ---------- shopping lists (11–20, 28) ----------

    List<classListaCompras> ListasDoCliente(int cliente)
    {
        var compartilhadas = compartilhamentos.Where(c => c.cd_cliente == cliente).Select(c => c.cd_listaCompras).ToList();
        var lista = listas.Where(l => l.cd_cliente == cliente || compartilhadas.Contains(l.ID)).OrderBy(l => l.ID).ToList();
        foreach (var l in lista)
        {
            l.clienteCriador = ClientePorNumero(l.cd_cliente)?.NOME ?? "";
            l.valorTotal = itensLista.Where(i => i.cd_listaCompras == l.ID).Sum(i => R(i.valor * i.quantidade, 2));
        }
        return lista;
    }

    classRetorno InserirAlterarLista(Req r)
    {
        var d = r.Obj<classListaCompras>("JSON");
        if (d == null || string.IsNullOrWhiteSpace(d.titulo)) return Erro("Informe o nome da lista.");
        classListaCompras l;
        if (d.ID == 0)
        {
            if (ClientePorNumero(d.cd_cliente) == null) return Erro("Cliente não encontrado.");
            l = new classListaCompras { ID = NovoId("lista"), cd_cliente = d.cd_cliente, dataCriacao = DateTime.Now };
            listas.Add(l);
        }
        else if ((l = listas.FirstOrDefault(x => x.ID == d.ID)) == null) return Erro("Lista não encontrada.");
        l.titulo = d.titulo.Trim(); l.observacao = d.observacao ?? ""; l.filial = d.filial;
        return new classRetorno { lstListaCompras = ListasDoCliente(l.cd_cliente) };
    }

    classRetorno ExcluirLista(Req r)
    {
        int cliente = r.Int("cdCliente");
        var l = listas.FirstOrDefault(x => x.ID == r.Int("id"));
        if (l == null) return Erro("Lista não encontrada.");
        if (l.cd_cliente != cliente) return Erro("Você não pode deletar uma lista que não foi criada por você!");
        listas.Remove(l);
        itensLista.RemoveAll(i => i.cd_listaCompras == l.ID);
        compartilhamentos.RemoveAll(c => c.cd_listaCompras == l.ID);
        return new classRetorno { lstListaCompras = ListasDoCliente(cliente) };
    }

    classRetorno ItensDaLista(int lista)
    {
        if (!listas.Any(l => l.ID == lista)) return Erro("Lista não encontrada.");
        return new classRetorno { lstListaComprasMercadorias = itensLista.Where(i => i.cd_listaCompras == lista).OrderBy(i => i.ID).ToList() };
    }

    classRetorno InserirAlterarItemLista(Req r)
    {
        var d = r.Obj<classListaMercadorias>("JSON");
        if (d == null || string.IsNullOrWhiteSpace(d.descricao)) return Erro("Informe a descrição do item.");
        classListaMercadorias i;
        if (d.ID == 0)
        {
            var l = listas.FirstOrDefault(x => x.ID == d.cd_listaCompras);
            if (l == null) return Erro("Lista não encontrada.");
            i = (classListaMercadorias)RuntimeHelpers.GetUninitializedObject(typeof(classListaMercadorias));   // its constructor needs the phone
            i.ID = NovoId("itemLista"); i.cd_listaCompras = l.ID; i.filial = l.filial;
            itensLista.Add(i);
        }
        else if ((i = itensLista.FirstOrDefault(x => x.ID == d.ID)) == null) return Erro("Item não encontrado.");
        i.descricao = d.descricao.Trim(); i.cd_mercadoria = d.cd_mercadoria; i.quantidade = d.quantidade; i.valor = d.valor;
        i.valorTotal = R(d.valor * d.quantidade, 2); i.observacao = d.observacao ?? "";
        i.UC = string.IsNullOrWhiteSpace(d.UC) ? "UN" : d.UC.Trim().ToUpper();
        i.descricaoUC = d.descricaoUC ?? (i.UC == "KG" ? "Quilo" : "Unidade");
        i.comprado = d.comprado; i.foto = d.foto; i.UrlImagem = d.UrlImagem;
        return new classRetorno { lstListaComprasMercadorias = new List<classListaMercadorias> { i } };
    }

    classRetorno ExcluirItemLista(Req r)
    {
        int lista = r.Int("cdLista");
        var i = itensLista.FirstOrDefault(x => x.ID == r.Int("id") && x.cd_listaCompras == lista);
        if (i == null) return Erro("Item não encontrado.");
        itensLista.Remove(i);
        return ItensDaLista(lista);
    }

    classRetorno MarcarComprado(Req r)
    {
        var i = itensLista.FirstOrDefault(x => x.ID == r.Int("id"));
        if (i == null) return Erro("Item não encontrado.");
        i.comprado = r.Bool("comprado");
        return new classRetorno { lstListaComprasMercadorias = new List<classListaMercadorias> { i } };
    }

    classRetorno Compartilhar(Req r)
    {
        var l = listas.FirstOrDefault(x => x.ID == r.Int("CdListaCompras"));
        if (l == null) return Erro("Lista não encontrada.");
        var c = ClientePorCpf(r.Str("CPF"));
        if (c == null) return Erro("CPF não cadastrado.");
        if (c.NUMERO == l.cd_cliente) return Erro("A lista já pertence a esse cliente.");
        if (compartilhamentos.Any(x => x.cd_listaCompras == l.ID && x.cd_cliente == c.NUMERO)) return Erro("A lista já está compartilhada com esse CPF.");
        compartilhamentos.Add(new classListaCompartilhamentos { ID = NovoId("compartilhamento"), cd_listaCompras = l.ID, cd_cliente = c.NUMERO, CPF = c.cpf, nome = c.NOME });
        Console.WriteLine($"(aviso para {c.NOME}: {r.Str("criador")} compartilhou a lista \"{r.Str("lista")}\")");
        return new classRetorno { lstListaCompartilhamentos = compartilhamentos.Where(x => x.cd_listaCompras == l.ID).ToList() };
    }

    classRetorno ExcluirCompartilhamento(Req r)
    {
        var s = compartilhamentos.FirstOrDefault(x => x.ID == r.Int("id"));
        if (s == null) return Erro("Compartilhamento não encontrado.");
        compartilhamentos.Remove(s);
        return new classRetorno { lstListaCompartilhamentos = compartilhamentos.Where(x => x.cd_listaCompras == s.cd_listaCompras).ToList() };
    }

    // ---------- CEP service ----------

    public classEndereco Cep(string cep)
    {
        string d = Digitos(cep);
        return d.Length == 8 ? seed.ceps.FirstOrDefault(c => Digitos(c.cep) == d) : null;
    }
}
