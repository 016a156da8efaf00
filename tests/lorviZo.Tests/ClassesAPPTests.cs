/*
 * Checks the CPF validator with formatted and bare numbers, wrong check digits, repeated digits,
 * wrong lengths and a letter. It also checks that classConfig keeps one local row. For that test
 * it swaps an in-memory SQLite connection into the shared classModulo.conexaoGeral and puts the
 * old one back afterwards.
 */
using classesAPP;
using SQLite;
using Xunit;

namespace lorviZo.Tests
{
    // The classesAPP rules the account jobs rest on: the CPF check and the one-row local config table.
    public class ClassesAPPTests
    {
        /// <summary>
        /// The dotted and the bare form of one number both pass. All-equal digits fail, and so do
        /// ten digits, twelve digits, or a letter among eleven characters.
        /// </summary>
        [Theory]
        [InlineData("529.982.247-25", true)]
        [InlineData("52998224725", true)]
        [InlineData("123.456.789-09", true)]   // a remainder below 2 gives check digit 0
        [InlineData("529.982.247-24", false)]  // second check digit wrong
        [InlineData("52998224735", false)]     // first check digit wrong
        [InlineData("111.111.111-11", false)]
        [InlineData("00000000000", false)]
        [InlineData("5299822472", false)]
        [InlineData("529982247250", false)]
        [InlineData("5299822472a", false)]
        public void ValidarCPF(string cpf, bool valido) => Assert.Equal(valido, classModulo.validarCPF(cpf));

        [Fact]
        public void ClassConfig_guarda_so_o_ultimo_login_e_deletar_o_apaga()
        {
            // conexaoGeral is a shared static, so the previous connection is saved here and
            // restored in finally whatever the asserts do.
            var anterior = classModulo.conexaoGeral;
            using var conexao = new SQLiteConnection(":memory:");
            classModulo.conexaoGeral = conexao;
            try
            {
                Assert.True(new classConfig().CriarTabela());
                // A new table has no row, so obter reports false.
                Assert.False(new classConfig().obter());

                new classConfig { numeroClienteLogado = 1, CPFcliente = "52998224725", nomeClienteLogado = "A", emailClienteLogado = "a@x" }.inserir();
                Assert.True(new classConfig().alterarFilialDefault(2));
                // The second insert leaves one row holding only its own values: the branch set to
                // 2 before reads back as 0, and the version is the app's current one.
                Assert.True(new classConfig { numeroClienteLogado = 7, CPFcliente = "11144477735", nomeClienteLogado = "B", emailClienteLogado = "b@x" }.inserir());

                var lida = new classConfig();
                Assert.True(lida.obter());
                Assert.Equal((7, "11144477735", "B", "b@x", classModulo.gblNumeroVersao, 0),
                    (lida.numeroClienteLogado, lida.CPFcliente, lida.nomeClienteLogado, lida.emailClienteLogado, lida.numeroVersao, lida.filialDefault));
                Assert.Equal(1, conexao.ExecuteScalar<int>("select count(*) from tblConfig"));

                // After deletar, obter again finds nothing.
                new classConfig().deletar();
                Assert.False(new classConfig().obter());
            }
            finally
            {
                classModulo.conexaoGeral = anterior;
            }
        }
    }
}
