// Menu, loyalty, chat and product look-up jobs, each from the start after a login.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using classesAPP;
using Newtonsoft.Json;
using Xunit;

namespace lorviZo.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Every test uses this one customer. The login types the CPF with its mask, while the
        /// sign-up stores it as bare digits.
        /// </summary>
        private const string Cpf = "52998224725", Senha = "segredo1";
        /// <summary>
        /// A base64 PNG that the chat test writes to the data folder and sends. That test then
        /// reads the image's width and height back from the stored copy.
        /// </summary>
        private const string Png2x1 = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAIAAAB7QOjdAAAAD0lEQVR4nGP4z8DA8J8BAAf/Af8Bf4mnAAAAAElFTkSuQmCC";
        /// <summary>
        /// Shared by every test in the class for the store-side POSTs, because Sessao.Servidor only
        /// offers GET.
        /// </summary>
        private static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// Signs the customer up, runs the optional hook, then logs in. Because the hook runs
        /// before login, anything it creates on the server is already there when the app loads data
        /// on its first entry.
        /// </summary>
        private static Sessao Logado(Action<Sessao> antes = null)
        {
            var s = new Sessao();
            s.NovoCliente(Cpf, Senha);
            antes?.Invoke(s);
            s.Entrar("529.982.247-25", Senha);
            return s;
        }

        /// <summary>A POST as the store's side sends it (funcao 7 with direction 2, or an order, funcao 35).</summary>
        private static void Postar(Sessao s, string funcao, string json)
        {
            // Blocks on .Result. Asserting on the reply makes a failed post stop the test here,
            // not at some later screen check.
            var resposta = http.PostAsync($"{s.Servidor.Url}LoyaltyAPIWeb/?token=t&funcao={funcao}",
                new StringContent(json, Encoding.UTF8, "application/json")).Result;
            Assert.Contains("\"error\":false", resposta.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Direction 2 stores the message as coming from the store. texto goes into the JSON as
        /// written, so callers pass plain text without quotes.
        /// </summary>
        private static void LojaEscreve(Sessao s, string texto) =>
            Postar(s, "7&MULT=2", $"{{\"CNPJ_CPF\":\"{Cpf}\",\"mensagem\":\"{texto}\",\"cd_direcaoEnvio\":2}}");

        /// <summary>
        /// Counts carousel entries in the screen text: three images render as "[1] (imagem)" to
        /// "[3] (imagem)" and give 3.
        /// </summary>
        private static int Carrossel(string tela) => Regex.Matches(tela, @"\[\d+\] \(imagem\)").Count;

        [Fact]
        public void Menu_primeira_entrada_guarda_filial_formas_e_carrossel_e_cada_bloco_e_item_abre_sua_pagina()
        {
            // The customer lives in São José dos Pinhais: the server's default branch for her is 2.
            using var s = Logado(x => x.Servidor.Get("LoyaltyAPIWeb/?funcao=2&JSON=" + Uri.EscapeDataString(
                $"{{\"NUMERO\":1,\"cpf\":\"{Cpf}\",\"municipio\":\"São José dos Pinhais\"}}")));
            // On the first screen after login the carousel already shows the three images the
            // first entry fetched.
            Assert.Equal(3, Carrossel(s.Tela()));
            // The app's local database connection, read directly to check what the first entry
            // stored.
            var banco = classModulo.conexaoGeral;
            Assert.Equal(2, banco.ExecuteScalar<int>("select filialDefault from tblConfig"));
            Assert.Equal(10, banco.ExecuteScalar<int>("select count(*) from tblFormasPagamentosApp"));
            Assert.Equal(3, banco.ExecuteScalar<int>("select count(*) from tblImagensCarrossel"));

            // bloco is the tile text on the menu, item is the drawer line, and pagina is the view
            // name shown in the page header as "(name) ===". Both routes must open the same page.
            var paginas = new (string bloco, string item, string pagina)[]
            {
                ("Produtos Fidelidade", "Produtos Fidelidade", "listaProdutosFidelidade"),
                ("Meus Dados", "Meus Dados", "alterarCadastroOtimizado"),
                ("Extrato Fidelidade", "Extrato Fidelidade", "extratoFidelidadeView"),
                ("Chat Ofertas", "Chat/Ofertas", "chatView"),
                ("Consulta Mercadoria", "Consulta Mercadoria", "scanView"),
                ("Lista de Compras", "Lista de Compras", "ListaComprasView"),
                ("Pedido de Compras", "Pedidos de Compras", "pedidosComprasAppView"),
                ("Minhas Compras", "Minhas Compras", "pedidosComprasAppMinhasComprasView"),
            };
            // Each round goes back to the menu through the drawer, opens the page from its tile,
            // then opens it again from the drawer.
            foreach (var (bloco, item, pagina) in paginas)
            {
                s.Executar("gaveta");
                Assert.Equal(3, Carrossel(s.Linha("Menu")));   // later entries: the carousel from the local table
                Assert.Contains($"({pagina}) ===", s.Tocar(bloco));
                // Some pages raise a dialog when they open; answering it lets the next step start
                // with no dialog pending.
                if (s.Dialogo != null) s.Responder();
                s.Executar("gaveta");
                Assert.Contains($"({pagina}) ===", s.Linha(item));
                // With no dialog this compares against an empty string and passes. With a dialog,
                // it must not say the list is empty.
                Assert.DoesNotContain("Nenhum Produto", s.Dialogo ?? "");
                if (s.Dialogo != null) s.Responder();
            }
            s.Executar("gaveta");
            // The picker's selected branch is the stored default branch 2. Without the hook (see
            // the loyalty products test) the same picker starts on Lorvizo Centro.
            Assert.Contains("seletor pckFiliais: Lorvizo São José {", s.Linha("Produtos Fidelidade"));
            s.Executar("gaveta");
            // Sair ends the session and shows the login screen.
            Assert.Contains("=== loginView ===", s.Linha("Sair"));
        }

        [Fact]
        public void Lembrete_do_carrinho_so_com_itens_e_abre_o_carrinho()
        {
            using var s = Logado();
            Assert.Contains("=== menuView ===", s.Tela());   // empty cart: no reminder

            s.Tocar("Pedido de Compras");
            // The cart total shown on the catalogue is the price of the single unit added.
            Assert.Contains("Carrinho - R$ 7,49", s.Tocar("stckAddItem #3"));   // Feijão Carioca

            // Restarting on the same data shows the reminder, because the cart kept in local data
            // is no longer empty. The popup carries the customer's name.
            string tela = s.Reiniciar();
            Assert.Contains("=== popup popUpMensagem ===", tela);
            Assert.Contains("texto: MARIA SOUZA", tela);
            // The reminder's button goes straight to the cart with the saved item and total.
            tela = s.Tocar("Ver meu carrinho");
            Assert.Contains("=== pedidosComprasAppCarrinhoView ===", tela);
            Assert.Contains("Feijão Carioca Camil 1kg | R$ 7,49 (Unidade)", tela);
            Assert.Contains("Total parcial - R$ 7,49", tela);
        }

        [Fact]
        public void Novas_mensagens_so_quando_a_loja_escreveu()
        {
            using var s = Logado();
            s.Tocar("Chat Ofertas");
            s.Digitar("txtMensagem", "Tem pão?");
            s.Tocar("img");
            s.Executar("gaveta");
            Assert.DoesNotContain("Novas Mensagens", s.Linha("Menu"));   // only her own message

            // The store's message is the first one with direction 2, which is what turns on the
            // marker.
            LojaEscreve(s, "Temos sim!");
            s.Executar("gaveta");
            // The marker becomes part of the tile text, so the tap below must use the full text to
            // find the tile.
            Assert.Contains("tocável: Chat Ofertas *Novas Mensagens", s.Linha("Menu"));
            Assert.Contains("Temos sim!", s.Tocar("Chat Ofertas *Novas Mensagens"));
        }

        [Fact]
        public void Produtos_fidelidade_da_filial_escolhida_e_detalhe()
        {
            using var s = Logado();
            // The picker lists both branches and starts on Lorvizo Centro.
            Assert.Contains("seletor pckFiliais: Lorvizo Centro {Lorvizo Centro | Lorvizo São José}", s.Tocar("Produtos Fidelidade"));

            // Choosing a branch reloads the list with that branch's offers only; Picanha is sold
            // only at Centro.
            string tela = s.Escolher("pckFiliais", "Lorvizo São José");
            // The discount is rounded, not truncated: (8,49 − 7,49) / 8,49 ≈ 11.8% shows as 12%,
            // and (12,90 − 9,90) / 12,90 ≈ 23.3% shows as 23%.
            Assert.Contains("Feijão Carioca Camil 1kg | De R$ | 8,49 | Por R$ | 7,49 | 12% OFF | Validade: | 31/12/2030", tela);
            Assert.Contains("Sabão em Pó 1kg | De R$ | 12,90 | Por R$ | 9,90 | 23% OFF", tela);
            Assert.DoesNotContain("Picanha", tela);

            // Dropping "\r" lets the multi-line expected text match on any platform's line
            // endings.
            tela = s.Linha("Sabão em Pó 1kg").Replace("\r", "");
            Assert.Contains("=== popup popUpView ===\ntexto: Sabão em Pó 1kg\nimagem imagemSelecionada: (imagem)\n" +
                "texto: De R$\ntexto: 12,90\ntexto: Por R$\ntexto: 9,90\ntexto: Validade:\ntexto: 31/12/2030", tela);
            // Going back closes the detail popup and returns to the list.
            Assert.Contains("(listaProdutosFidelidade) ===", s.Voltar());
        }

        [Fact]
        public void Extrato_fidelidade_lancamentos_e_total_de_estrelas()
        {
            // Sign-up bonus (10) and an order of 3 × R$ 69,90 (20 stars).
            using var s = Logado(x => Postar(x, "35", "{\"cd_cliente\":1,\"cd_filial\":1,\"horarioEntrega\":\"08:00 às 10:00\"," +
                "\"lstCarrinhoCompras\":[{\"cd_mercadoria\":1006,\"quantidade\":3}],\"objFormasPagamentos\":{\"id\":1}}"));

            string tela = s.Tocar("Extrato Fidelidade").Replace("\r", "");
            Assert.Contains("Estrelas: | 10 | Bônus de cadastro", tela);
            Assert.Contains("Estrelas: | 20 | Compra - Pedido Nº 1", tela);
            // The total is the sum of the entries, 10 + 20 = 30.
            Assert.Contains("texto: Total de estrelas:\ntexto: 30", tela);
        }

        [Fact]
        public void Chat_le_envia_texto_e_fotos_abre_imagem_e_info()
        {
            using var s = Logado();
            // The foto command takes its picture from a file, so the PNG is placed in the
            // session's data folder, which is deleted with the session.
            string foto = Path.Combine(s.PastaDados, "foto.png");
            File.WriteAllBytes(foto, Convert.FromBase64String(Png2x1));

            s.Tocar("Chat Ofertas");
            s.Digitar("txtMensagem", "Bom dia, tem pão?");
            // The sent message appears in the chat at once as entry [1].
            Assert.Contains("[1] Bom dia, tem pão?", s.Tocar("img"));
            LojaEscreve(s, "Temos sim!");
            s.Aguardar(() => s.Tela().Contains("[2] Temos sim!"), 8);   // the 5 s poll brings it

            // Each foto command sets the picture for the next pick. imgPlus takes it as a camera
            // shot and imgAlbum takes it from the gallery, so the two are stored in that order.
            s.Executar("foto " + foto);
            s.Tocar("imgPlus");
            s.Executar("foto " + foto);
            // Both pictures show in the chat as image messages.
            Assert.Equal(2, Regex.Matches(s.Tocar("imgAlbum"), @"imagem imgMsg: \(imagem\)").Count);

            // UltimoID=0 asks for every stored chat message of this customer, oldest first as the
            // order of the assertions shows.
            var guardadas = JsonConvert.DeserializeObject<classRetorno>(
                s.Servidor.Get($"LoyaltyAPIWeb/?funcao=29&CPF={Cpf}&MULT=2&UltimoID=0")).lstChatClientes;
            // Direction 1 is the customer and 2 is the store: text, store reply, camera picture,
            // gallery picture.
            Assert.Equal(new[] { 1, 2, 1, 1 }, guardadas.Select(m => m.cd_direcaoEnvio));
            // In a PNG the IHDR width is a big-endian 32-bit integer at byte 16, and the height is
            // at byte 20.
            Assert.Equal(2, BinaryPrimitives.ReadInt32BigEndian(guardadas[2].imagem.AsSpan(16)));    // camera: as taken
            Assert.Equal(400, BinaryPrimitives.ReadInt32BigEndian(guardadas[3].imagem.AsSpan(16)));  // gallery: resized to 400 × 200
            Assert.Equal(200, BinaryPrimitives.ReadInt32BigEndian(guardadas[3].imagem.AsSpan(20)));

            // Line "4" is the fourth message, the gallery picture, which opens full-size.
            Assert.Contains("(chatImagemView) ===", s.Linha("4"));
            Assert.Contains("(chatView) ===", s.Voltar());
            Assert.Contains("- Receba imagens e mensagens com ofertas especiais", s.Tocar("info"));
            Assert.Contains("(chatView) ===", s.Tocar("OK"));
        }

        [Fact]
        public void Consulta_por_codigo_de_barras_ou_descricao()
        {
            using var s = Logado();
            s.Tocar("Consulta Mercadoria");
            // Sets the barcode that the next camera scan returns; tapping camera then runs the
            // scan.
            s.Executar("codigo 7891000100028");
            string tela = s.Tocar("camera");
            Assert.Contains("=== popup popUpOtimizadaView ===", tela);
            Assert.Contains("texto: Feijão Carioca Camil 1kg", tela);
            Assert.Contains("texto: R$ 7,49 (Unidade)", tela);

            // Closes the product popup before the next scan.
            s.Voltar();
            // A code no product has, to check the not-found message.
            s.Executar("codigo 7890000000000");
            s.Tocar("camera");
            Assert.Contains("Não existe nenhum produto com o código/descrição: 7890000000000", s.Dialogo);
            s.Responder();

            // A typed description searches by name and lists every match with its price and any
            // promotion.
            s.Digitar("editorScan", "leite");
            tela = s.Tocar("Pesquisar");
            Assert.Contains("(scanMercadoriasView) ===", tela);
            Assert.Contains("[1] Leite Desnatado 1L | R$ 5,49 (Unidade)", tela);
            Assert.Contains("[2] Leite Integral 1L | R$ 6,00 (Unidade) | Leve 3, pague 2", tela);
            // Tapping a result row opens the same popup that a barcode hit opens.
            tela = s.Linha("Leite Integral 1L");
            Assert.Contains("=== popup popUpOtimizadaView ===", tela);
            Assert.Contains("texto: Leite Integral 1L", tela);
        }

        [Fact]
        public void Consulta_sem_texto_avisa_e_so_acha_o_que_a_filial_vende()
        {
            using var s = Logado();
            s.Tocar("Consulta Mercadoria");
            // Searching with an empty field gives a warning, not a search.
            s.Tocar("Pesquisar");
            Assert.Contains("Quarito: Código/Descrição inválido", s.Dialogo);
            s.Responder();

            s.Digitar("editorScan", "picanha");   // sold at Centro only
            // The search only covers products the selected branch sells, so the same text finds
            // nothing at São José.
            s.Escolher("pckFiliais", "Lorvizo São José");
            s.Tocar("Pesquisar");
            Assert.Contains("Não existe nenhum produto com o código/descrição: picanha", s.Dialogo);
            s.Responder();
            s.Escolher("pckFiliais", "Lorvizo Centro");
            // Back at Centro the product is found, priced per kg.
            Assert.Contains("texto: R$ 69,90 (Kg)", s.Tocar("Pesquisar"));
        }
    }
}
