/*
 * Declares two private enums nested in the carousel page class.
 */
using Xamarin.Forms;

namespace lorviZo.views {
    public partial class novoCadastroOtimizado : CarouselPage {
        /// <summary>
        /// Members take values from their order, so cpf is 0 and ok is 7.
        /// </summary>
        private enum paginas { cpf, nome, cep, email, telefone, data, senha, ok };
        private enum termos { li, naoLi };
    }
}
