// One test's world: a fresh stand-in server, a fresh data folder, and the app started the way the start
// (lorviZo.Start) starts it, on the device stand-in. The test drives it as a user, with the device's
// commands (Executar) or the shortcuts below, and reads the screen (Tela).
using System;
using System.IO;
using Dispositivo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace lorviZo.Tests
{
    public sealed class Sessao : IDisposable
    {
        public Servidor Servidor { get; }
        public string PastaDados { get; }
        public Telefone Telefone { get; private set; }

        public Sessao()
        {
            Servidor = new Servidor();
            PastaDados = Path.Combine(Path.GetTempPath(), "lorviZo-testes", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("LORVIZO_WEBSERVICE", Servidor.Url + "LoyaltyAPIWeb/");
            Environment.SetEnvironmentVariable("LORVIZO_CEP_URL", Servidor.Url);
            Environment.SetEnvironmentVariable("LORVIZO_DATA", PastaDados);
            try
            {
                Telefone = Program.Iniciar();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>Closes the app and starts it again on the same data and server (a second start).</summary>
        public string Reiniciar()
        {
            Fechar();
            Telefone = Program.Iniciar();
            return Tela();
        }

        public string Tela() => Telefone.Tela();
        public string Executar(string comando) => Telefone.Executar(comando);
        public string Digitar(string campo, string texto) => Executar($"digitar {campo} = {texto}");
        public string Tocar(string alvo) => Executar("tocar " + alvo);
        public string Linha(string linha) => Executar("linha " + linha);
        public string Escolher(string seletor, string item) => Executar($"escolher {seletor} = {item}");
        public string Responder(string texto = "") => Executar("responder " + texto);
        public string Voltar() => Executar("voltar");

        /// <summary>
        /// A customer on the server, signed up the way the app's sign-up saves one (funcao 2 with the
        /// customer's JSON); the sign-up job's own test goes through the screens instead.
        /// </summary>
        public void NovoCliente(string cpf, string senha, string nome = "MARIA SOUZA", string cep = "80020310")
        {
            var cliente = new classesAPP.classClientes
            {
                cpf = cpf, senha = senha, NOME = nome, email = "maria@example.com", telefone = "41912345678",
                CEP = cep, endereco = "Rua XV de Novembro, 100", bairro = "Centro", municipio = "Curitiba", UF = "PR",
                dataNascimento = new DateTime(1990, 3, 5)
            };
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(cliente);
            string resposta = Servidor.Get("LoyaltyAPIWeb/?token=t&funcao=2&JSON=" + Uri.EscapeDataString(json));
            Assert.Contains("\"error\":false", resposta);
        }

        /// <summary>Logs in on the login screen and waits for the menu.</summary>
        public string Entrar(string cpf, string senha)
        {
            Digitar("entryCPF", cpf);
            Digitar("entrySenha", senha);
            string tela = Tocar("Entrar");
            Assert.Null(Dialogo);
            Assert.IsType<lorviZo.views.menuPrincipal>(Telefone.App.MainPage);
            return tela;
        }

        /// <summary>The dialog waiting for an answer, or null.</summary>
        public string Dialogo => Telefone.Dialogo;

        public void Aguardar(Func<bool> condicao, double segundos = 10) => Telefone.Aguardar(condicao, segundos);

        private void Fechar()
        {
            Telefone?.Dispose();
            Telefone = null;
            classesAPP.classModulo.conexaoGeral?.Close();
        }

        public void Dispose()
        {
            Fechar();
            Servidor.Dispose();
            Environment.SetEnvironmentVariable("LORVIZO_WEBSERVICE", null);
            Environment.SetEnvironmentVariable("LORVIZO_CEP_URL", null);
            Environment.SetEnvironmentVariable("LORVIZO_DATA", null);
            try
            {
                Directory.Delete(PastaDados, true);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
