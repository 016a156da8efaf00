/*
 * Each test opens its own Sessao, fills a cart through Compra, and steps through the checkout
 * screens by tapping, typing, picking rows and answering dialogs, each step returning the screen's
 * text. The tests check that text and the pending dialog. They then read what the server stored:
 * its orders for customer 1, an order's items, and its log line for the finalized order. Money
 * typed into amount fields is read as cents, so the totals and change below are worked out in
 * reais from the cart prices.
 */
using System.Net.Http;
using System.Text;
using Xunit;

namespace lorviZo.Tests
{
    // Checkout jobs: store pickup and home delivery, to a finalized order.
    public class CheckoutTests
    {
        /// <summary>The orders the server holds for the customer (funcao 37; the only customer is number 1).</summary>
        static string Pedidos(Sessao s) => s.Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=37&FILIAL=0&STATUS=0&cd_tipoEntrega=0&numero_cliente=1&datePicker=30");

        /// <summary>
        /// Typed digits are cents: "3000" is 30,00, under the 43,80 total, so it is refused with an
        /// alert; "5000" is 50,00 and leaves 50,00 − 43,80 = 6,20 of change.
        /// </summary>
        [Fact]
        public void Retirada_na_loja_com_troco_finaliza_o_pedido_e_esvazia_o_carrinho()
        {
            using var s = new Sessao();
            Compra.Entrega(s, "arroz tipo=2");   // 2 × 21,90
            // frameShop chooses store pickup, which opens the pickup slot list; Linha picks a row
            // by its text.
            s.Tocar("frameShop");
            s.Linha("10:00 às 12:00");
            s.Digitar("entryValorPagamento", "3000");
            s.Tocar("Salvar");
            Assert.StartsWith("alerta Quarito: O valor 'Troco Para' deve ser maior que o valor da compra", s.Dialogo);
            s.Responder();
            s.Digitar("entryValorPagamento", "5000");
            string tela = s.Tocar("Salvar");
            Assert.Contains("=== pedidosComprasAppHorariosEntregasView ===", tela);
            Assert.Contains("texto: Lorvizo Centro", tela);
            Assert.Contains("tocável: 10:00 às 12:00", tela);
            Assert.Contains("texto: Valor para Troco\ntexto: R$ 6,20", tela);

            // The review lists each cart line as quantity times unit price, 2 × 21,90 = 43,80,
            // which with no delivery fee is also the total.
            tela = s.Tocar("Revisar pedido");
            Assert.Contains("[1] Arroz Tipo 1 Tio João 5kg | Qtd: 2 (Unidade) | R$ 43,80", tela);
            Assert.Contains("texto: Valor total\ntexto: R$ 43,80", tela);
            Assert.Contains("texto: Valor para Troco\ntexto: R$ 6,20", tela);
            // Finalizar sends the order and shows the confirmation; Ok returns to the main menu.
            Assert.Contains("texto: Tudo certo!", s.Tocar("Finalizar"));
            Assert.Contains("=== menuView ===", s.Tocar("Ok"));

            // The first order gets ID 1, and cd_tipoEntrega 1 marks pickup, against 2 for delivery
            // below; the JSON decimals use a point.
            string pedidos = Pedidos(s);
            Assert.Contains("\"ID\":1,", pedidos);
            Assert.Contains("\"horarioEntrega\":\"10:00 às 12:00\",\"cd_tipoEntrega\":1", pedidos);
            Assert.Contains("\"valorTotal\":43.80,", pedidos);
            // Funcao 39 returns the items of order 1, which must carry the rice's product code.
            Assert.Contains("\"cd_mercadoria\":1001,", s.Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=39&cd_pedidoCompra=1&filial=0"));
            // The log keeps the cash handed over, 50,00, not the 6,20 given back.
            Assert.Contains("(pedido 1: retirada 10:00 às 12:00, Dinheiro, troco para 50,00)", s.Servidor.Log);
            // Finalizing empties the cart, so the shopping page shows 0,00.
            Assert.Contains("texto: Carrinho - R$ 0,00", s.Tocar("Pedido de Compras"));
        }

        [Fact]
        public void Entrega_no_primeiro_endereco_cadastrado_pelo_CEP()
        {
            using var s = new Sessao();
            Compra.Entrega(s, "arroz tipo=3");   // 65,70, over the delivery minimum of 50,00
            s.Tocar("frameCar");   // no saved address: the slots come first
            s.Linha("09:00 às 12:00");
            // A card payment has no change to compute, so no amount is typed before saving.
            s.Escolher("pckFormaPagamento", "Cartão de Crédito");
            s.Tocar("Salvar");
            s.Tocar("Novo Endereço");
            // A seven-digit code is refused for its length, and an eight-digit code the lookup
            // does not know gets a second alert; only a known code fills neighbourhood and street.
            s.Digitar("entryCEP", "8002031");
            s.Tocar("Buscar");
            Assert.Equal("alerta Quarito: Digite um CEP com 8 dígitos [OK]", s.Dialogo);
            s.Responder();
            s.Digitar("entryCEP", "99999999");
            s.Tocar("Buscar");
            Assert.Equal("alerta Quarito: CEP Invalido [OK]", s.Dialogo);
            s.Responder();
            s.Digitar("entryCEP", "80020310");
            string tela = s.Tocar("Buscar");
            Assert.Contains("seletor pckBairro: Centro", tela);
            Assert.Contains("campo entryEnderecoMunicipio [Endereço]: Rua XV de Novembro", tela);
            // Only the house number is typed; the street and neighbourhood come from the lookup.
            s.Digitar("entryNumeroMunicipio", "100");

            // The address row shows the street with only its first letter in capitals, while the
            // server keeps it as looked up, joined to the number by a comma.
            tela = s.Tocar("Salvar");
            Assert.Contains("tocável GridEndereco: Detalhes da entrega | Rua xv de novembro, 100, centro | Curitiba, PR | 80020310", tela);
            // The 5,00 fee is added to the cart's 65,70, giving 70,70.
            Assert.Contains("texto: Taxa de entrega\ntexto: + R$ 5,00", tela);
            Assert.Contains("texto: Valor total\ntexto: R$ 70,70", tela);
            tela = s.Tocar("Revisar pedido");
            Assert.Contains("texto: Entrega em domicílio", tela);
            Assert.Contains("texto: Tipo Pagamento\ntexto: Cartão de Crédito", tela);
            Assert.Contains("texto: Tudo certo!", s.Tocar("Finalizar"));
            s.Tocar("Ok");

            string pedidos = Pedidos(s);
            Assert.Contains("\"valorEntrega\":5.00,\"horarioEntrega\":\"09:00 às 12:00\",\"cd_tipoEntrega\":2,\"endereco\":\"Rua XV de Novembro, 100\",\"bairro\":\"Centro\"", pedidos);
            Assert.Contains("\"valorTotal\":70.70,", pedidos);
        }

        /// <summary>
        /// The address is posted straight to the server before the delivery choice is opened, so
        /// that page lists it and the slot is picked after it.
        /// </summary>
        [Fact]
        public void Entrega_num_endereco_salvo_com_troco_sobre_o_total_com_a_taxa()
        {
            using var s = new Sessao();
            Compra.Carrinho(s, "arroz tipo=3");
            // The customer's address saved before (funcao 34, as the new-address popup saves it).
            using (var http = new HttpClient())
            {
                var corpo = new StringContent("{\"CEP\":\"80420010\",\"endereco\":\"Avenida do Batel, 50\",\"municipio\":\"Curitiba\",\"bairro\":\"Batel\",\"estado\":\"PR\"}", Encoding.UTF8, "application/json");
                // The server reports error false when the address is stored for customer 1.
                Assert.Contains("\"error\":false", http.PostAsync(s.Servidor.Url + "LoyaltyAPIWeb/?token=t&funcao=34&cdCliente=1&FILIAL=1&valorTotalCompra=0", corpo).Result.Content.ReadAsStringAsync().Result);
            }
            s.Tocar("Escolha de entrega");
            string tela = s.Tocar("frameCar");
            Assert.Contains("[1] Avenida do Batel, 50 | Curitiba | Batel | 80420010", tela);
            s.Linha("Avenida do Batel");
            s.Linha("13:00 às 18:00");
            // The typed 10000 reads as 100,00; with this address's 7,00 fee the total is 65,70 +
            // 7,00 = 72,70, and the change is 100,00 − 72,70 = 27,30.
            s.Digitar("entryValorPagamento", "10000");
            tela = s.Tocar("Salvar");
            Assert.Contains("texto: Taxa de entrega\ntexto: + R$ 7,00", tela);
            Assert.Contains("texto: Valor total\ntexto: R$ 72,70", tela);
            Assert.Contains("texto: Valor para Troco\ntexto: R$ 27,30", tela);
            tela = s.Tocar("Revisar pedido");
            Assert.Contains("texto: Valor total\ntexto: R$ 72,70", tela);
            Assert.Contains("texto: Valor para Troco\ntexto: R$ 27,30", tela);
            s.Tocar("Finalizar");
            Assert.Contains("(pedido 1: entrega 13:00 às 18:00, Dinheiro, troco para 100,00)", s.Servidor.Log);
        }

        [Fact]
        public void Cada_metodo_tem_o_seu_valor_minimo()
        {
            using var s = new Sessao();
            Compra.Entrega(s, "arroz tipo");   // 21,90: pickup (20,00) yes, delivery (50,00) no
            s.Tocar("frameCar");
            Assert.Equal("alerta Loja Modelo: O valor total da compra não atingiu o valor Mínimo de R$ 50,00 para Entrega [OK]", s.Dialogo);
            // Dismissing the alert leaves the user on the checkout page, where pickup can still be
            // chosen.
            Assert.Contains("=== pedidosComprasAppCheckOutView ===", s.Responder());
            Assert.Contains("lista lsthorarios:", s.Tocar("frameShop"));
        }
    }
}
