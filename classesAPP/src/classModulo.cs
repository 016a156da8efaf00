/*
 * Static helpers and global state for the app: Brazilian CPF and CNPJ check-digit validation, the
 * unit price of a product under its pricing rule for a given quantity, accent stripping, string
 * truncation and Base64 encoding of query text. It also owns the single shared SQLite connection,
 * opened from a platform path for the file named in gblNomeBanco, so that name must be set before
 * abrirConexaoGeral runs. Three routines create the local tables. criarTabelas stops at the first
 * table that fails and leaves that table's message in the static erro, while the other two ignore
 * every result. The remaining static fields hold app-wide values such as default quantities,
 * version values and the service address, which callers read and write directly.
 */
using SQLite;
using System;
using System.Text;

namespace classesAPP
{
    public static class classModulo
    {
        /// <summary>
        /// Last failure message from criarTabelas. It is written only just before a false return
        /// and never cleared, so it is meaningful only right after a failure.
        /// </summary>
        private static string str_erro;
        public static string erro { get { return str_erro; } }
        public const string constTituloAlert = "WelreLor Sistemas";
        public const string constTituloAlertQuarito = "Quarito";

        /*Carregar apenas de acordo com a filial*/
        public static int filialDefault = 0;

        public static bool gblWaiting = false;

        /// <summary>
        /// Single connection shared by the app. It is null until abrirConexaoGeral runs, and each
        /// call of that method replaces it with a new connection.
        /// </summary>
        public static SQLiteConnection conexaoGeral;

#region validarCPF
        /// <summary>
        /// Checks a CPF by recomputing both check digits from the digits before them and comparing
        /// the result with the last two characters. Only dots and hyphens are removed, so any other
        /// separator or a space makes the length check or the digit parse fail, and the result is
        /// false. A null valor throws on Replace.
        /// </summary>
        public static bool validarCPF(string valor)
        {
            /*Remove os valores para caso estejam no arquivo*/
            string cpf = valor.Replace(".", "").Replace("-", "");

            int d1, d2;
            int digito1 = 0;
            int digito2 = 0;
            int resto = 0;
            string digitoCPF = "";
            // Holds all eleven digits. Positions 9 and 10 are the check digits being verified.
            int[] nDigResult = new int[11];
            /* "peso" que cada dígito fornecido representa na soma total 
            * ( 1º dígito * 10 + 2º dígito * 9 .. etc) */
            int[] multiplicador1 = new int[9] { 10, 9, 8, 7, 6, 5, 4, 3, 2 };

            // Weights for the second check digit cover the first ten digits, including the
            // supplied first check digit.
            int[] multiplicador2 = new int[10] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };

            /*Verifica a quantidade de caracteres no campo*/
            if (cpf.Length != 11)
            {
                return false;
            }
            string tempCpf = cpf;


            // Every repeated-digit string passes the check-digit math, so these are rejected
            // explicitly. For all ones, both sums leave remainder 10, so both digits come out as 1
            // and would match.
            switch (tempCpf)
            {
                case "11111111111":
                    return false;
                case "00000000000":
                    return false;
                case "22222222222":
                    return false;
                case "33333333333":
                    return false;
                case "44444444444":
                    return false;
                case "55555555555":
                    return false;
                case "66666666666":
                    return false;
                case "77777777777":
                    return false;
                case "88888888888":
                    return false;
                case "99999999999":
                    return false;
            }

            /*Pega os 9 primeiros dígitos do CPF para gerar o 1 digito*/
            try
            {
                // Convert.ToInt32 throws on any non-digit character, such as a letter or a slash,
                // and the catch turns that into false.
                nDigResult[0] = Convert.ToInt32(tempCpf.Substring(0, 1));
                nDigResult[1] = Convert.ToInt32(tempCpf.Substring(1, 1));
                nDigResult[2] = Convert.ToInt32(tempCpf.Substring(2, 1));
                nDigResult[3] = Convert.ToInt32(tempCpf.Substring(3, 1));
                nDigResult[4] = Convert.ToInt32(tempCpf.Substring(4, 1));
                nDigResult[5] = Convert.ToInt32(tempCpf.Substring(5, 1));
                nDigResult[6] = Convert.ToInt32(tempCpf.Substring(6, 1));
                nDigResult[7] = Convert.ToInt32(tempCpf.Substring(7, 1));
                nDigResult[8] = Convert.ToInt32(tempCpf.Substring(8, 1));
                nDigResult[9] = Convert.ToInt32(tempCpf.Substring(9, 1));
                nDigResult[10] = Convert.ToInt32(tempCpf.Substring(10, 1));
            }
            catch
            {
                return false;
            }

            for (int nCount = 0; nCount <= multiplicador1.GetUpperBound(0); nCount++)
            {
                digito1 = digito1 + (multiplicador1[nCount] * Convert.ToInt32(nDigResult[nCount]));
            }
            // A remainder of 0 or 1 gives digit 0; any other remainder gives 11 minus the
            // remainder. For example, a sum of 295 leaves 295 % 11 = 9, so the first check digit
            // is 2.
            resto = (digito1 % 11);
            if (resto == 1 || resto == 0)
            {
                d1 = 0;
            }
            else
            {
                d1 = 11 - resto;
            }

            digito2 = 0;

            // The tenth digit used here is the supplied one, not d1. If it differs from d1, the
            // final comparison fails anyway, because digitoGerado starts with d1.
            for (int nCount = 0; nCount <= multiplicador2.GetUpperBound(0); nCount++)
            {
                digito2 = digito2 + (multiplicador2[nCount] * Convert.ToInt32(nDigResult[nCount]));
            }
            resto = (digito2 % 11);
            if (resto == 1 || resto == 0)
            {
                d2 = 0;
            }
            else
            {
                d2 = 11 - resto;
            }

            // Both sides are two-character strings of single digits, so one comparison checks both
            // check digits at once.
            string digitoGerado = d1.ToString() + d2.ToString();

            digitoCPF = nDigResult[9].ToString() + nDigResult[10].ToString();


            if (digitoGerado == digitoCPF)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
#endregion

#region validarCNPJ
        /// <summary>
        /// Validates a CNPJ by recomputing the two check digits from the first twelve digits and
        /// comparing them with positions 12 and 13. The second digit is checked only if the first
        /// matches. Dots, hyphens and slashes are removed. Any other non-digit makes Convert.ToByte
        /// throw, and nothing here catches that exception, so it reaches the caller.
        /// </summary>
        public static bool validarCNPJ(string valor)
        {

            string rt = valor.Replace(".", "").Replace("-", "").Replace(@"/", "");
            /*Verifica a quantidade de caracteres no campo*/
            if (rt.Length != 14)
            {
                return false;
            }

            byte[] cnpjAux = new byte[14];
            int intSoma;
            int intMod;
            byte bytCnpj;

            bytCnpj = 0;
            // After the length check, the loop covers exactly fourteen positions, so Substring
            // never runs past the end.
            for (bytCnpj = 0; bytCnpj <= 13; bytCnpj++)
            {
                //passa cada número do CNPJ para uma posição no array
                cnpjAux[bytCnpj] = System.Convert.ToByte(rt.Substring(bytCnpj, 1));
            }

            //FAZ CALCULO PARA DESCOBRIR O PRIMEIRO DIGITO VERIFICADOR
            int digVer = 0;
            int digNum34 = 0;
            int resto = 0;
            int digNum = 0;

            // The first sum weights the first twelve digits 5 to 2 and then 9 to 2.
            intSoma = (((cnpjAux[0] * 5) + (cnpjAux[1] * 4) + (cnpjAux[2] * 3) + (cnpjAux[3] * 2) + (cnpjAux[4] * 9) + (cnpjAux[5] * 8) + (cnpjAux[6] * 7) + (cnpjAux[7] * 6) + (cnpjAux[8] * 5) + (cnpjAux[9] * 4) + (cnpjAux[10] * 3) + (cnpjAux[11] * 2)));
            // Integer division floors, so digNum34 is the largest multiple of 11 not above the
            // sum, and resto equals intSoma % 11. For a sum of 200, digNum34 is 198 and resto is
            // 2, which gives check digit 9.
            digNum34 = ((int)(intSoma / 11) * 11);
            resto = intSoma - digNum34;

            if (resto == 0 | resto == 1)
            {
                digVer = 0;
            }
            else
            {
                digVer = 11 - resto;
            }
            // Only a matching first digit leads on to the second. Its sum uses weights 6, 5, 4, 3,
            // 2, then 9 down to 3 over the first twelve digits, plus digVer times 2; at that point
            // digVer equals cnpjAux[12].
            if (digVer == cnpjAux[12])
            {

                //FAZ CALCULO PARA DESCOBRIR O SEGUNDO DIGITO VERIFICADOR
                intSoma = ((cnpjAux[0] * 6) + (cnpjAux[1] * 5) + (cnpjAux[2] * 4) + (cnpjAux[3] * 3) + (cnpjAux[4] * 2) + (cnpjAux[5] * 9) + (cnpjAux[6] * 8) + (cnpjAux[7] * 7) + (cnpjAux[8] * 6) + (cnpjAux[9] * 5) + (cnpjAux[10] * 4) + (cnpjAux[11] * 3) + (digVer * 2));
                digNum34 = ((int)(intSoma / 11) * 11);
                resto = intSoma - digNum34;
                if (resto == 0 | resto == 1)
                {
                    digNum = 0;
                }
                else
                {
                    digNum = 11 - resto;
                }
                if (digNum == cnpjAux[13])
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
#endregion

#region precoFinalMercadoria
        /// <summary>
        /// Returns the unit price of a product bought in the given quantity, chosen by
        /// cd_regraPrecos. Code 0 and any unlisted code use the promotional price when it is
        /// nonzero, else the normal price. Code 1 blends a rule price over whole groups with the
        /// regular price, code 2 picks a tier by quantity, and codes 5 and 6 return precoRegraPreco
        /// unchanged.
        /// </summary>
        public static decimal precoFinalMercadoria(classMercadorias _objMercadoria, decimal _quantidade)
        {
            if (_objMercadoria.cd_regraPrecos == 0) // preço normal
            {
                if (_objMercadoria.precoPromocao != 0)
                    return _objMercadoria.precoPromocao;
                else
                    return _objMercadoria.precoNormal;
            }
            else if (_objMercadoria.cd_regraPrecos == 1) // 2 por 1
            {
                // Whole groups of quantidadeRegraPreco are priced at precoRegraPreco and the rest
                // at the regular price, and the total is divided by the quantity to give an
                // average unit price. Both int casts truncate, so 2.5 counts as 2. The cast group
                // size must be at least 1 and _quantidade nonzero, or a division throws. Example:
                // quantity 5, group 2, rule price 3 and regular price 5 give 4 units at 3 and 1 at
                // 5, so (12 + 5) / 5 = 3.4.
                decimal _qtdPromotion = ((int)_quantidade / (int)_objMercadoria.quantidadeRegraPreco) * _objMercadoria.quantidadeRegraPreco;

                decimal _qtdNormal = _quantidade - _qtdPromotion;

                decimal _precoNormalMercadoria = _objMercadoria.precoPromocao != 0 ? _objMercadoria.precoPromocao : _objMercadoria.precoNormal;

                return ((_qtdPromotion * _objMercadoria.precoRegraPreco) + (_qtdNormal * _precoNormalMercadoria)) / (_quantidade);
            }
            else if (_objMercadoria.cd_regraPrecos == 2) // 3 preços de atacado
            {
                // Tiers are tested from the third down, each only when its quantity is nonzero,
                // and the purchase must strictly exceed that quantity. With tiers 10, 5 and 2,
                // buying 6 gives preco2RegraPreco, while buying exactly 5 falls through to
                // precoRegraPreco.
                if (_objMercadoria.quantidade3RegraPreco != 0 && _quantidade > _objMercadoria.quantidade3RegraPreco)
                    return _objMercadoria.preco3RegraPreco;
                else if (_objMercadoria.quantidade2RegraPreco != 0 && _quantidade > _objMercadoria.quantidade2RegraPreco)
                    return _objMercadoria.preco2RegraPreco;
                else if (_objMercadoria.quantidadeRegraPreco != 0 && _quantidade > _objMercadoria.quantidadeRegraPreco)
                    return _objMercadoria.precoRegraPreco;
                else if (_objMercadoria.precoPromocao != 0)
                    return _objMercadoria.precoPromocao;
                else
                    return _objMercadoria.precoNormal;
            }
            else if (_objMercadoria.cd_regraPrecos == 6) // Promoção definitiva
            {
                return _objMercadoria.precoRegraPreco;
            }
            else if (_objMercadoria.cd_regraPrecos == 5) // Promoção titular
            {
                return _objMercadoria.precoRegraPreco;
            }
            else
            {
                // Codes not handled above, such as 3 or 4, fall back to the same rule as code 0.
                if (_objMercadoria.precoPromocao != 0)
                    return _objMercadoria.precoPromocao;
                else
                    return _objMercadoria.precoNormal;
            }
        }
#endregion

        /// <summary>
        /// Extension method that decomposes the text to Unicode form D, drops the combining marks
        /// and lowercases with the current culture, so "Ação" becomes "acao". Characters with no
        /// decomposition stay as they are. s must not be null.
        /// </summary>
        public static string RemoveAcentos(this string s)
        {
            var normalizedString = s.Normalize(System.Text.NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                char c = normalizedString[i];
                var unicodeCategory = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);
                if (unicodeCategory != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            return stringBuilder.ToString().ToLower();
        }

#region precoFinalMercadoria
        /// <summary>
        /// Applies the same rules, with the same results, as the classMercadorias overload, but to
        /// a cart item's fields. A change to the rules in one overload needs the same change in the
        /// other.
        /// </summary>
        public static decimal precoFinalMercadoria(classCarrinhoCompras _objCarrinhoItem, decimal _quantidade)
        {
            if (_objCarrinhoItem.cd_regraPrecos == 0) // preço normal
            {
                if (_objCarrinhoItem.precoPromocao != 0)
                    return _objCarrinhoItem.precoPromocao;
                else
                    return _objCarrinhoItem.precoNormal;
            }
            else if (_objCarrinhoItem.cd_regraPrecos == 1) // 2 por 1
            {
                decimal _qtdPromotion = ((int)_quantidade / (int)_objCarrinhoItem.quantidadeRegraPreco) * _objCarrinhoItem.quantidadeRegraPreco;

                decimal _qtdNormal = _quantidade - _qtdPromotion;

                decimal _precoNormalMercadoria = _objCarrinhoItem.precoPromocao != 0 ? _objCarrinhoItem.precoPromocao : _objCarrinhoItem.precoNormal;

                return ((_qtdPromotion * _objCarrinhoItem.precoRegraPreco) + (_qtdNormal * _precoNormalMercadoria)) / (_quantidade);
            }
            else if (_objCarrinhoItem.cd_regraPrecos == 2) // 3 preços de atacado
            {
                if (_objCarrinhoItem.quantidade3RegraPreco != 0 && _quantidade > _objCarrinhoItem.quantidade3RegraPreco)
                    return _objCarrinhoItem.preco3RegraPreco;
                else if (_objCarrinhoItem.quantidade2RegraPreco != 0 && _quantidade > _objCarrinhoItem.quantidade2RegraPreco)
                    return _objCarrinhoItem.preco2RegraPreco;
                else if (_objCarrinhoItem.quantidadeRegraPreco != 0 && _quantidade > _objCarrinhoItem.quantidadeRegraPreco)
                    return _objCarrinhoItem.precoRegraPreco;
                else if (_objCarrinhoItem.precoPromocao != 0)
                    return _objCarrinhoItem.precoPromocao;
                else
                    return _objCarrinhoItem.precoNormal;
            }
            else if (_objCarrinhoItem.cd_regraPrecos == 6) // Promoção definitiva
            {
                return _objCarrinhoItem.precoRegraPreco;
            }
            else if (_objCarrinhoItem.cd_regraPrecos == 5) // Promoção titular
            {
                return _objCarrinhoItem.precoRegraPreco;
            }
            else
            {
                if (_objCarrinhoItem.precoPromocao != 0)
                    return _objCarrinhoItem.precoPromocao;
                else
                    return _objCarrinhoItem.precoNormal;
            }
        }
#endregion

        /*Conexão Geral com o banco de dados*/
        public static void abrirConexaoGeral()
        {
            // The path comes from the interfaceCaminho implementation registered with
            // Xamarin.Forms DependencyService, for the file named in gblNomeBanco. The true
            // argument is sqlite-net's storeDateTimeAsTicks, so DateTime columns are stored as
            // ticks.
            conexaoGeral = new SQLiteConnection(Xamarin.Forms.DependencyService.Get<interfaceCaminho>().obterCaminho(classModulo.gblNomeBanco), true);
        }

        /// <summary>
        /// Creates the tables for the administrative side and ignores each call's result, so one
        /// failed table does not stop the rest. Suggestion records are deleted right after their
        /// table is created, so each run starts with none stored.
        /// </summary>
        public static void criarTabelasAdm()
        {
            classConfigAdm objConfigAdm = new classConfigAdm();
            objConfigAdm.CriarTabela();

            classFiliais objFiliais = new classFiliais();
            objFiliais.CriarTabela();

            classPedidosComprasAppStatus objStatusPedidosComprasApp = new classPedidosComprasAppStatus();
            objStatusPedidosComprasApp.CriarTabela();


            classSugestoes objSugestoes = new classSugestoes();
            objSugestoes.criarTabela();
            objSugestoes.deletarRegistros();

            classChatClientes objClassChatClientes = new classChatClientes();
            objClassChatClientes.criarTabela();

            /*Carregar regras de usuários habilitadas para uso*/
            classRegrasUsuariosHabilitadas objRegrasUsuariosHabilitadas = new classRegrasUsuariosHabilitadas();
            objRegrasUsuariosHabilitadas.criarTabela();

            /*Carregar tabela de preços a ser utilizada por cada filial*/
            classTabelaPrecos objTabelaPrecosLocal = new classTabelaPrecos();
            objTabelaPrecosLocal.criarTabela();

            /*Carregar estoque das mercadorias por filial*/
            classEstoqueMercadorias objEstoqueMercadoriasLocal = new classEstoqueMercadorias();
            objEstoqueMercadoriasLocal.criarTabela();

            /*Carregar lista de espera*/
            classEspera objEsperaLocal = new classEspera();
            objEsperaLocal.criarTabela();

            /*Carregar itens da lista de espera*/
            classEsperaItem objEsperaItemLocal = new classEsperaItem();
            objEsperaItemLocal.criarTabela();

            classConfiguracaoDispositivo objConfigDispositivo = new classConfiguracaoDispositivo();
            objConfigDispositivo.CriarTabela();

        }

        /// <summary>
        /// Creates the two tables of the hours-control side, ignoring both results.
        /// </summary>
        public static void criarTabelasControleHoras()
        {
            /*Configuração de acesso do APP de Controle de Horas*/
            classConfigControleHoras objConfiguracoes2 = new classConfigControleHoras();
            objConfiguracoes2.CriarTabela();

            /*Demais dados do grupo econômico necessário para o controle de horas*/
            classControleHorasGrupoEconomico objControleHorasGrupoEconomico = new classControleHorasGrupoEconomico();
            objControleHorasGrupoEconomico.CriarTabela();
        }

        /// <summary>
        /// Creates the customer-side tables in a fixed order and stops at the first failure,
        /// copying that object's erro into str_erro and returning false. A true result means every
        /// step succeeded.
        /// </summary>
        public static bool criarTabelas()
        {
            classConfig objConfig = new classConfig();
            if (!objConfig.CriarTabela())
            {
                str_erro = objConfig.erro;
                return false;
            }

            classCarrinhoCompras objCarrinhoCompras = new classCarrinhoCompras();
            if (!objCarrinhoCompras.criarTabela())
            {
                str_erro = objCarrinhoCompras.erro;
                return false;
            }

            classEstruturasMercadorias objEstruturas = new classEstruturasMercadorias();
            // iniciarConexao runs before criarTabela on this object only; the other objects here
            // are used without that call.
            objEstruturas.iniciarConexao();
            if (!objEstruturas.criarTabela())
            {
                str_erro = objEstruturas.erro;
                return false;
            }

            classMercadorias objMercadorias = new classMercadorias();
            if (!objMercadorias.criarTabela())
            {
                str_erro = objMercadorias.erro;
                return false;
            }

            objConfig = null;

            classFiliais objFiliais = new classFiliais();
            if (!objFiliais.CriarTabela())
            {
                str_erro = objFiliais.erro;
                return false;
            }

            classImagemCarrossel objImagemCarrossel = new classImagemCarrossel();
            if (!objImagemCarrossel.criarTabela())
            {
                str_erro = objImagemCarrossel.erro;
                return false;
            }

            classClientesEnderecoEntregas objClientesEnderecoEntregas = new classClientesEnderecoEntregas();
            if (!objClientesEnderecoEntregas.criarTabela())
            {
                str_erro = objClientesEnderecoEntregas.erro;
                return false;
            }

            classClientesCartoes objClientesCartoes = new classClientesCartoes();
            if (!objClientesCartoes.criarTabela())
            {
                str_erro = objClientesCartoes.erro;
                return false;
            }

            classHorariosEntregas objHorariosEntregas = new classHorariosEntregas();
            if (!objHorariosEntregas.CriarTabela())
            {
                str_erro = objHorariosEntregas.erro;
                return false;
            }

            classFiltrosAPP objFiltrosApp = new classFiltrosAPP();
            if (!objFiltrosApp.criarTabelas())
            {
                str_erro = objFiltrosApp.erro;
                return false;
            }

            classFavoritos objFavoritos = new classFavoritos();
            if (!objFavoritos.criarTabela())
            {
                str_erro = objFavoritos.erro;
                return false;
            }

            /*Armazenar fomas de pagamentos do app*/
            classFormasPagamentosApp objFormasPagamentos = new classFormasPagamentosApp();
            if (!objFormasPagamentos.CriarTabela())
            {
                str_erro = objFormasPagamentos.erro;
                return false;
            }

            classConfig2 objConfig2 = new classConfig2();
            if (!objConfig2.CriarTabela())
            {
                str_erro = objConfig2.erro;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns at most the first N characters, and null or empty input comes back unchanged. An
        /// N of 0 gives an empty string. A negative N makes Substring throw, and the catch then
        /// returns str whole.
        /// </summary>
        public static string truncateString(string str, int N)
        {
            try
            {
                if (string.IsNullOrEmpty(str))
                    return str;

                if (str.Length > N)
                    return str.Substring(0, N);

                return str;
            }
            catch
            {
                return str;
            }
        }

        /// <summary>
        /// Returns the Base64 form of the trimmed text's UTF-8 bytes, which decodes straight back
        /// to the text; "abc" gives "YWJj". A null input throws on Trim, and the catch returns an
        /// empty string.
        /// </summary>
        public static string criptografarQueryString(string stringToEncrypt)
        {
            try
            {
                stringToEncrypt = stringToEncrypt.Trim();
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(stringToEncrypt));
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string constversao = "";

        public static int constRegraUsuario = 667;

        public static int gblNumeroVersao = 108;

        public static string gblWebService = string.Empty;

        /// <summary>
        /// Database file name passed to the path lookup in abrirConexaoGeral. It starts empty, so
        /// it must be assigned before the connection is opened.
        /// </summary>
        public static string gblNomeBanco = string.Empty;

        public static bool gblInitPeloPushNotification = false;

        public static string gblOneSignalPlayerID = string.Empty;

        /*Quantidade inicial para produtos em kg*/
        public static decimal qtdInitKg = 0.05m;
        /*Quantidade inicial máximo para produtos em kg*/
        public static decimal qtdInitKgMax = 50;

        /*Quantidade inicial para produtos unitarios*/
        public static decimal qtdInitUnd = 1;
        /*Quantidade inicial máximo para produtos unitarios*/
        public static decimal qtdInitUndMax = 200;

        public static string gblVersaoAdm = String.Empty;
        public static string gblVersaoControleHoras = String.Empty;
    }
}
