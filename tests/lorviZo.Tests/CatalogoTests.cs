using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace lorviZo.Tests
{
    /// <summary>
    /// The steps every shopping job starts with: log in, open the catalogue, put products in the cart,
    /// open the cart, "Escolha de entrega". A product is found by the catalogue's search (a description
    /// or a barcode that gives one tile) and its quantity is picked as the tile's picker shows it.
    /// </summary>
    public static class Compra
    {
        /// <summary>
        /// The login field takes the CPF with its punctuation, while NovoCliente below stores the
        /// digits only; both must stay the same customer.
        /// </summary>
        public const string Cpf = "529.982.247-25", Senha = "segredo1";

        /// <summary>A customer on the server, logged in, on the catalogue (branch 1, Lorvizo Centro).</summary>
        public static string Catalogo(Sessao s)
        {
            s.NovoCliente("52998224725", Senha);
            s.Entrar(Cpf, Senha);
            return s.Tocar("Pedido de Compras");
        }

        /// <summary>Searches one product and adds it with the quantity given ("3", "1,500"); returns the screen.</summary>
        public static string Adicionar(Sessao s, string busca, string quantidade = null)
        {
            // The search must leave the wanted product as the first tile, because stckAddItem
            // without a "#n" taps that one.
            s.Digitar("entryProcurar", busca);
            s.Tocar("btnProcurar");
            string tela = s.Tocar("stckAddItem");
            // With no quantity, the tile keeps the quantity it adds by default, such as 0,250 kg
            // for meat or 6 for a half-dozen product.
            return quantidade == null ? tela : s.Escolher("pckQuantidade", quantidade);
        }

        /// <summary>Catalogue, then each "busca=quantidade" in the cart, then the cart open.</summary>
        public static string Carrinho(Sessao s, params string[] itens)
        {
            Catalogo(s);
            foreach (var item in itens)
            {
                // "tomate=1,500" gives the search "tomate" and the quantity "1,500"; an item with
                // no '=' is added with its default quantity.
                var partes = item.Split('=');
                Adicionar(s, partes[0], partes.Length > 1 ? partes[1] : null);
            }
            return s.Tocar("pedidosComprasIconToolBar.png");
        }

        /// <summary>Cart with the items, then "Escolha de entrega": the checkout page is on screen.</summary>
        public static string Entrega(Sessao s, params string[] itens)
        {
            Carrinho(s, itens);
            string tela = s.Tocar("Escolha de entrega");
            // Asserting here makes a test fail at setup when checkout is refused, for example
            // below the minimum order value, rather than at some later step.
            Assert.Contains("=== pedidosComprasAppCheckOutView ===", tela);
            return tela;
        }

        /// <summary>The product tiles on screen, in order, as "name | price".</summary>
        public static string[] Produtos(string tela) =>
            Regex.Matches(tela, @"tocável stckItem(?: #\d+)?: (?:Oferta especial! \| )?(.*)").Select(m => m.Groups[1].Value.Trim()).ToArray();
    }

    // Catalogue and cart jobs.
    public class CatalogoTests
    {
        [Fact]
        public void Catalogo_mostra_fidelidade_secoes_ofertas_busca_codigo_e_favoritos_com_os_precos_da_filial()
        {
            using var s = new Sessao();
            string tela = Compra.Catalogo(s);
            Assert.Contains("tocável GridFilial: Lorvizo Centro |", tela);
            Assert.Equal(new[] { "Queijo Mussarela Fatiado | R$ 44,90 (KG)", "Sabão em Pó 1kg | R$ 9,90 (Unidade)",
                "Feijão Carioca Camil 1kg | R$ 7,49 (Unidade)", "Banana Prata | R$ 5,99 (KG)" }, Compra.Produtos(tela));   // "Ofertas especiais": by price rule, then promotion price, highest first

            s.Tocar("Seções");
            s.Linha("Mercearia");
            s.Linha("Alimentos Básicos");
            s.Linha("Grãos");
            Assert.Equal(new[] { "Arroz Tipo 1 Tio João 5kg | R$ 21,90 (Unidade)", "Arroz Integral Camil 1kg | R$ 7,49 (Unidade)" },
                Compra.Produtos(s.Linha("Arroz")));

            tela = s.Tocar("Ofertas");
            Assert.Equal(6, Compra.Produtos(tela).Length);
            Assert.Contains("Tomate Italiano | R$ 7,90 (KG)", Compra.Produtos(tela));

            s.Digitar("entryProcurar", "cafe moido");
            Assert.Equal(new[] { "Café Torrado e Moído 500g | R$ 17,90 (Unidade)" }, Compra.Produtos(s.Tocar("btnProcurar")));
            s.Executar("codigo 7891000100035");
            Assert.Equal(new[] { "Leite Integral 1L | R$ 6,00 (Unidade)" }, Compra.Produtos(s.Tocar("btnProcurarScan")));

            s.Tocar("Fidelidade");
            // Tiles #2 and #3 on the loyalty list are the soap and the beans, which is why those
            // two come back from Favoritos below.
            s.Tocar("imgFavorito #2");
            Assert.Contains("tocável imgFavorito #3: coracaoCheio.png", s.Tocar("imgFavorito #3"));
            tela = s.Tocar("Favoritos");
            Assert.Equal(new[] { "Sabão em Pó 1kg | R$ 9,90 (Unidade)", "Feijão Carioca Camil 1kg | R$ 7,49 (Unidade)" }, Compra.Produtos(tela));
            Assert.Contains("tocável imgFavorito #2: coracaoCheio.png", tela);
        }

        [Fact]
        public void Ordenar_e_filtrar_releem_a_lista_local()
        {
            using var s = new Sessao();
            Compra.Catalogo(s);
            s.Tocar("Ofertas");
            // The count of funcao=31 requests is taken before sorting and filtering so that the
            // last assertion can show neither step asked the server again.
            int listagens = Regex.Matches(s.Servidor.Log, "funcao=31").Count;
            s.Tocar("Ofertas especiais");
            string tela = s.Tocar("Menor Preço");
            Assert.Contains("tocável: Menor Preço", tela);
            // "Menor Preço" orders the six offers by ascending price.
            Assert.Equal(new[] { "Leite Integral 1L | R$ 6,00 (Unidade)", "Tomate Italiano | R$ 7,90 (KG)", "Sabão em Pó 1kg | R$ 9,90 (Unidade)",
                "Café Torrado e Moído 500g | R$ 17,90 (Unidade)", "Arroz Tipo 1 Tio João 5kg | R$ 21,90 (Unidade)", "Contrafilé Bovino | R$ 39,90 (KG)" },
                Compra.Produtos(tela));

            s.Tocar("Filtros");
            s.Tocar("Características");
            s.Tocar("Orgânico");
            Assert.Equal(new[] { "Tomate Italiano | R$ 7,90 (KG)" }, Compra.Produtos(s.Tocar("Aplicar filtros")));
            // The asterisk marks the filter group that still has an active choice when the filter
            // panel is reopened.
            Assert.Contains("tocável: Características*", s.Tocar("Filtros"));
            Assert.Equal(6, Compra.Produtos(s.Tocar("limpar filtros")).Length);
            Assert.Equal(listagens, Regex.Matches(s.Servidor.Log, "funcao=31").Count);
        }

        [Fact]
        public void Trocar_de_filial_recarrega_o_catalogo_e_reprecifica_o_carrinho()
        {
            using var s = new Sessao();
            Compra.Catalogo(s);
            Compra.Adicionar(s, "arroz tipo");
            // The beef is added at its default 0,250 kg: 21,90 + 0,250 × 69,90 = 21,90 + 17,475,
            // shown rounded as 39,38.
            Assert.Contains("texto: Carrinho - R$ 39,38", Compra.Adicionar(s, "picanha"));   // 21,90 + 0,250 kg × 69,90

            s.Tocar("GridFilial");
            s.Linha("Lorvizo São José");
            Assert.Equal("alerta Quarito: Como já existem itens no carrinho e você alterou a filial, teremos que verificar todos os seus itens. [OK]", s.Dialogo);
            // Answering the alert starts the revalidation, which reprices the rice and drops the
            // beef.
            string tela = s.Responder();
            Assert.Contains("tocável GridFilial: Lorvizo São José |", tela);
            Assert.Contains("texto: Carrinho - R$ 25,90", tela);   // the branch's price, and no beef there
            tela = s.Tocar("pedidosComprasIconToolBar.png");
            Assert.Contains("tocável: Arroz Tipo 1 Tio João 5kg | R$ 25,90 (Unidade)", tela);
            Assert.DoesNotContain("Picanha", tela);
        }

        [Fact]
        public void Trocar_de_filial_com_o_carrinho_vazio_ou_sem_resposta_do_servidor()
        {
            using var s = new Sessao();
            Compra.Catalogo(s);
            Compra.Adicionar(s, "picanha");
            s.Tocar("GridFilial");
            s.Linha("Lorvizo São José");
            // The only item in the cart is the beef, which the new branch lacks, so the
            // revalidation leaves the cart empty and a second alert follows.
            s.Responder();
            Assert.StartsWith("alerta Quarito: A mudança da filial fez com que seu carrinho de compras fosse esvaziado.", s.Dialogo);
            s.Responder();
            // With the cart empty, changing the branch brings no alert, so both switches take
            // effect directly.
            s.Tocar("GridFilial");
            s.Linha("Lorvizo Centro");
            s.Tocar("GridFilial");
            Assert.Contains("tocável GridFilial: Lorvizo São José |", s.Linha("Lorvizo São José"));   // back to the emptied cart's branch

            Compra.Adicionar(s, "arroz tipo");
            s.Servidor.Dispose();   // the revalidation gets no answer: the cart stays
            s.Tocar("GridFilial");
            s.Linha("Lorvizo Centro");
            s.Responder();
            Assert.Equal("alerta Quarito: Ops! Verifique sua conexão. [OK]", s.Dialogo);
            s.Responder();
            // The cart still holds the rice at the São José price, so the failed revalidation
            // changed nothing.
            Assert.Contains("texto: Carrinho - R$ 25,90", s.Responder());
        }

        [Fact]
        public void Carrinho_soma_unidades_quilos_e_leve_3_pague_2_guarda_a_observacao_e_abre_a_entrega()
        {
            using var s = new Sessao();
            Compra.Catalogo(s);
            // Three milks at 6,00 under "leve 3, pague 2" cost 2 × 6,00 = 12,00, shown as 4,00
            // each.
            Assert.Contains("Leite Integral 1L | R$ 4,00 (Unidade)", Compra.Adicionar(s, "7891000100035", "3"));   // leve 3, pague 2
            Compra.Adicionar(s, "tomate", "1,500");
            string tela = Compra.Adicionar(s, "agua mineral");
            Assert.Contains("seletor pckQuantidade: 6 {6 | 12 | 18", tela);   // sold by the half dozen
            // The plus button steps by the sale unit, raising the water from 6 to 12.
            s.Tocar("frameMais");
            // Tapping the tile opens the item's popup, where the note is typed; "fora" taps
            // outside it to close it.
            s.Tocar("stckItem");
            s.Digitar("edtObservacao", "bem gelada");
            // The tomatoes cost 1,500 × 7,90 = 11,85, and the water costs 12 × 1,99 = 23,88.
            Assert.Contains("texto: Carrinho - R$ 47,73", s.Executar("fora"));   // 12,00 + 11,85 + 12 × 1,99

            tela = s.Tocar("pedidosComprasIconToolBar.png");
            Assert.Contains("tocável: Leite Integral 1L | R$ 4,00 (Unidade)", tela);
            Assert.Contains("seletor pckQuantidade #2: 1,500", tela);
            Assert.Contains("seletor pckQuantidade #3: 12 {6 | 12", tela);
            Assert.Contains("texto: Total parcial - R$ 47,73", tela);
            Assert.Contains("campo edtObservacao [Observação]: bem gelada", s.Tocar("Água Mineral sem Gás 500ml"));
            s.Executar("fora");

            tela = s.Tocar("Leite Integral 1L");   // a "leve N" product's popup in the cart
            Assert.Contains("texto: R$ 4,00", tela);
            Assert.Contains("texto: Leve 3, pague 2", tela);
            s.Executar("fora");
            Assert.Contains("tocável: Leite Integral 1L | R$ 4,50 (Unidade)", s.Tocar("frameMais #1"));   // a 4th is paid: (3 × 4,00 + 6,00) / 4
            // Deleting the tomatoes leaves the milk at 4 × 4,50 = 18,00 plus 23,88 for the water,
            // giving 41,88.
            s.Tocar("imgDelete #2");
            tela = s.Responder("Sim");
            Assert.DoesNotContain("Tomate", tela);
            Assert.Contains("texto: Total parcial - R$ 41,88", tela);

            tela = s.Tocar("Escolha de entrega");
            Assert.Contains("=== pedidosComprasAppCheckOutView ===", tela);
            Assert.Contains("texto: R$ 41,88", tela);
            Assert.Contains("GET funcao=33", s.Servidor.Log);
        }

        [Fact]
        public void Enganos_do_cliente_mostram_a_mensagem_do_app()
        {
            using var s = new Sessao();
            Compra.Catalogo(s);
            s.Tocar("pedidosComprasIconToolBar.png");
            Assert.Equal("alerta Quarito: Não existem itens no carrinho! [OK]", s.Dialogo);
            s.Responder();
            s.Tocar("Favoritos");
            Assert.Equal("alerta Quarito: Você não possui nenhum item marcado como favorito! [OK]", s.Dialogo);
            s.Responder();
            // A two-letter search is rejected with an alert of its own.
            s.Digitar("entryProcurar", "ca");
            s.Tocar("btnProcurar");
            Assert.Equal("alerta Quarito: Digite uma descrição mais detalhada! [OK]", s.Dialogo);
            s.Responder();
            s.Digitar("entryProcurar", "caviar");
            s.Tocar("btnProcurar");
            Assert.Equal("alerta Quarito: Nenhum Produto encontrado! [OK]", s.Dialogo);
            s.Responder();

            Compra.Adicionar(s, "7891000100035");
            s.Tocar("pedidosComprasIconToolBar.png");
            s.Tocar("Escolha de entrega");
            // The milk alone, at 6,00, falls below both minimum values.
            Assert.Equal("alerta Quarito: O valor total da compra não atingiu o valor Mínimo \n Valor Mínimo Retirada: R$ 20,00 \n Valor Mínimo Entrega: R$ 50,00 [OK]", s.Dialogo);
            Assert.Contains("=== pedidosComprasAppCarrinhoView ===", s.Responder());
            // The refused checkout never sent a funcao=36 request.
            Assert.DoesNotContain("funcao=36", s.Servidor.Log);
        }

        [Fact]
        public void Adicionar_um_produto_que_ja_esta_no_carrinho_nao_cria_outra_linha()
        {
            using var s = new Sessao();
            Compra.Catalogo(s);
            // The favourite is set while the first customer is logged in, and the second customer
            // then finds it on the same device.
            s.Tocar("imgFavorito #3");   // the first customer's favourite stays on the phone
            // The drawer's "Sair" logs out and returns to the login screen for the second
            // customer.
            s.Executar("gaveta");
            s.Linha("Sair");
            s.NovoCliente("11144477735", "segredo2", "JOAO LIMA");
            s.Entrar("111.444.777-35", "segredo2");
            s.Tocar("Pedido de Compras");
            s.Tocar("imgFavorito #3");
            // Two taps by this customer leave the beans with two favourite rows, one of them from
            // the first customer.
            s.Tocar("imgFavorito #3");
            string tela = s.Tocar("Fidelidade");
            Assert.Equal(2, Compra.Produtos(tela).Count(p => p.StartsWith("Feijão")));   // one tile per favourite row
            s.Tocar("stckAddItem #3");
            // The second add of the same product must leave the total at one unit's price, 7,49.
            Assert.Contains("texto: Carrinho - R$ 7,49", s.Tocar("stckAddItem #3"));
            tela = s.Tocar("pedidosComprasIconToolBar.png");
            Assert.Contains("tocável: Feijão Carioca Camil 1kg | R$ 7,49 (Unidade)", tela);   // one row, not "#1" and "#2"
            Assert.Contains("texto: Total parcial - R$ 7,49", tela);
        }
    }
}
