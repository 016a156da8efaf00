/*
 * Drives the login, password recovery, sign-up, my-data and log-out screens through a Sessao, with
 * customers created on the server by NovoCliente. It checks the alerts, the screen text, and the
 * customer record the server returns for a CPF. The screens take the dotted CPF, while the server
 * is queried with the bare eleven digits. Each test starts its own session, so no state passes
 * between them.
 */
using lorviZo.views;
using Xunit;

namespace lorviZo.Tests
{
    // Account jobs: log in, recover password, sign up, my data, log out. The start is in InicioTests.
    public class ContaTests
    {
        const string Cpf = "529.982.247-25";

        static string Funcao1(Sessao s) => s.Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=1&CPF=52998224725");

        [Fact]
        public void Entrar_avisa_CPF_invalido_nao_encontrado_e_senha_errada_e_com_a_certa_abre_o_menu()
        {
            using var s = new Sessao();
            s.NovoCliente("52998224725", "segredo1");
            // The three cases fail for different reasons: a wrong check digit, a valid number no
            // customer has, and a wrong password. Each alert, once dismissed, leaves the login
            // screen for the next try.
            foreach (var (cpf, senha, aviso) in new[] {
                ("529.982.247-24", "segredo1", "CPF inválido"),
                ("111.444.777-35", "segredo1", "CPF não encontrado."),
                (Cpf, "errada", "Senha inválida") })
            {
                s.Digitar("entryCPF", cpf);
                s.Digitar("entrySenha", senha);
                s.Tocar("Entrar");
                Assert.Equal($"alerta Quarito: {aviso} [OK]", s.Dialogo);
                Assert.Contains("=== loginView ===", s.Responder());
            }

            // The drawer shows the registered name in capitals and the email from the record the
            // login read.
            Assert.Contains("=== menuView ===", s.Entrar(Cpf, "segredo1"));
            string gaveta = s.Executar("gaveta");
            Assert.Contains("texto: MARIA SOUZA", gaveta);
            Assert.Contains("texto: maria@example.com", gaveta);
        }

        [Fact]
        public void Recuperar_senha_mostra_o_email_do_cliente()
        {
            using var s = new Sessao();
            s.NovoCliente("52998224725", "segredo1");
            s.Digitar("entryCPF", Cpf);
            // No password is typed: the alert shows the email of the customer found by the typed
            // CPF.
            s.Tocar("Recuperar minha senha");
            Assert.Equal("alerta Quarito: Senha enviada para o seu email :maria@example.com [OK]", s.Dialogo);
        }

        [Fact]
        public void Cadastro_em_8_passos_salva_o_cliente_e_Entrar_abre_o_menu()
        {
            using var s = new Sessao();
            s.Tocar("newRegister.png");
            s.Digitar("entryCPF", "52998224725");
            s.Tocar("btncpf");
            // Tapping the terms text opens the terms page; the acceptance image is tapped only
            // after it is closed.
            Assert.Contains("termosView", s.Tocar("Li e aceito os termos e condições de uso"));
            s.Tocar("Fechar");
            s.Tocar("imgTermos");
            s.Tocar("btnCpfAvancar");
            s.Digitar("entryNome", "Ana Lima");
            s.Tocar("btnNome");
            s.Digitar("entryCEP", "80420010");
            // The postal lookup fills street and neighbourhood; only the number is typed.
            string tela = s.Tocar("btnCep");
            Assert.Contains("campo entryEndereco [Endereço]: Avenida do Batel", tela);
            Assert.Contains("campo entryBairro [Bairro]: Batel", tela);
            s.Digitar("entryNumero", "50");
            s.Tocar("btnEndereco");
            s.Digitar("entryEmail", "ana@example.com");
            // The confirmation differs by one letter, so the step is refused until both emails
            // match.
            s.Digitar("entryEmail2", "ana@exemplo.com");
            s.Tocar("btnEmail");
            Assert.Equal("alerta Quarito: Os e-mails digitados não são iguais! Digite o mesmo e-mail! [OK]", s.Dialogo);
            s.Responder();
            s.Digitar("entryEmail2", "ana@example.com");
            s.Tocar("btnEmail");
            s.Digitar("entryTelefone", "41912345678");
            s.Tocar("btnTelefone");
            // The digits are read as day, month and year, so 05031990 is stored as 1990-03-05.
            s.Digitar("entryData", "05031990");
            s.Tocar("btnData");
            s.Digitar("entrySenha", "segredo1");
            s.Digitar("entrySenha2", "segredo1");
            // The last step greets the customer by name in capitals, while the server keeps the
            // name as typed and the address as street, comma and number.
            Assert.Contains("texto: ANA LIMA!", s.Tocar("btnSenha"));

            string cliente = Funcao1(s);
            foreach (var campo in new[] { "\"NOME\":\"Ana Lima\"", "\"CEP\":\"80420010\"", "\"endereco\":\"Avenida do Batel, 50\"",
                "\"estado\":\"PR\"", "\"email\":\"ana@example.com\"", "\"telefone\":\"41912345678\"",
                "\"dataNascimento\":\"1990-03-05T00:00:00\"", "\"senha\":\"segredo1\"" })
                Assert.Contains(campo, cliente);

            Assert.Contains("=== menuView ===", s.Tocar("Entrar"));
            Assert.IsType<menuPrincipal>(s.Telefone.App.MainPage);
        }

        [Fact]
        public void Meus_dados_altera_o_cadastro_e_um_novo_login_ve_a_mudanca()
        {
            using var s = new Sessao();
            s.NovoCliente("52998224725", "segredo1");
            s.Entrar(Cpf, "segredo1");
            string tela = s.Tocar("Meus Dados");
            // The CPF is shown disabled, so it cannot be changed here.
            Assert.Contains("campo cellCPF [CPF]: 52998224725 (desabilitado)", tela);
            Assert.Contains("campo cellNome [Nome]: MARIA SOUZA", tela);

            s.Digitar("cellNome", "Maria Lima");
            s.Digitar("cellCEP", "80420010");
            Assert.Contains("campo cellBairro [Bairro]: Batel", s.Tocar("Buscar CEP"));
            s.Digitar("cellEndereco", "Avenida do Batel, 50");
            s.Digitar("cellSenha", "nova123");
            // The two password fields differ, so saving is refused with an alert until they match.
            s.Digitar("cellSenha2", "nova124");
            s.Tocar("Salvar alterações");
            Assert.Equal("alerta Quarito: Os campos de senha devem ser iguais! [OK]", s.Dialogo);
            s.Responder();
            s.Digitar("cellSenha2", "nova123");
            s.Tocar("Salvar alterações");
            Assert.Equal("alerta Quarito: Dados alterados com sucesso! [OK]", s.Dialogo);
            s.Responder();
            // The server stores the neighbourhood filled in by the lookup.
            Assert.Contains("\"bairro\":\"Batel\"", Funcao1(s));

            Assert.Contains("texto: Maria Lima", s.Executar("gaveta"));
            s.Linha("Sair");
            s.Entrar(Cpf, "nova123");
            tela = s.Tocar("Meus Dados");
            Assert.Contains("campo cellNome [Nome]: Maria Lima", tela);
            // After logging in with the new password, the edited name shows, and the address field
            // comes disabled.
            Assert.Contains("campo cellEndereco [Endereço]: Avenida do Batel, 50 (desabilitado)", tela);
        }

        [Fact]
        public void Sair_apaga_a_configuracao_e_volta_ao_login()
        {
            // Logging out deletes the local config, so obter finds nothing and a restart opens the
            // login again, not the menu.
            using var s = new Sessao();
            s.NovoCliente("52998224725", "segredo1");
            s.Entrar(Cpf, "segredo1");
            s.Executar("gaveta");
            Assert.Contains("=== loginView ===", s.Linha("Sair"));
            Assert.False(new classesAPP.classConfig().obter());
            Assert.Contains("=== loginView ===", s.Reiniciar());
        }
    }
}
