/*
 * Works through shopping lists with two customers on the server, logged in as the first by
 * default. The tests cover creating and deleting lists, and adding, editing, marking bought,
 * filtering and deleting items. They share a list by CPF with the second customer and check
 * rejected input. Helpers wrap the repeated screen steps. Each test checks screen text and
 * dialogs, the lists and items the server returns, or that no request of a kind was logged.
 */
using Xunit;

namespace lorviZo.Tests
{
    public class ListasTests
    {
        private const string Maria = "529.982.247-25", Joao = "111.444.777-35";

        /// <summary>
        /// Creates both customers, so sharing has a second account to reach, then logs in with the
        /// given CPF and the first customer's password.
        /// </summary>
        private static Sessao Entrou(string cpf = Maria)
        {
            var s = new Sessao();
            s.NovoCliente("52998224725", "segredo1");
            s.NovoCliente("11144477735", "segredo2", "JOAO LIMA");
            s.Entrar(cpf, "segredo1");
            return s;
        }

        /// <summary>
        /// Types the title and taps Incluir, returning the list screen as it stands after the add.
        /// </summary>
        private static string NovaLista(Sessao s, string titulo)
        {
            s.Digitar("edtTitulo", titulo);
            return s.Tocar("Incluir");
        }

        /// <summary>
        /// Opens the item popup with the plus image, fills name, unit, quantity and price, and
        /// requires the confirmation dialog. Dismissing it returns the item list.
        /// </summary>
        private static string NovoItem(Sessao s, string nome, string qtd, string valor, string unidade = "Unidade")
        {
            s.Tocar("plusWhite.png");
            s.Digitar("entryNomeProduto", nome);
            s.Escolher("PckUnidades", unidade);
            s.Digitar("entryQuantidadeProduto", qtd);
            s.Digitar("entryValor", valor);
            s.Tocar("Incluir");
            Assert.Contains("Item Adicionado/Alterado!", s.Dialogo);
            return s.Responder();
        }

        /// <summary>
        /// Logs out from the drawer and back in as another customer; the server data stays the same
        /// across the switch.
        /// </summary>
        private static void Sair(Sessao s, string cpf, string senha)
        {
            s.Executar("gaveta");
            s.Linha("Sair");
            s.Entrar(cpf, senha);
        }

        [Fact]
        public void Cria_ve_e_apaga_as_proprias_listas()
        {
            // Lists are numbered on screen in the order added and show the creator's name, and the
            // title field is cleared after each add.
            using var s = Entrou();
            string tela = s.Tocar("Lista de Compras");
            Assert.Contains("=== Lista de compras (ListaComprasView) ===", tela);

            NovaLista(s, "Feira");
            tela = NovaLista(s, "Churrasco");
            Assert.Contains("[1] Feira | Criado por: MARIA SOUZA", tela);
            Assert.Contains("[2] Churrasco | Criado por: MARIA SOUZA", tela);
            Assert.Contains("campo edtTitulo [Nome da lista]: \n", tela.Replace("\r", ""));

            // The #1 suffix picks the delete image of the first row; the confirmation names the
            // list, and Sim deletes it and renumbers the rest.
            s.Tocar("deleteMercadorias.png #1");
            Assert.Contains("Deseja mesmo deletar a lista: Feira ?", s.Dialogo);
            tela = s.Responder("Sim");
            Assert.DoesNotContain("Feira", tela);
            Assert.Contains("[1] Churrasco", tela);

            // Stored for the customer, on the branch the menu got for her (funcao 49), not 0.
            string listas = s.Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=11&cdCliente=1");
            Assert.DoesNotContain("Feira", listas);
            Assert.Contains("\"titulo\":\"Churrasco\",\"observacao\":\"\",\"clienteCriador\":\"MARIA SOUZA\"", listas);
            Assert.Contains("\"cd_cliente\":1,\"filial\":1,", listas);
        }

        [Fact]
        public void Itens_incluir_alterar_comprar_filtrar_e_apagar()
        {
            using var s = Entrou();
            s.Tocar("Lista de Compras");
            NovaLista(s, "Feira");
            string tela = s.Linha("Feira");
            Assert.Contains("=== Feira (ListaComprasMercadoriaView) ===", tela);

            // A decimal quantity such as 1,250 is accepted when the unit is Quilo.
            NovoItem(s, "Arroz", "2", "5,50");
            tela = NovoItem(s, "Picanha", "1,250", "79,90", "Quilo");
            Assert.Contains("[1] Arroz | Qtd: 2", tela);
            Assert.Contains("Unid.:Unidade", tela);
            Assert.Contains("[2] Picanha | Qtd: 1", tela);
            Assert.Contains("Unid.:Quilo", tela);

            // Edit: the popup comes filled; the saved item keeps its id (no second Arroz).
            tela = s.Linha("Arroz");
            Assert.Contains("campo entryNomeProduto [Nome produto]: Arroz", tela);
            s.Digitar("entryQuantidadeProduto", "3");
            s.Tocar("Incluir");
            tela = s.Responder();
            // The edit updates row 1 in place; no third row appears.
            Assert.Contains("[1] Arroz | Qtd: 3", tela);
            Assert.DoesNotContain("[3]", tela);

            // Bought: Picanha leaves "Lista" for "Comprados".
            s.Tocar("box.png #2");
            // Answering Mudar marks the item bought, so it leaves the Lista tab.
            Assert.Contains("Deseja mudar o status do item Picanha ?", s.Dialogo);
            tela = s.Responder("Mudar");
            Assert.DoesNotContain("Picanha", tela);
            tela = s.Tocar("Comprados");
            Assert.Contains("[1] Picanha", tela);
            Assert.Contains("boxCheck.png", tela);
            // The server keeps the typed item with cd_mercadoria 0, and its quantity and price
            // with a decimal point.
            Assert.Contains("\"ID\":2,\"cd_listaCompras\":1,\"cd_mercadoria\":0,\"descricao\":\"Picanha\",\"quantidade\":1.250,\"valor\":79.90",
                s.Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=14&cdLista=1"));

            // The filter holds across tabs: on Comprados, "arr" hides the only bought item, and
            // Lista under the same filter still shows Arroz.
            tela = s.Digitar("edtFiltro", "arr");
            Assert.DoesNotContain("Picanha", tela);
            tela = s.Tocar("Lista");
            Assert.Contains("[1] Arroz", tela);
            tela = s.Digitar("edtFiltro", "pic");
            Assert.DoesNotContain("Arroz", tela);
            // With the filter cleared, Arroz is the only row on the Lista tab, so the unnumbered
            // delete image is its.
            s.Digitar("edtFiltro", "");

            s.Tocar("deleteMercadorias.png");
            Assert.Contains("Deseja mesmo deletar o item Arroz ?", s.Dialogo);
            tela = s.Responder("Deletar");
            Assert.DoesNotContain("Arroz", tela);

            // Arroz is gone from the server, while Picanha stays with comprado true.
            string itens = s.Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=14&cdLista=1");
            Assert.DoesNotContain("Arroz", itens);
            Assert.Contains("\"descricao\":\"Picanha\"", itens);
            Assert.Contains("\"comprado\":true", itens);
        }

        /// <summary>
        /// The creator shares by CPF. The second customer then sees the list and may change its
        /// items, but is refused when deleting or sharing it. The creator can then remove the
        /// share.
        /// </summary>
        [Fact]
        public void Compartilha_por_CPF_o_outro_cliente_ve_e_altera_itens_mas_nao_apaga_nem_compartilha()
        {
            using var s = Entrou();
            s.Tocar("Lista de Compras");
            NovaLista(s, "Feira");
            s.Linha("Feira");
            NovoItem(s, "Arroz", "2", "5,50");
            s.Voltar();

            string tela = s.Tocar("compartilharMercadorias.png");
            Assert.Contains("=== Compartilhamento (listaCompartilhamentosView) ===", tela);
            Assert.Contains("texto: Lista: Feira", tela);
            s.Digitar("edtCPF", "39053344705");   // a valid CPF that no customer has
            s.Tocar("Enviar");
            Assert.Equal("alerta Quarito: CPF não cadastrado. [OK]", s.Dialogo);
            s.Responder();
            s.Digitar("edtCPF", "11144477735");
            tela = s.Tocar("Enviar");
            // The share row shows the customer's name and the CPF formatted with dots and dash.
            Assert.Contains("[1] JOAO LIMA | 111.444.777-35", tela);

            Sair(s, Joao, "segredo2");
            tela = s.Tocar("Lista de Compras");
            Assert.Contains("[1] Feira | Criado por: MARIA SOUZA", tela);
            // The refusal comes only after Sim is answered to the delete confirmation.
            s.Tocar("deleteMercadorias.png");
            s.Responder("Sim");
            Assert.Contains("Você não pode deletar uma lista que não foi criada por você!", s.Dialogo);
            s.Responder();
            s.Tocar("compartilharMercadorias.png");
            Assert.Contains("Você não pode compartilhar uma lista que não foi criada por você!", s.Dialogo);
            s.Responder();
            s.Linha("Feira");
            s.Linha("Arroz");
            s.Digitar("entryQuantidadeProduto", "4");
            s.Tocar("Incluir");
            tela = s.Responder();
            Assert.Contains("[1] Arroz | Qtd: 4", tela);
            // The second customer's change is stored on the shared list itself.
            Assert.Contains("\"descricao\":\"Arroz\",\"quantidade\":4", s.Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=14&cdLista=1"));

            Sair(s, Maria, "segredo1");
            s.Tocar("Lista de Compras");
            s.Tocar("compartilharMercadorias.png");
            // On the share page the delete image removes the share, and the confirmation names the
            // bare CPF.
            s.Tocar("deleteMercadorias.png");
            Assert.Contains("Deseja retirar o usuário com CPF: 11144477735", s.Dialogo);
            tela = s.Responder("Sim");
            Assert.DoesNotContain("JOAO", tela);
            // Once the share is removed, customer 2 has no lists at all.
            Assert.Contains("\"lstListaCompras\":[]", s.Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=11&cdCliente=2"));
        }

        [Fact]
        public void Enganos_no_item_e_no_CPF_mostram_o_aviso_e_nada_vai_ao_servidor()
        {
            using var s = Entrou();
            s.Tocar("Lista de Compras");
            NovaLista(s, "Feira");
            s.Linha("Feira");

            s.Tocar("plusWhite.png");
            // An empty description is refused first. Then 1,5 is refused because the unit is left
            // at the default Unidade, which takes whole quantities only.
            s.Tocar("Incluir");
            Assert.Contains("Informe a descrição", s.Dialogo);
            s.Responder();
            s.Digitar("entryNomeProduto", "Arroz");
            s.Digitar("entryQuantidadeProduto", "1,5");
            s.Tocar("Incluir");
            Assert.Contains("Produto unitário só permite quantidade inteira", s.Dialogo);
            s.Responder();
            // Two Voltar calls take the app back to the lists page.
            s.Voltar();
            s.Voltar();

            s.Tocar("compartilharMercadorias.png");
            // A number that fails the CPF check, then the customer's own CPF, are both refused.
            s.Digitar("edtCPF", "12345678900");
            s.Tocar("Enviar");
            Assert.Contains("CPF inválido", s.Dialogo);
            s.Responder();
            s.Digitar("edtCPF", "52998224725");
            s.Tocar("Enviar");
            Assert.Contains("Você não pode compartilhar a lista com você mesmo!", s.Dialogo);
            s.Responder();

            // Neither funcao=28 nor funcao=18 appears in the server log, so none of the refusals
            // above sent such a request.
            Assert.DoesNotContain("funcao=28", s.Servidor.Log);
            Assert.DoesNotContain("funcao=18", s.Servidor.Log);
        }
    }
}
