/*
 * Checks where the app starts: with no local login it opens an empty login screen, and after a
 * login a restart goes straight to the main menu.
 */
using Xunit;

namespace lorviZo.Tests
{
    public class InicioTests
    {
        [Fact]
        public void Sem_dados_abre_o_login_e_Entrar_sem_CPF_avisa_CPF_invalido()
        {
            using var s = new Sessao();

            string tela = s.Tela();
            Assert.Contains("=== loginView ===", tela);
            // Carriage returns are removed so these empty-field checks hold with either line
            // ending.
            Assert.Contains("campo entryCPF [CPF]: \n", tela.Replace("\r", ""));
            Assert.Contains("campo entrySenha [Senha] (senha): \n", tela.Replace("\r", ""));
            Assert.Contains("botão btoLogin: Entrar", tela);
            Assert.Contains("tocável: Recuperar minha senha", tela);
            Assert.Null(s.Dialogo);

            // An empty CPF fails the CPF check, so the alert shows in the screen text and as the
            // pending dialog.
            tela = s.Tocar("Entrar");
            Assert.Contains(">>> alerta", tela);
            Assert.Contains("CPF inválido", s.Dialogo);

            tela = s.Responder();
            Assert.Null(s.Dialogo);
            Assert.Contains("=== loginView ===", tela);
        }
    
        [Fact]
        public void Depois_do_login_um_novo_inicio_abre_o_menu()
        {
            using var s = new Sessao();
            s.NovoCliente("52998224725", "segredo1");
            s.Entrar("529.982.247-25", "segredo1");

            s.Reiniciar();
            Assert.IsType<lorviZo.views.menuPrincipal>(s.Telefone.App.MainPage);
        }
    }
}
