/*
 * Each test builds a finalized order for a new customer on a new server and then drives the order
 * pages: the list, the details, copying an order to the cart, cancelling, and the swap page.
 * Pedido and Finalizar follow the customer's screens to the "Tudo certo!" confirmation. Separar
 * plays the store's part by changing an item's status through classesAPP's own class, and waits
 * for its completion event. Itens reads the order's stored items back from the server. Each Sessao
 * starts its own server, so the first order is always Nº 1 and the first customer is 1, and the
 * tests hard-code both numbers.
 */
using System.Net.Http;
using System.Text;
using classesAPP;
using Xunit;

namespace lorviZo.Tests
{
    // Orders jobs: my orders and details, copy an order to the cart, cancel, substitutes.
    public class PedidosTests
    {
        /// <summary>
        /// A finalized order, made as the customer makes it: catalogue, cart, "Escolha de entrega" (Compra),
        /// store pickup at 08:00 às 10:00 by credit card, review, Finalizar; back on the menu.
        /// </summary>
        private static Sessao Pedido(params string[] itens)
        {
            var s = new Sessao();
            // Items are given as "description=quantity", with a comma for decimal kg quantities
            // such as "contrafil=1,500".
            Compra.Entrega(s, itens);
            s.Tocar("frameShop");
            Finalizar(s, "08:00 às 10:00");
            return s;
        }

        /// <summary>
        /// The time slot and the payment form must both be set before Salvar. The review must
        /// report "Tudo certo!" before the final Ok returns to the menu.
        /// </summary>
        private static void Finalizar(Sessao s, string horario)
        {
            s.Linha(horario);
            s.Escolher("pckFormaPagamento", "Cartão de Crédito");
            s.Tocar("Salvar");
            s.Tocar("Revisar pedido");
            Assert.Contains("texto: Tudo certo!", s.Tocar("Finalizar"));
            s.Tocar("Ok");
        }

        /// <summary>
        /// 2 × R$ 21,90 + 3 × R$ 4,00 = R$ 55,80, the order total the tests below expect.
        /// </summary>
        private static Sessao ArrozELeite() => Pedido("arroz tipo=2", "leite integral=3");

        /// <summary>The store's side puts order item <paramref name="id"/> in a status (3 = awaiting the customer's swap), as classesAPP does it (funcao 119).</summary>
        private static void Separar(Sessao s, int id, int status)
        {
            // feito turns true only when the completion event reports no error. An error leaves it
            // false, so Aguardar waits until its time limit.
            bool feito = false;
            var item = new classPedidosComprasAppMercadorias();
            item.onClassPedidosComprasAppMercadoriasCompleted += (o, e) => feito = !e.erro;
            item.alterarQuantidadeStatus(id, 0, status, "un", 0, "", 1, 7);
            s.Aguardar(() => feito);
        }

        /// <summary>
        /// Raw JSON of order 1's items as the server stores them; tests search it for exact field
        /// sequences.
        /// </summary>
        private static string Itens(Sessao s) => s.Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=39&cd_pedidoCompra=1&filial=0");

        [Fact]
        public void Minhas_compras_lista_os_pedidos_e_o_pedido_abre_com_endereco_horario_e_itens()
        {
            using var s = new Sessao();
            // Only fills the cart here; the delivery choice is made below, after the address
            // exists.
            Compra.Carrinho(s, "arroz tipo=3", "leite integral=3");
            // The customer's saved address (funcao 34, as the new-address popup saves it); delivery there.
            using (var http = new HttpClient())
            {
                var corpo = new StringContent("{\"CEP\":\"80420010\",\"endereco\":\"Avenida do Batel, 50\",\"municipio\":\"Curitiba\",\"bairro\":\"Batel\",\"estado\":\"PR\"}", Encoding.UTF8, "application/json");
                // Saves the address on the server for customer 1, so it is listed when home
                // delivery is chosen.
                Assert.Contains("\"error\":false", http.PostAsync(s.Servidor.Url + "LoyaltyAPIWeb/?token=t&funcao=34&cdCliente=1&FILIAL=1&valorTotalCompra=0", corpo).Result.Content.ReadAsStringAsync().Result);
            }
            s.Tocar("Escolha de entrega");
            // frameCar picks home delivery, and the next line picks the saved address.
            s.Tocar("frameCar");
            s.Linha("Avenida do Batel");
            Finalizar(s, "13:00 às 18:00");

            string tela = s.Tocar("Minhas Compras");
            Assert.Contains("=== Minhas Compras (pedidosComprasAppMinhasComprasView) ===", tela);
            // The list row shows the order number, total, delivery kind and status, with a new
            // order pending separation.
            Assert.Contains("[1] Pedido Nº 1 | R$ 84,70 | Entrega em domicílio | Pendente de separação", tela);

            tela = s.Linha("Pedido Nº 1").Replace("\r", "");
            Assert.Contains("=== Pedido Nº 1 (pedidosComprasAppDetalhesPedidoView) ===", tela);
            // The address lines are nested one level deep in the screen text, so they carry two
            // spaces of indent.
            Assert.Contains("texto: Avenida do Batel, 50\n  texto: Curitiba, Batel\n  texto: 80420010", tela);
            Assert.Contains("texto: 13:00 às 18:00", tela);
            // Each item's Valor is price times quantity: 3 × R$ 21,90 = R$ 65,70 and 3 × R$ 4,00 =
            // R$ 12,00.
            Assert.Contains("[1] Arroz Tipo 1 Tio João 5kg | Valor: R$ 65,70 | Qtd: 3 (Unidade) | Pendente de separação", tela);
            Assert.Contains("[2] Leite Integral 1L | Valor: R$ 12,00 | Qtd: 3 (Unidade) | Pendente de separação", tela);
        }

        [Fact]
        public void Copiar_pedido_poe_os_itens_no_carrinho_e_o_abre()
        {
            using var s = ArrozELeite();
            s.Tocar("Minhas Compras");
            // option.png opens the order's action menu in the list.
            s.Tocar("option.png");
            s.Tocar("Copiar pedido para o carrinho");
            Assert.Contains("serão copiados para seu carrinho de compras", s.Dialogo);
            // Answering Sim copies the items and opens the cart right away.
            string tela = s.Responder("Sim");
            Assert.Contains("=== pedidosComprasAppCarrinhoView ===", tela);
            Assert.Contains("tocável: Arroz Tipo 1 Tio João 5kg | R$ 21,90 (Unidade)", tela);
            // Each quantity picker starts at the ordered quantity.
            Assert.Contains("seletor pckQuantidade #1: 2 {", tela);
            Assert.Contains("tocável: Leite Integral 1L | R$ 4,00 (Unidade)", tela);
            Assert.Contains("seletor pckQuantidade #2: 3 {", tela);
            // The copied cart totals the same as the original order: 43,80 + 12,00 = 55,80.
            Assert.Contains("Total parcial - R$ 55,80", tela);

            // Closed, the cart leaves Minhas Compras, where back goes to the menu at once.
            Assert.Contains("(pedidosComprasAppMinhasComprasView)", s.Tocar("close.png"));
            // After the cart is closed, going back goes straight to the menu.
            Assert.Contains("=== menuView ===", s.Voltar());
        }

        [Fact]
        public void Cancelar_pedido_pendente_recarrega_a_lista_com_o_pedido_cancelado()
        {
            using var s = ArrozELeite();
            s.Tocar("Minhas Compras");
            s.Tocar("option.png");
            s.Tocar("Cancelar pedido");
            // The exact dialog text, including its two buttons, as the device shows it.
            Assert.Equal("alerta Quarito: Deseja mesmo cancelar esse pedido de compras? [Sim] [Não]", s.Dialogo);
            string tela = s.Responder("Sim");
            // After confirming, the list reloads and the row shows the cancelled status.
            Assert.Contains("[1] Pedido Nº 1 | R$ 55,80 | Retirada na filial | Cancelado", tela);
            // The server lists order 1 among customer 1's orders filtered with STATUS=5, so the
            // cancellation was stored there too.
            Assert.Contains("\"ID\":1,", s.Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=37&numero_cliente=1&datePicker=365&STATUS=5"));

            // A cancelled order does not open, back leaves for the menu, and it cannot be cancelled again.
            Assert.Contains("(pedidosComprasAppMinhasComprasView)", s.Linha("Pedido Nº 1"));
            Assert.Contains("=== menuView ===", s.Voltar());
            s.Tocar("Minhas Compras");
            s.Tocar("option.png");
            s.Tocar("Cancelar pedido");
            // For a cancelled order the option gives no confirmation dialog.
            Assert.Null(s.Dialogo);
        }

        [Fact]
        public void Substituto_escolhido_para_o_item_aguardando_troca_fica_no_pedido()
        {
            using var s = ArrozELeite();
            // Order item 1 is the rice, which moves to status 3.
            Separar(s, 1, 3);
            Assert.Contains("[1] Pedido Nº 1 | R$ 55,80 | Retirada na filial | Aguardando troca do cliente", s.Tocar("Minhas Compras"));
            string tela = s.Linha("Pedido Nº 1").Replace("\r", "");
            Assert.Contains("texto: Retirada na filial\n  texto: Lorvizo Centro", tela);
            // The awaiting item shows 0 separated, and its row carries the swap icon.
            Assert.Contains("[1] Arroz Tipo 1 Tio João 5kg | Valor: R$ 43,80 | Qtd: 2 (Unidade) | Separado: 0 (Unidade) | Aguardando troca", tela);

            // The swap page lists the suggested product with its price, plus the option not to
            // substitute.
            tela = s.Tocar("changeIcon.png");
            Assert.Contains("=== pedidosComprasAppTrocaMercadoriaView ===", tela);
            Assert.Contains("texto: Arroz Integral Camil 1kg\ntexto: R$ 7,49 (Unidade)", tela.Replace("\r", ""));
            Assert.Contains("texto: Não fazer a substituição", tela);
            s.Tocar("imgDelete");
            s.Tocar("frameMais");
            // Saving returns to the order details, which now hold the original item and the new
            // one.
            tela = s.Tocar("Salvar");
            Assert.Contains("=== Pedido Nº 1 (pedidosComprasAppDetalhesPedidoView) ===", tela);
            Assert.Contains("[1] Arroz Tipo 1 Tio João 5kg | Valor: R$ 43,80 | Qtd: 2 (Unidade) | Separado: 0 (Unidade) | Desistência ou indisponível", tela);
            // Item [2] is the milk, so the substitute becomes [3]; its value is 3 × R$ 7,49 = R$
            // 22,47.
            Assert.Contains("[3] Arroz Integral Camil 1kg | Valor: R$ 22,47 | Qtd: 3 (Unidade) | Pendente de separação", tela);
            // No item awaits a swap any more, so the icon is gone.
            Assert.DoesNotContain("changeIcon.png", tela);

            string itens = Itens(s);
            // The substitute is stored on order 1 as a new item with status 1 and cd_statusPai 0.
            Assert.Contains("\"descricao\":\"Arroz Integral Camil 1kg\",\"cd_mercadoria\":1013,\"cd_PedidosComprasApp\":1,\"cd_statusPai\":0,\"cd_status\":1,\"quantidade\":3", itens);
            Assert.Contains("\"observacao\":\"Substituído a pedido do cliente\"", itens);
        }

        [Fact]
        public void Troca_pede_uma_escolha_e_nao_substituir_tira_o_item_tambem_para_kg_vendido_em_multiplos()
        {
            using var s = Pedido("contrafil=1,500");
            Separar(s, 1, 3);
            s.Tocar("Minhas Compras");
            s.Linha("Pedido Nº 1");
            // The row of an item awaiting a swap opens it too; the suggestion is a kg cut sold by 0,250.
            string tela = s.Linha("Contrafilé");
            Assert.Contains("texto: Picanha Bovina", tela);

            // Saving with nothing chosen is refused with a warning.
            s.Tocar("Salvar");
            Assert.Contains("Você deve selecionar uma ou mais mercadorias listadas acima", s.Dialogo);
            s.Responder();
            s.Tocar("imgDelete");
            // After the box is tapped, imgDelete shows the empty box and another tappable shows
            // the checked one.
            tela = s.Tocar("box.png");
            Assert.Contains("tocável imgDelete: box.png", tela);
            Assert.Contains("tocável: boxCheck.png", tela);
            s.Tocar("Salvar");
            // Choosing not to substitute asks for confirmation first; cancelar keeps the page open
            // without saving.
            Assert.Contains("Ela será removida do seu pedido [cancelar] [OK]", s.Dialogo);
            Assert.Contains("=== pedidosComprasAppTrocaMercadoriaView ===", s.Responder("cancelar"));
            s.Tocar("Salvar");
            tela = s.Responder("OK");
            // The item is marked as given up, and its value stays that of the 1,500 kg ordered.
            Assert.Contains("[1] Contrafilé Bovino | Valor: R$ 59,85 | Qtd: 1,500 (Kg) | Separado: 0,000 (Kg) | Desistência ou indisponível", tela);
            // No substitute was chosen, so no second item is added to the order.
            Assert.DoesNotContain("[2]", tela);
            Assert.Contains("\"observacao\":\"Cliente optou por não substituir\"", Itens(s));
        }
    }
}
