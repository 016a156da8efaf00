/*
 * Sends every request the app makes to the web service at classModulo.gblWebService and turns each
 * reply into an event. Each request method builds a query string holding the shared token and a
 * numeric funcao value, passes it through colocarStringConexao to add any stored multi-bank
 * connection, and starts an asynchronous WebClient call. Calls that only need parameters go out as
 * GET through DownloadStringAsync; calls that carry an object or list serialize it with
 * Newtonsoft.Json and post it through UploadStringAsync. A true return only means the request
 * started. The reply later reaches Ws_DownloadStringCompleted or Ws_UploadStringCompleted, which
 * deserialize it into classRetorno and raise onclassComunicacaoCompleted; a false return leaves
 * the reason in erro.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;

namespace classesAPP
{
    /// <summary>
    /// One instance can start many requests, but they all share the single
    /// onclassComunicacaoCompleted event and the single str_erro field. A consumer running two
    /// calls at once gets both results through the same handler, with no tag on the reply saying
    /// which call it answers.
    /// </summary>
    public class classComunicacao
    {
        /// <summary>
        /// Most methods hand _timeOut to WebClientWithTimeout. Methods that pass a literal instead,
        /// such as 50000, 70000, 10000 or 5000, ignore this field, so changing it does not affect
        /// them.
        /// </summary>
        int _timeOut = 50000;
        /// <summary>
        /// Only the catch blocks of the request methods write this field, and no method clears it.
        /// After a later success, erro still returns the text of the last failure, so read it only
        /// right after a method has returned false.
        /// </summary>
        string str_erro = string.Empty;

        /// <summary>
        /// Obtem a mensagem de erro caso algum método tenha retornado falso.
        /// </summary>
        public string erro { get { return str_erro; } }


        /// <summary>
        /// Placed, unescaped, in the token parameter of every URL built in this class. Any
        /// character in it that is not valid in a query string would reach the Uri constructor as
        /// is.
        /// </summary>
        string _token = "YOUR_API_TOKEN";
        /// <summary>
        /// Adds the multi-bank connection string stored in classConfig2 to an already-built URL.
        /// The suffix starts with '&amp;', so the input must already contain a '?' query part;
        /// every caller's format string provides one. If obter() returns false or the stored value
        /// equals string.Empty, the URL comes back unchanged. Otherwise a stored value such as "a
        /// b" is escaped and appended as &amp;stringConexaoMultiBanco=a%20b.
        /// </summary>
        string colocarStringConexao(string _url)
        {
            classConfig2 _objConfig = new classConfig2();

            string _retorno = string.Empty;

            if(_objConfig.obter())
            {
                // A null stored value is not equal to string.Empty, so it takes the else branch.
                // There codificar turns it into an empty value, and the URL ends in
                // "&stringConexaoMultiBanco=".
                if (_objConfig.stringConexaoMultiBanco == string.Empty)
                {
                    _retorno = _url;
                }
                else
                {
                    _retorno = _url + "&stringConexaoMultiBanco=" + codificar(_objConfig.stringConexaoMultiBanco);
                }
            }
            else
            {
                _retorno = _url;
            }

            _objConfig = null;

            return _retorno;
        }

        /// <summary>
        /// Escapes a single query value with Uri.EscapeDataString and turns null into an empty
        /// string, so optional text can be passed without a guard. Without escaping, a value like
        /// "x&amp;y=z" would split into extra parameters; escaped, it becomes x%26y%3Dz and stays
        /// one value.
        /// </summary>
        static string codificar(string valor)
        {
            return valor == null ? string.Empty : Uri.EscapeDataString(valor);
        }

        /// <summary>
        /// The generic connection message. Most catch blocks store it in str_erro, and both
        /// completion handlers send it when the transfer itself reports an error.
        /// </summary>
        string _erroPadrao = "Ops! Verifique sua conexão.";

        /// <summary>
        /// Evento de notificação quando alguma função da classe for concluída
        /// </summary>
        public event EventHandler<classComunicacaoAsyncEventArgs> onclassComunicacaoCompleted;
        
        /// <summary>
        /// Recebe um objeto do tipo PedidosComprasApp e envia ao banco de dados para ser inserido ou alterado.
        /// </summary>
        /// <param name="_objPedidosComprasApp">Objeto do tipo PedidosComprasApp</param>
        /// <returns>Retorna true por processo assincrono da função, verifique o retorno caso seja false com a propriedade erro.</returns>
        public bool inserirAlterarPedidosComprasApp(classPedidosComprasApp _objPedidosComprasApp)
        {
            try
            {
                // Every call gets a new client, so each request has its own headers and its own
                // completion subscription. The Content-Type header is set even though a GET sends
                // no body.
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // The order is serialized and then escaped into the JSON query parameter instead
                // of being posted as a body. A large order therefore becomes a long URL that goes
                // out as a GET.
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(_objPedidosComprasApp);

                string str_url = string.Format("{0}?token={1}&funcao={2}&JSON={3}", classModulo.gblWebService, _token, 22, codificar(json));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                // The handler is attached before the request starts so that the completion is
                // delivered to it. That handler is what turns the reply into
                // onclassComunicacaoCompleted.
                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                // true means the request has started, not that the server accepted the order. The
                // real outcome arrives through the event.
                return true;
            }
            catch (Exception err1)
            {
                // Any exception from serializing, building the URL or starting the request lands
                // here. One example is the UriFormatException that new Uri throws for a malformed
                // gblWebService. The caller then sees false and reads the generic message through
                // erro.
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Sends strConexao explicitly. colocarStringConexao may also append the stored multi-bank
        /// string, so both connection parameters can appear in one request. ordem and top are plain
        /// integers. The dates use dd/MM/yyyy, where the '/' in a custom format is the current
        /// culture's date separator, so the exact text depends on the device culture.
        /// </summary>
        internal bool listarEstatisticasProdutos(string strConexao, DateTime dataInicial, DateTime dataFinal, int ordem, int top)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(50000);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                string str_url = string.Format("{0}?token={1}&funcao={2}&strConexao={3}&dataInicial={4}&dataFinal={5}&ordem={6}&top={7}", classModulo.gblWebService,
                   _token, 92, codificar(strConexao), dataInicial.ToString("dd/MM/yyyy"), dataFinal.ToString("dd/MM/yyyy"), ordem, top);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }

        }

        /// <summary>
        /// Posts the serialized object as the request body and puts only token and funcao in the
        /// query. Unlike the GET methods that report the generic text, its catch stores the
        /// exception's own message in str_erro.
        /// </summary>
        internal bool inserirGrupoControleHoras(classControleHorasGrupoEconomico classControleHorasGrupoEconomico)
        {

            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(classControleHorasGrupoEconomico);

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 97);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }

        }

        /// <summary>
        /// Only the origin order code is escaped. The Int64 item code and the two ints are
        /// formatted by string.Format as plain digits, with a leading minus for negative values,
        /// which are never rejected here.
        /// </summary>
        internal bool desistenciaIndisponivelSiteMercado(string codigoPedidoOrigem, Int64 codigoMercadoriaOrigem, int opcao, int cd_PedidosComprasAppMercadoria)
        {

            try
            {
                WebClient wc = new WebClientWithTimeout(50000);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");


                string str_url = string.Format("{0}?token={1}&funcao={2}&codigoPedidoOrigem={3}&codigoMercadoriaOrigem={4}&opcao={5}&cd_PedidosComprasAppMercadoria={6}", classModulo.gblWebService,
                          _token, 103, codificar(codigoPedidoOrigem), codigoMercadoriaOrigem, opcao, cd_PedidosComprasAppMercadoria);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Both free-text values, the origin order code and nomeSeparador, go through codificar. A
        /// name with a space, such as "Box 3", arrives as Box%203 instead of breaking the query.
        /// </summary>
        internal bool alterStatusSeparadoSiteMercado(string codigoPedidoOrigem, int idPedido, string nomeSeparador)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(50000);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");


                string str_url = string.Format("{0}?token={1}&funcao={2}&codigoPedidoOrigem={3}&idPedido={4}&nomeSeparador={5}", classModulo.gblWebService,
                          _token, 102, codificar(codigoPedidoOrigem), idPedido, codificar(nomeSeparador));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Posts the whole list as one JSON array in the body and puts the name in the query, so
        /// one request covers every order in lst_Pedidos. An empty list still posts "[]", and a
        /// null list posts "null".
        /// </summary>
        internal bool alterStatusMultiplosSeparadoSiteMercado(List<classPedidosComprasApp> lst_Pedidos, string nomeSeparador)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(50000);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(lst_Pedidos);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");


                string str_url = string.Format("{0}?token={1}&funcao={2}&nomeSeparador={3}", classModulo.gblWebService,
                          _token, 117, codificar(nomeSeparador));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);


                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Mind the mapping: pedidoCodigoOrigem fills codigoPedido and iD fills idPedido. Swapping
        /// the two at a call site changes which value each key carries, and cd_origem goes out as a
        /// plain integer.
        /// </summary>
        internal bool cancelarPedidoSiteMercado(int iD, string pedidoCodigoOrigem, int cd_origem)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(50000);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");


                string str_url = string.Format("{0}?token={1}&funcao={2}&codigoPedido={3}&idPedido={4}&cd_origem={5}", classModulo.gblWebService,
                          _token, 101, codificar(pedidoCodigoOrigem), iD, cd_origem);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// id is the only argument and goes out as a plain integer. Zero or negative values are
        /// sent unchanged, since nothing here checks the range.
        /// </summary>
        internal bool deletarGruposEconomicos(int id)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(50000);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                string str_url = string.Format("{0}?token={1}&funcao={2}&id={3}", classModulo.gblWebService, _token, 98, id);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }

        }

        /// <summary>
        /// Built the same way as inserirGrupoControleHoras but with a different funcao value and
        /// payload type. A serialization exception from Newtonsoft is reported through erro with
        /// its own message.
        /// </summary>
        internal bool inserirAlterarControleDadosHoras(classControleHorasDadosHoras classControleHorasDadosHoras)
        {

            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(classControleHorasDadosHoras);

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 96);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }

        }

        /// <summary>
        /// buscarCNPJ is an int, so it needs no escaping and appears in the query as plain digits.
        /// </summary>
        internal bool listarGrupoControleHoras(int buscarCNPJ)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&buscarCNPJ={3}", classModulo.gblWebService, _token, 94, buscarCNPJ);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// cd_vendedor is the only filter. Whatever list the server returns reaches the subscriber
        /// inside the classRetorno that Ws_DownloadStringCompleted raises.
        /// </summary>
        internal bool listarRotasVendedor(int cd_vendedor)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_vendedor={3}", classModulo.gblWebService, _token, 134, cd_vendedor);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// cd_status is the only value added to the query. A status code of 0 is sent as "0", not
        /// left out.
        /// </summary>
        internal bool listarPedidosEvrozo(int cd_status)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_status={3}", classModulo.gblWebService,
                    _token, 139, cd_status);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Retorna todos os itens do pedido evrozo
        /// </summary>
        /// <param name="_cd_PedidosFabricaEvrozo">codigo do pedido evrozo</param>
        internal bool ObterPedidosEvrozo(int _cd_PedidosFabricaEvrozo)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // ObterPedidosEvrozo, ExcluirPedidosEvrozo and AlterarStatusPedidoEvrozo build the
                // same cd_PedidosFabricaEvrozo parameter. Only their funcao value sets them apart,
                // so changing that number changes which of the three requests is sent.
                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_PedidosFabricaEvrozo={3}", classModulo.gblWebService,
                    _token, 141, _cd_PedidosFabricaEvrozo);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Exclui o pedido evrozo
        /// </summary>
        /// <param name="_cd_PedidosFabricaEvrozo">codigo do pedido evrozo</param>
        internal bool ExcluirPedidosEvrozo(int _cd_PedidosFabricaEvrozo)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Same URL shape as ObterPedidosEvrozo, with funcao 142. Like every GET here, the
                // reply still passes the filialDefault and lstFiliais checks in
                // Ws_DownloadStringCompleted.
                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_PedidosFabricaEvrozo={3}", classModulo.gblWebService,
                    _token, 142, _cd_PedidosFabricaEvrozo);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Exclui o item pedido evrozo
        /// </summary>
        /// <param name="_cd_PedidosFabricaEvrozoItem">codigo do item pedido evrozo</param>
        internal bool ExcluirItemEvrozo(int _cd_PedidosFabricaEvrozoItem)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Targets one item through cd_PedidosFabricaEvrozoItem. That key is different from
                // the order-level cd_PedidosFabricaEvrozo used by the neighbouring methods.
                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_PedidosFabricaEvrozoItem={3}", classModulo.gblWebService,
                    _token, 143, _cd_PedidosFabricaEvrozoItem);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Altera o status do pedido evrozo
        /// </summary>
        /// <param name="_cd_PedidosFabricaEvrozo">codigo do pedido evrozo</param>
        internal bool AlterarStatusPedidoEvrozo(int _cd_PedidosFabricaEvrozo)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // No status value is sent, only the order code and funcao 144. Any new status
                // therefore comes from the server side, not from this call.
                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_PedidosFabricaEvrozo={3}", classModulo.gblWebService,
                    _token, 144, _cd_PedidosFabricaEvrozo);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Lista os valores de entrega do app por município
        /// </summary>
        /// <param name="_filial">codigo da filial</param>
        internal bool ListarValoresEntregaAppMunicipio(int _filial)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // _filial is the only filter. When a multi-bank connection is stored,
                // colocarStringConexao appends it on the next line.
                string str_url = string.Format("{0}?token={1}&funcao={2}&filial={3}", classModulo.gblWebService,
                    _token, 145, _filial);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Posts the item as JSON and sends cd_filial and cd_usuario in the query string. The item
        /// and its context reach the server through separate channels of the same request.
        /// </summary>
        internal bool inseriItemEvrozo(classPedidosFabricaEvrozoItens classPedidosFabricaEvrozoItens,
                                          int cd_filial, int cd_usuario)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(classPedidosFabricaEvrozoItens);

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_filial={3}&cd_usuario={4}", classModulo.gblWebService, _token,
                    140, cd_filial, cd_usuario);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Takes no arguments. The URL holds only token and funcao, plus the multi-bank suffix when
        /// one is stored.
        /// </summary>
        internal bool listarMotivos()
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 137);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Identifies the record by client and reason code. ExcluirDesistenciaCliente below
        /// identifies it by client and date instead, so the two calls do not use the same keys.
        /// </summary>
        internal bool IncluirDesistenciaCliente(int cd_cliente, int cd_VendedorRotaClienteNaoPedidoMotivo)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_cliente={3}&cd_VendedorRotaClienteNaoPedidoMotivo={4}",
                    classModulo.gblWebService, _token, 135, cd_cliente, cd_VendedorRotaClienteNaoPedidoMotivo);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// dd/MM/yyyy drops the time of day, so any two DateTime values on the same calendar day
        /// produce identical requests.
        /// </summary>
        internal bool ExcluirDesistenciaCliente(int cd_cliente, DateTime data)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_cliente={3}&data={4}",
                    classModulo.gblWebService, _token, 136, cd_cliente, data.ToString("dd/MM/yyyy"));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// The Uri is built directly from the formatted string without colocarStringConexao. Even
        /// with a multi-bank connection stored, this request carries no stringConexaoMultiBanco
        /// parameter.
        /// </summary>
        internal bool obterUsuarioLogin(string loginUsuario)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var uri = new Uri(string.Format("{0}?token={1}&funcao={2}&loginUsuario={3}", classModulo.gblWebService, _token, 93, codificar(loginUsuario)));

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Sends filial and cd_usuario as integers and both dates as dd/MM/yyyy text, unescaped.
        /// </summary>
        internal bool listarEstatisticasCPCR(int filial, DateTime dataInicial, DateTime dataFinal, int cd_usuario)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(50000);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                // The outer string.Format receives the finished URL and no arguments. It returns
                // the URL unchanged as long as the text contains no brace characters.
                string str_url = string.Format(string.Format("{0}?token={1}&funcao={2}&filial={3}&dataInicial={4}&dataFinal={5}&cd_usuario={6}", classModulo.gblWebService,
                   _token, 91, filial, dataInicial.ToString("dd/MM/yyyy"), dataFinal.ToString("dd/MM/yyyy"), cd_usuario));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Builds its client from 70000 instead of _timeOut and posts the object as JSON. Failures
        /// report the raw exception message.
        /// </summary>
        internal bool inserirAlterarEsperaFinalizado(classEsperaFinalizado classEsperaFinalizado)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(70000);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(classEsperaFinalizado);

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 80);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }
        }

        /// <summary>
        /// Same date handling as listarEstatisticasProdutos, without ordering or a row limit.
        /// strConexao is escaped so that characters like ';' or '=' inside it stay one value.
        /// </summary>
        internal bool listarEstatisticasVendas(string strConexao, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(50000);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                string str_url = string.Format("{0}?token={1}&funcao={2}&strConexao={3}&dataInicial={4}&dataFinal={5}",
                    classModulo.gblWebService, _token, 90, codificar(strConexao), dataInicial.ToString("dd/MM/yyyy"),
                    dataFinal.ToString("dd/MM/yyyy"));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// cpf is escaped but keeps its punctuation. inserirAlterarCliente, by contrast, strips
        /// '-', ',' and '.' from the cpf before sending.
        /// </summary>
        internal bool obterClientePorCPFPedidoBalcao(string cpf)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&CPF={3}", classModulo.gblWebService, _token, 89, codificar(cpf));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Uses uppercase FILIAL as the key, while several other methods use lowercase filial. The
        /// key's spelling is part of each request and should be kept as is when editing.
        /// </summary>
        internal bool obterEspera(int cd_filial, int pedido)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&FILIAL={3}&pedido={4}", classModulo.gblWebService, _token, 67,
                                                cd_filial, pedido);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// descricao may be null. codificar turns null into an empty value, so the request goes out
        /// with "descricao=" instead of failing.
        /// </summary>
        internal bool listarFabricante(string descricao)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&descricao={3}", classModulo.gblWebService, _token, 70, codificar(descricao));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// string.Format writes the bool as True or False, unlike setarCompradoListaMercadorias,
        /// which sends 1 or 0. us is the only escaped value; the depot and item codes go out as
        /// plain integers.
        /// </summary>
        internal bool listarEstoqueMercadorias(int mercadorias, int filial, string us, int _cd_deposito, bool _exibirEstoqueSomenteFilialPedido)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&mercadoria={3}&filial={4}&us={5}&cd_deposito={6}&exibirEstoqueSomenteFilialPedido={7}",
                    classModulo.gblWebService, _token, 75, mercadorias, filial, codificar(us), _cd_deposito, _exibirEstoqueSomenteFilialPedido);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Obtem todas as configurações de uma mercadoria para ser exibida nos detalhes do produto
        /// </summary>
        internal bool obterDetalhesMercadoria(int filial, int codigoMercadoria)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Two integer keys, branch and item code, make up the whole query, so nothing here
                // needs codificar.
                string str_url = string.Format("{0}?token={1}&funcao={2}&filial={3}&codigoMercadoria={4}",
                    classModulo.gblWebService, _token, 105, filial, codigoMercadoria);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }


        /// <summary>
        /// novoPedido appears in the query as True or False, next to the FILIAL and pedido
        /// integers.
        /// </summary>
        internal bool validarHeader(int cd_filial, int pedido, bool novoPedido)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&FILIAL={3}&pedido={4}&novoPedido={5}", classModulo.gblWebService, _token, 69, cd_filial, pedido, novoPedido);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Only the branch is sent. Each call starts its own request, so two quick calls produce
        /// two separate replies, both raised through the same event in the order they complete.
        /// </summary>
        internal bool obterNovoNumeroPedido(int filial)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&FILIAL={3}", classModulo.gblWebService, _token, 66, filial);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// status is a string and is escaped, so a value with spaces or symbols arrives as one
        /// parameter.
        /// </summary>
        internal bool alterarStatusPedidoBalcao(int cd_filial, int pedido, string status)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&filial={3}&pedido={4}&status={5}", classModulo.gblWebService,
                    _token, 86, cd_filial, pedido, codificar(status));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// The order number travels as pedidoBalcao, a different key from the pedido that
        /// obterEspera and deletarPedidoEspera use for the same kind of value.
        /// </summary>
        internal bool gerarPDFPedidosBalcao(int cd_filial, int pedido)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&filial={3}&pedidoBalcao={4}", classModulo.gblWebService,
                    _token, 87, cd_filial, pedido);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// The signature lists pedido before filial and so does the URL. listarEsperaItemPorPedido
        /// uses the reverse order, so check the argument order at call sites.
        /// </summary>
        internal bool deletarPedidoEspera(int pedido, int filial)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);
                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&pedido={3}&filial={4}", classModulo.gblWebService, _token, 88, pedido, filial);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// strMercadorias is one escaped string. Codes joined as "10,20" are sent as 10%2C20, a
        /// single value, next to the integer price table and client numbers.
        /// </summary>
        internal bool obterPrecoEsperaItem(string strMercadorias, int filial, int codigoTabelaPrecos, int numeroCliente)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&mercadoria={3}&filial={4}&codigoTabelaPrecos={5}&numeroCliente={6}",
                    classModulo.gblWebService, _token, 74, codificar(strMercadorias), filial, codigoTabelaPrecos, numeroCliente);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// filial comes first here, the reverse of deletarPedidoEspera. Both integers go into the
        /// URL unescaped.
        /// </summary>
        internal bool listarEsperaItemPorPedido(int filial, int pedido)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);
                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&filial={3}&pedido={4}", classModulo.gblWebService, _token, 82, filial, pedido);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Has no parameters besides token and funcao. The reply, like any other, can still carry
        /// lstFiliais or filialDefault, and the download handler processes those.
        /// </summary>
        internal bool listarTabelasprecos()
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 59);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Another request with no parameters. Only the funcao value sets it apart from
        /// listarTabelasprecos above.
        /// </summary>
        internal bool listarImagensCarrossel()
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 57);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Like any GET here, the reply can carry a non-zero filialDefault.
        /// Ws_DownloadStringCompleted then saves it through classConfig.alterarFilialDefault and
        /// copies it to classModulo.filialDefault before raising the event.
        /// </summary>
        internal bool obterFilialDefault(string cpf)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cpf={3}", classModulo.gblWebService, _token, 49, codificar(cpf));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// strGeral is free text, escaped so that spaces or '&amp;' stay inside the geral
        /// parameter. This method and the one below both send funcao 53.
        /// </summary>
        internal bool listarClientesGeral(string strGeral)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&geral={3}", classModulo.gblWebService, _token, 53, codificar(strGeral));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Sends the same funcao 53 as listarClientesGeral. The extra codigoVendedor parameter is
        /// the only difference between the two requests.
        /// </summary>
        internal bool ListarClientesGeralPorVendedor(string strGeral, int codigoVendedor)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&geral={3}&codigoVendedor={4}",
                    classModulo.gblWebService, _token, 53, codificar(strGeral), codigoVendedor);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// rowCount goes out as a plain integer next to the escaped search text. Nothing here
        /// checks that it is positive.
        /// </summary>
        internal bool listarvendedorGeral(string strGeral, int rowCount)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&geral={3}&rowCount={4}",
                    classModulo.gblWebService, _token, 54, codificar(strGeral), rowCount);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// A fixed request with no arguments; only the optional multi-bank suffix can change its
        /// URL.
        /// </summary>
        internal bool listarPedidosComprasAppStatus()
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 38);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Sends the branch and user codes as integers. Whatever rule list the server returns
        /// arrives inside the raised classRetorno.
        /// </summary>
        internal bool listarRegrasHabilitadas(int filial, int usuario)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&filial={3}&usuario={4}", classModulo.gblWebService, _token, 58, filial, usuario);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        internal bool AlterarPedidosComprasmercadoriasAppQuantidadeStatus(int id, decimal quantidade, int status, string uc,
                                                                          Int64 mercadoriaCodigoOrigem, string pedidoCodigoOrigem,
                                                                          int filial, int cd_usuario)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // decimal.ToString follows the current culture, so under a comma-decimal culture
                // 2.5 prints as "2,5". The Replace turns it into "2.5", so the query always
                // carries a point. The cd_usuario argument goes out under the key usuario, and uc
                // under UC.
                string str_url = string.Format("{0}?token={1}&funcao={2}&id={3}&quantidade={4}&status={5}&UC={6}&mercadoriaCodigoOrigem={7}&pedidoCodigoOrigem={8}&filial={9}&usuario={10}",
                    classModulo.gblWebService, _token, 119, id, quantidade.ToString().Replace(",", "."), status, codificar(uc), mercadoriaCodigoOrigem, codificar(pedidoCodigoOrigem),
                    filial, cd_usuario);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// The cancellation reason is free text and is escaped. A null reason becomes an empty
        /// value through codificar.
        /// </summary>
        internal bool cancelarPedido(int Id, string MotivoCancelamento)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_pedidoCompras={3}&motivo_cancelamento={4}",
                    classModulo.gblWebService, _token, 45, Id, codificar(MotivoCancelamento));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Cancels without a reason. The empty string still produces a "motivo_cancelamento="
        /// parameter, so the request shape matches the two-argument form.
        /// </summary>
        internal bool cancelarPedido(int iD)
        {
            return cancelarPedido(iD, string.Empty);
        }

        /// <summary>
        /// Login and password go in the query string, yet the request is a POST. Its body is
        /// nomeUsuario serialized as a JSON string literal, so the name user becomes "user" with
        /// quotes, and Ws_UploadStringCompleted handles the reply.
        /// </summary>
        internal bool verificarUsuario(string nomeUsuario, string senhaUsuario, int filial, int cd_regra)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(70000);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(nomeUsuario);

                // gblWebService is joined into the format string itself rather than passed as {0},
                // so the placeholders start with the token at {0}.
                string str_url = string.Format(classModulo.gblWebService + "?token={0}&funcao={1}&Login={2}&Senha={3}&Filial={4}&cd_regra={5}",
                    _token, 27, codificar(nomeUsuario), codificar(senhaUsuario), filial, cd_regra);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);


                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts the whole suggestion list as one JSON array. The two item and order codes go in
        /// the query, so one request carries every entry of lstSugestoes.
        /// </summary>
        internal bool inserirDeletarSugestoes(List<classSugestoes> lstSugestoes, int cd_pedidoComprasMercadoria, int cd_pedidoCompras)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(70000);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(lstSugestoes);

                string str_url = string.Format(classModulo.gblWebService + "?token={0}&funcao={1}&cd_pedidosComprasAppMercadorias={2}&cd_pedidoCompras={3}",
                    _token, 43, cd_pedidoComprasMercadoria, cd_pedidoCompras);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);


                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }
        }

        /// <summary>
        /// Shortest overload. It passes 0 for codigoTabelaPrecos and cliente and hands off to the
        /// five-argument form.
        /// </summary>
        internal bool listarMarcadoriaRetaguardaMobile(int filial, string descricao, int cd_fabricante)
        {
            return listarMarcadoriaRetaguardaMobile(filial, descricao, cd_fabricante, 0, 0);

        }

        /// <summary>
        /// Adds 0 for cd_deposito and qtdMaximaItens and calls the full form, so every overload
        /// ends up in one request-building method.
        /// </summary>
        internal bool listarMarcadoriaRetaguardaMobile(int filial, string descricao, int cd_fabricante, int codigoTabelaPrecos, int cliente)
        {
            return listarMarcadoriaRetaguardaMobile(filial, descricao, cd_fabricante, codigoTabelaPrecos, cliente, 0, 0);
        }

        /// <summary>
        /// descricao is sent twice: escaped in the query, and in the POST body as an object with
        /// one descricao property. ?? turns null into "" in the body. A null descricao therefore
        /// gives "descricao=" in the URL and {"descricao":""} in the body.
        /// </summary>
        internal bool listarMarcadoriaRetaguardaMobile(int filial, string descricao, int cd_fabricante, int codigoTabelaPrecos, int cliente, int cd_deposito, int qtdMaximaItens)
        {

            try
            {
                WebClient wc = new WebClientWithTimeout(50000);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = JsonConvert.SerializeObject(new { descricao = descricao ?? string.Empty });

                string str_url = string.Format(classModulo.gblWebService + "?token={0}&funcao={1}&filial={2}&cdFabricante={3}&tblPreco={4}&cliente={5}&descricao={6}&cd_deposito={7}&qtdMaximaItens={8}",
                    _token, 71, filial, cd_fabricante, codigoTabelaPrecos, cliente, codificar(descricao), cd_deposito, qtdMaximaItens);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);


                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }
        }

        /// <summary>
        /// Uses a client built from 10000 instead of _timeOut. The suggestion is posted as JSON
        /// with only token and funcao in the query.
        /// </summary>
        internal bool inserirSugestoes(classSugestoes objSugestoes)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(10000);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(objSugestoes);

                string str_url = string.Format(classModulo.gblWebService + "?token={0}&funcao={1}", _token, 44);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }
        }

        /// <summary>
        /// The one-argument overload sends funcao 42 keyed by the item code. The three-argument
        /// listarEnderecosEntregas further down sends funcao 33 with client, branch and cart value,
        /// so the two overloads produce different requests.
        /// </summary>
        internal bool listarEnderecosEntregas(int cd_pedidosComprasAppMercadorias)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_pedidosComprasAppMercadorias={3}", classModulo.gblWebService, _token,
                             42, cd_pedidosComprasAppMercadorias);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// filial goes out under uppercase FILIAL as a plain integer.
        /// </summary>
        internal bool listaHorariosEntregasAPI(int filial)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&FILIAL={3}", classModulo.gblWebService, _token, 41, filial);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Posts the closing data as JSON with a client built from 70000. Failures report the
        /// exception's own message instead of the generic text.
        /// </summary>
        internal bool enviarParaAvaliacaoFechamentoPedido(classFechamentoPedidoCompras _objFechamentoPedidoCompras)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(70000);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(_objFechamentoPedidoCompras);

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 35);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }
        }

        /// <summary>
        /// Uses a client built from 5000, smaller than the 50000 most calls use. A reply that
        /// carries lstFiliais is stored through classFiliais.inserir before the event is raised.
        /// </summary>
        internal bool listaFiliaisAPI()
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(5000);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 3);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }
        }

        /// <summary>
        /// Also built from 5000. It adds cd_usuario, and like listaFiliaisAPI, it reports failures
        /// with the exception message.
        /// </summary>
        internal bool listaFiliaisParaComponenteAPI(int _cd_usuario)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(5000);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_usuario={3}", classModulo.gblWebService, _token, 130, _cd_usuario);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }
        }

        /// <summary>
        /// Recebe uma lista de objeto do tipo PedidosComprasApp e envia ao banco de dados para ser alterado as quantidades dos produtos
        /// </summary>
        /// <param name="_lstPedidosComprasAppMercadorias">Lista de objetos do tipo PedidosComprasApp</param>
        /// <returns>Retorna true por processo assincrono da função, verifique o retorno caso seja false com a propriedade erro.</returns>
        public bool AlterarPedidosComprasmercadoriasAppQuantidade(List<classPedidosComprasAppMercadorias> _lstPedidosComprasAppMercadorias)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // The whole list becomes one JSON array in the POST body. An empty list posts "[]"
                // and still produces a request and a reply event.
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(_lstPedidosComprasAppMercadorias);

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 25);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = err1.Message;
                return false;
            }
        }

        /// <summary>
        /// The date arrives already as text and is escaped, so '/' becomes %2F and ':' becomes %3A.
        /// The DateTime-based methods, by contrast, leave '/' unescaped in the URL.
        /// </summary>
        internal bool listarEstruturasInternas(string _dataUltimaAlteracao)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&dataUltimaAtualizacao={3}", classModulo.gblWebService,
                                               _token, 30, codificar(_dataUltimaAlteracao));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// The two adjacent string literals are joined into one format string before formatting,
        /// which keeps placeholders {0} to {10} in sequence. Dates use dd/MM/yyyy and listarTodos
        /// goes out as True or False.
        /// </summary>
        internal bool listarEspera(int cd_filial, int cd_cliente, DateTime dataInit, DateTime dataFim,
                                   int cd_pedido, int cd_vendedor, int cd_faturamento, bool listarTodos)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_filial={3}&cd_cliente={4}&dataInit={5}&dataFim={6}" +
                                               "&cd_pedido={7}&cd_vendedor={8}&cd_faturamento={9}&listarTodos={10}", classModulo.gblWebService,
                                               _token, 55, cd_filial, cd_cliente, dataInit.ToString("dd/MM/yyyy"), dataFim.ToString("dd/MM/yyyy"),
                                               cd_pedido, cd_vendedor, cd_faturamento, listarTodos);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Recebe um objeto do tipo PedidosComprasApp e envia ao banco de dados para retornar os dados e enviar para a classe PedidosComprasApp onde será manipulado para ser enviado localmente no aparelho.
        /// </summary>
        /// <param name="filial">codigo da filial que será buscado o pedido</param>
        /// <param name="codigo">status dos pedidos que serão buscados</param>
        /// <returns>Retorna true por processo assincrono da função, verifique o retorno caso seja false com a propriedade erro.</returns>
        public bool listarPedidosComprasApp(int filial, int codigo, int cd_tipoEntrega, int numero_cliente, int datePicker)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // filial.ToString() and the other ints produce the same digits inside
                // string.Format. datePicker is an int, not a DateTime, so no date format applies.
                string str_url = string.Format("{0}?token={1}&funcao={2}&FILIAL={3}&STATUS={4}&cd_tipoEntrega={5}&numero_cliente={6}&datePicker={7}",
                    classModulo.gblWebService, _token, 37, filial.ToString(), codigo, cd_tipoEntrega, numero_cliente, datePicker);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// cd_cliente goes out under the key cdCliente. ToString gives the same digits that
        /// string.Format would.
        /// </summary>
        internal bool listarClienteCartoes(int cd_cliente)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cdCliente={3}", classModulo.gblWebService, _token, 36, cd_cliente.ToString());

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// valorCarrinho follows the same comma-to-point conversion as the quantities: 19,90
        /// printed by a comma-decimal culture becomes 19.90 in valorTotalCompra.
        /// </summary>
        internal bool listarEnderecosEntregas(int numeroClienteLogado, int pedidoComprasFilial, decimal valorCarrinho)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cdCliente={3}&FILIAL={4}&valorTotalCompra={5}", classModulo.gblWebService, _token,
                             33, numeroClienteLogado.ToString(), pedidoComprasFilial, valorCarrinho.ToString().Replace(",", "."));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        internal bool inserirEnderecosEntregas(int numeroClienteLogado, int pedidoComprasFilial, decimal valorCarrinho, classClientesEnderecoEntregas _objCleinteEnderecoEntregas)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // The new address is posted as JSON, while client, branch and cart value are sent
                // in the same URL shape as the GET above, with funcao 34.
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(_objCleinteEnderecoEntregas);

                string str_url = string.Format("{0}?token={1}&funcao={2}&cdCliente={3}&FILIAL={4}&valorTotalCompra={5}", classModulo.gblWebService, _token,
                    34, numeroClienteLogado.ToString(), pedidoComprasFilial, valorCarrinho.ToString().Replace(",", "."));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Recebe um objeto do tipo PedidosComprasApp e envia ao banco de dados para retornar os itens do pedido.
        /// </summary>
        /// <param name="cd_PedidoCompras">codigo do pedido que será buscado os itens</param>
        /// <param name="cd_filial">codigo da filial</param>
        /// <returns>Retorna true por processo assincrono da função, verifique o retorno caso seja false com a propriedade erro.</returns>
        public bool listarPedidosComprasAppMercadorias(int cd_PedidoCompras, string cd_filial)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // cd_filial is a string here, so unlike the integer branch codes elsewhere it is
                // escaped through codificar.
                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_pedidoCompra={3}&filial={4}", classModulo.gblWebService,
                    _token, 39, cd_PedidoCompras.ToString(), codificar(cd_filial));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Recebe uma lista de objetos do tipo PedidosComprasApp e envia ao banco de dados para retornar os itens dos pedidos.
        /// </summary>
        /// <param name="lst_PedidoCompras">pedidos que serão buscados os itens</param>
        /// <param name="cd_filial">codigo da filial</param>
        /// <returns>Retorna true por processo assincrono da função, verifique o retorno caso seja false com a propriedade erro.</returns>
        public bool listarMultiplosPedidosComprasAppMercadorias(List<classPedidosComprasApp> lst_PedidoCompras, int cd_filial)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Posts all orders as one JSON array and sends the branch in the query. The items
                // for every order in lst_PedidoCompras are requested in a single round trip.
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(lst_PedidoCompras);

                string str_url = string.Format("{0}?token={1}&funcao={2}&filial={3}", classModulo.gblWebService,
                    _token, 116, cd_filial);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }


        /// <summary>
        /// The client code is the only filter. The lists come back inside classRetorno through the
        /// download handler.
        /// </summary>
        public bool listarListaCompras(int cd_cliente)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cdCliente={3}", classModulo.gblWebService, _token, 11, cd_cliente.ToString());
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Uses cdLista as the key, not the CdListaCompras that listarCompartilhamentos uses for a
        /// value of the same kind.
        /// </summary>
        public bool listarListaComprasMercadorias(int cd_listaCompras)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cdLista={3}", classModulo.gblWebService, _token, 14, cd_listaCompras.ToString());
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Sends both the owner client and the list id. Both are integers converted with ToString,
        /// so no escaping is needed.
        /// </summary>
        public bool excluirListaCompras(int cd_cliente, int id)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cdCliente={3}&id={4}", classModulo.gblWebService, _token, 13, cd_cliente.ToString(), id.ToString());
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }



        /// <summary>
        /// id alone identifies the share. A zero or negative id is sent unchanged.
        /// </summary>
        public bool excluirListaCompartilhamentos(int id)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&id={3}", classModulo.gblWebService, _token, 20, id.ToString());
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// A single-id GET like excluirListaCompartilhamentos, with funcao 24.
        /// </summary>
        public bool excluirPedidoComprasAppMercadoria(int id)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&id={3}", classModulo.gblWebService, _token, 24, id.ToString());
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Sends the list code next to the item id, both as plain integers.
        /// </summary>
        public bool excluirListaMercadorias(int cd_lista, int id)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&cdLista={3}&id={4}", classModulo.gblWebService, _token, 16, cd_lista.ToString(), id.ToString());
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool setarCompradoListaMercadorias(int id, bool _comprado)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // The bool is mapped by hand to "1" or "0", unlike other methods that let
                // string.Format write True or False.
                string str_url = string.Format("{0}?token={1}&funcao={2}&id={3}&comprado={4}", classModulo.gblWebService, _token, 17, id.ToString(), _comprado ? "1" : "0");
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Recebe o codigo da filial e envia ao banco de dados para retornar uma lista de mercadorias com todos os dados de estoque, preço, variação e etc
        /// </summary>
        /// <returns>Retorna true por processo assincrono da função, verifique o retorno caso seja false com a propriedade erro.</returns>
        public bool listarMercadoriasPorFilial(int _filial)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);
                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // _filial goes under uppercase FILIAL. The whole catalogue request is a GET with
                // no other filter.
                string str_url = string.Format("{0}?token={1}&funcao={2}&FILIAL={3}", classModulo.gblWebService, _token, 4, _filial.ToString());

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);


                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool listarMercadorias(int _filial, string _descricaoBarra, int _cd_pedidosCompras)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // fonte is always the literal 1 in this method. descricaoBarra is escaped, so text
                // or a barcode with spaces stays one value.
                string str_url = string.Format("{0}?token={1}&funcao={2}&FILIAL={3}&descricaoBarra={4}&cd_pedidosCompra={5}&fonte={6}",
                    classModulo.gblWebService, _token, 10, _filial.ToString(), codificar(_descricaoBarra), _cd_pedidosCompras, 1);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Recebe o codigo da filial e o codigo da secao e envia ao banco de dados para retornar uma lista de mercadorias com todos os dados de estoque, preço, variação e etc
        /// </summary>
        /// <returns>Retorna true por processo assincrono da função, verifique o retorno caso seja false com a propriedade erro.</returns>
        public bool listarMercadoriasGeral(int _filial, string _secao, int _cd_pedidosCompras, string _descricaoBarra, bool _SomenteFidelidade, bool _somentePromocoes)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Both section and search text are escaped. The two bools go out as True or False,
                // and fonte is always 1, as in listarMercadorias.
                string str_url = string.Format("{0}?token={1}&funcao={2}&FILIAL={3}&SECAO={4}&cd_pedidosCompra={5}&descricaoBarra={6}&SomenteFidelidade={7}&somentePromocoes={8}&fonte={9}",
                    classModulo.gblWebService, _token, 31, _filial.ToString(), codificar(_secao), _cd_pedidosCompras, codificar(_descricaoBarra), _SomenteFidelidade, _somentePromocoes, 1);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// User name and password are escaped and sent in the query of a GET, unlike
        /// verificarUsuario, which also posts a body.
        /// </summary>
        internal bool verificarRegrasHabilitada(int filial, string usuario, string senha, int regra)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&filial={3}&usuario={4}&senha={5}&regra={6}", classModulo.gblWebService,
                    _token, 79, filial, codificar(usuario), codificar(senha), regra);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// _codigosMercadorias is sent twice: escaped in the query, and serialized as a JSON string
        /// literal in the POST body. "1,2" therefore appears as 1%2C2 in the URL and as "1,2" with
        /// quotes in the body.
        /// </summary>
        public bool listarMercadoriasGeralCarrinho(int _filial, string _codigosMercadorias)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(_codigosMercadorias);

                string str_url = string.Format("{0}?token={1}&funcao={2}&FILIAL={3}&codigosMercadorias={4}&fonte={5}",
                    classModulo.gblWebService, _token, 32, _filial.ToString(), codificar(_codigosMercadorias), 1);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }


        /// <summary>
        /// CdListaCompras is converted with ToString and sent as plain digits.
        /// </summary>
        public bool listarCompartilhamentos(int CdListaCompras)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&CdListaCompras={3}", classModulo.gblWebService, _token,
                    19, CdListaCompras.ToString());
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Calling ToString on _cpf throws for null. That exception is caught below, so a null cpf
        /// returns false with the generic message.
        /// </summary>
        public bool listarExtratoFidelidadePorCPF(string _cpf)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&CPF={3}", classModulo.gblWebService, _token, 6, codificar(_cpf.ToString()));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool obterClientePorCPF(string _CPF, string _OneSignalPlayerID)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Both the CPF and the OneSignal player id are escaped. A null player id becomes
                // an empty value, so the request still goes out.
                string str_url = string.Format("{0}?token={1}&funcao={2}&CPF={3}&OneSignalPlayerID={4}", classModulo.gblWebService, _token, 1, codificar(_CPF), codificar(_OneSignalPlayerID));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool recuperarSenha(string _CPF)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // The CPF is escaped but, unlike in inserirAlterarCliente, is not stripped of
                // punctuation.
                string str_url = string.Format("{0}?token={1}&funcao={2}&CPF={3}", classModulo.gblWebService, _token, 5, codificar(_CPF));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool inserirAlterarCliente(classClientes _objCliente)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Removes '-', ',' and '.' from the caller's own object before serializing, so
                // "12.34-5" becomes "12345" and the change stays in _objCliente after the call. A
                // null cpf throws here and the method returns false.
                _objCliente.cpf = _objCliente.cpf.Replace("-", "").Replace(",", "").Replace(".", "");

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(_objCliente);

                // The client JSON is escaped into the JSON query parameter of a GET, as in
                // inserirAlterarPedidosComprasApp, instead of being posted.
                string str_url = string.Format("{0}?token={1}&funcao={2}&JSON={3}", classModulo.gblWebService, _token, 2, codificar(json));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool inserirAlterarListaCompra(classListaCompras _objListaCompras)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(_objListaCompras);

                // Same JSON-in-query approach as inserirAlterarCliente. Every character of the
                // serialized list is escaped, so braces and quotes become percent codes.
                string str_url = string.Format("{0}?token={1}&funcao={2}&JSON={3}", classModulo.gblWebService, _token, 12, codificar(json));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool inserirListaCompartilhamentos(string CPF, int CdListaCompras, string criador, string lista)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // criador and lista are trimmed before escaping, so " Casa " goes out as Casa.
                // Calling ToString on a null criador or lista throws, and the method returns
                // false.
                string str_url = string.Format("{0}?token={1}&funcao={2}&CPF={3}&CdListaCompras={4}&criador={5}&lista={6}", classModulo.gblWebService,
                    _token, 18, codificar(CPF), CdListaCompras.ToString(), codificar(criador.ToString().Trim()), codificar(lista.ToString().Trim()));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool inserirAlterarListaMercadorias(classListaMercadorias _objListaMercadorias)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(_objListaMercadorias);

                // Same JSON-in-query GET pattern as inserirAlterarListaCompra, with funcao 28 and
                // a classListaMercadorias payload.
                string str_url = string.Format("{0}?token={1}&funcao={2}&JSON={3}", classModulo.gblWebService, _token, 28, codificar(json));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool inserirChatCliente(classChatClientes _objChatCliente, int _multiplicador)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Strips '-', '.' and ',' from CNPJ_CPF on the caller's object before serializing.
                // The message is then posted as JSON and MULT goes in the query.
                _objChatCliente.CNPJ_CPF = _objChatCliente.CNPJ_CPF.Replace("-", "").Replace(".", "").Replace(",", "");

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(_objChatCliente);

                string str_url = string.Format("{0}?token={1}&funcao={2}&MULT={3}", classModulo.gblWebService, _token, 7, _multiplicador);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool inserirPedidosComprasmercadoriasAppMercadorias(List<classPedidosComprasAppMercadorias> _lstPedidosComprasAppMercadorias)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Posts the full item list as a JSON array. A serialization exception or a null
                // client is reported with the generic message, not the exception text.
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(_lstPedidosComprasAppMercadorias);

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 26);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }

        }

        public bool ListarPreVendas(string strConexao)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // strConexao.ToString throws for null, so a null connection string returns false
                // before any request starts.
                string str_url = string.Format("{0}?token={1}&funcao={2}&strConexao={3}", classModulo.gblWebService,
                    _token, 120, codificar(strConexao.ToString()));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }


        public bool ListarGruposLanchonete(string strConexao, int _cd_prevenda, string termoProcura)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // The search term reaches the server only in the POST body, as an object with one
                // termoProcura property, where null becomes "". The json argument also passed to
                // string.Format has no placeholder in the format string, so it is not added to the
                // URL.
                var json = JsonConvert.SerializeObject(new { termoProcura = termoProcura ?? string.Empty });

                string str_url = string.Format("{0}?token={1}&funcao={2}&strConexao={3}&prevendaId={4}", classModulo.gblWebService,
                             _token, 121, codificar(strConexao), _cd_prevenda, json);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }

        }

        public bool ListarGruposLanchonetePorIdPreVenda(string strConexao, int _cd_prevenda)
        {
            try
            {

                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Same connection and prevendaId keys as ListarGruposLanchonete, but sent as a GET
                // with no search body.
                string str_url = string.Format("{0}?token={1}&funcao={2}&strConexao={3}&prevendaId={4}", classModulo.gblWebService,
                             _token, 124, codificar(strConexao), _cd_prevenda);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }

        }

        public bool CancelarItemPreVenda(string strConexao, int _cd_PreVendaItens)
        {
            try
            {

                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // The item id goes under prevendaItensId, a different key from the prevendaId that
                // the other pre-sale calls use.
                string str_url = string.Format("{0}?token={1}&funcao={2}&strConexao={3}&prevendaItensId={4}", classModulo.gblWebService,
                             _token, 125, codificar(strConexao), _cd_PreVendaItens);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }

        }

        public bool MarcarPreVendaImprimirEspelho(string strConexao, int _cd_prevenda)
        {
            try
            {

                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Sends the same two values as ListarGruposLanchonetePorIdPreVenda; only funcao
                // 126 separates the requests.
                string str_url = string.Format("{0}?token={1}&funcao={2}&strConexao={3}&prevendaId={4}", classModulo.gblWebService,
                             _token, 126, codificar(strConexao), _cd_prevenda);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }

        }

        public bool SalvarPreVenda(string strConexao, classPreVenda classPreVenda, string usuario)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // The pre-sale is posted as JSON, and the connection string and user are escaped
                // into the query.
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(classPreVenda);

                string str_url = string.Format("{0}?token={1}&funcao={2}&strConexao={3}&usuario={4}",
                    classModulo.gblWebService,
                     _token, 122, codificar(strConexao), codificar(usuario));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool AlterarItem(string strConexao, classItem classItem)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Posts one item as JSON, with only the escaped connection string added to the
                // query.
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(classItem);

                string str_url = string.Format("{0}?token={1}&funcao={2}&strConexao={3}",
                    classModulo.gblWebService,
                     _token, 132, codificar(strConexao));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool VerificaStatusPreVenda(string strConexao, classPreVenda classPreVenda)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Reads only classPreVenda.codigo from the object. A null classPreVenda throws
                // here and returns false.
                string str_url = string.Format("{0}?token={1}&funcao={2}&strConexao={3}&prevendaId={4}",
                    classModulo.gblWebService,
                     _token, 123, codificar(strConexao), classPreVenda.codigo);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);


                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }

        }

        /// <summary>
        /// Handles replies to every POST. If the transfer failed, it raises the generic message.
        /// Otherwise it deserializes the body into classRetorno and raises it with the server's
        /// error flag and message. Unlike Ws_DownloadStringCompleted, it has no separate guard
        /// around deserialization and never stores filialDefault. A deserialization error goes to
        /// the outer catch and is raised with that exception's message.
        /// </summary>
        private void Ws_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {

                    string str_retorno = e.Result;

                    // When the result is null, no branch raises the event, so the subscriber never
                    // hears about that request.
                    if (str_retorno != null)
                    {
                        classRetorno _objRetorno = Newtonsoft.Json.JsonConvert.DeserializeObject<classRetorno>(str_retorno);

                        // A friendly message takes priority. The event is raised with the error
                        // flag set and the message as the fourth argument, and the lstFiliais step
                        // below is skipped for that reply.
                        if (_objRetorno.messageErroAmigavel != string.Empty && _objRetorno.messageErroAmigavel != null)
                        {
                            string _mensagem = _objRetorno.messageErroAmigavel;

                            onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(true, null, _objRetorno, _mensagem));
                        }
                        else
                        {
                            // ao logar vem junto com o retorno as filiais.
                            if (_objRetorno.lstFiliais != null)
                            {
                                classFiliais _objFiliais = new classFiliais();

                                // The branch list that comes with a login reply is stored through
                                // classFiliais.inserir before the event. If storing fails, the
                                // event reports the classFiliais error and drops the reply object.
                                if (!_objFiliais.inserir(_objRetorno.lstFiliais))
                                {
                                    onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(true, _objFiliais.erro.ToString(), null));
                                }
                                else
                                {
                                    onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(_objRetorno.error, _objRetorno.messageError, _objRetorno));
                                }
                            }
                            else
                            {
                                onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(_objRetorno.error, _objRetorno.messageError, _objRetorno));
                            }
                        }
                    }

                }
                else
                {
                    // Covers transport failures such as timeouts or HTTP errors, which all
                    // collapse into the same generic message.
                    onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(true, _erroPadrao, null));
                }
            }
            catch (Exception err)
            {
                // The first argument is true on every failure path in this handler. Otherwise it
                // takes the server's own error flag.
                onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(true, err.Message, null));
            }
        }

        /// <summary>
        /// _codigoGrupo goes out as codigoGrupo, a plain integer.
        /// </summary>
        public bool listarControleHorasDados(int _codigoGrupo)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}&codigoGrupo={3}", classModulo.gblWebService, _token, 95, _codigoGrupo);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool inserirMercadoriaPedido(classPedidosComprasAppMercadorias objPedidosComprasAppMercadorias)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Sends the item fields in the query of a GET instead of a body. valor and
                // quantidade go through the same comma-to-point replacement, so 3,75 becomes 3.75.
                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_pedidoscomprasapp={3}&cd_mercadoria={4}&valor={5}&quantidade={6}", classModulo.gblWebService,
                    _token, 107, objPedidosComprasAppMercadorias.cd_PedidosComprasApp, objPedidosComprasAppMercadorias.cd_mercadoria,
                    objPedidosComprasAppMercadorias.valor.ToString().Replace(",", "."), objPedidosComprasAppMercadorias.quantidade.ToString().Replace(",", "."));
                str_url = colocarStringConexao(str_url);


                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// A GET with no arguments, built from the literal 50000 instead of _timeOut.
        /// </summary>
        public bool inserirFormasPagamentosApp()
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(50000);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                string str_url = string.Format("{0}?token={1}&funcao={2}", classModulo.gblWebService, _token, 108);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Recebe o cpf e multiplicador e retorna um objeto do tipo classChatClientes
        /// </summary>
        public bool buscarInserirChatClienteLocal(string _cpf, int _multiplicador, int _ultimoID)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // _cpf.ToString throws for null, and the catch turns that into false. _ultimoID
                // and MULT go out as integers.
                string str_url = string.Format("{0}?token={1}&funcao={2}&CPF={3}&MULT={4}&UltimoID={5}", classModulo.gblWebService, _token, 29, codificar(_cpf.ToString()), _multiplicador, _ultimoID);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Recebe o CEP e busca a string de conexão multibanco
        /// </summary>
        public bool buscarStringConexaoMultiBancoCep(string _cep)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // This request also passes through colocarStringConexao, so when a multi-bank
                // string is already stored, it is sent along with the CEP.
                string str_url = string.Format("{0}?token={1}&funcao={2}&CEP={3}", classModulo.gblWebService, _token, 110, codificar(_cep));
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Uses dd/MM/yyyy HH:mm:ss, so unlike the other date parameters the time is kept. The
        /// space between date and time is escaped when the Uri is built, and the colons stay
        /// unescaped.
        /// </summary>
        public bool ObterBoxContagemPorData(DateTime dataInicial, DateTime dataFinal, int cd_cliente)
        {

            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                string str_url = string.Format(
                    "{0}?token={1}&funcao={2}&dataInicial={3}&dataFinal={4}&cdCliente={5}", classModulo.gblWebService,
               _token, 111, dataInicial.ToString("dd/MM/yyyy HH:mm:ss"), dataFinal.ToString("dd/MM/yyyy HH:mm:ss"), cd_cliente);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// codigoBox is the only text value and is escaped. cd_cliente and cd_boxContagem go out as
        /// integers.
        /// </summary>
        public bool ObterBoxPorCliente(int cd_cliente, int cd_boxContagem, string codigoBox)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                string str_url = string.Format("{0}?token={1}&funcao={2}&codigoBox={3}&cd_cliente={4}&cd_boxContagem={5}",
                    classModulo.gblWebService,
              _token, 112, codificar(codigoBox), cd_cliente, cd_boxContagem);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Two integer keys, box and count, identify the record.
        /// </summary>
        public bool ObterBoxContagemMercadoriasPorBoxId(int cd_box, int cd_boxContagem)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_box={3}&cd_boxContagem={4}", classModulo.gblWebService,
                    _token, 113, cd_box, cd_boxContagem);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Posts the list of counted items as JSON. The count, client, box and day-only date go in
        /// the query, so the time of data is dropped.
        /// </summary>
        public bool SalvarAlterarContagemBox(List<classBoxContagemMercadorias> listClassBoxContagemMercadorias, int cd_boxContagem,
            int cd_cliente, int cd_box, DateTime data)
        {
            try
            {

                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                var json = JsonConvert.SerializeObject(listClassBoxContagemMercadorias);

                string str_url = string.Format("{0}?token={1}&funcao={2}&cd_boxContagem={3}&cd_cliente={4}&cd_box={5}&data={6}",
                    classModulo.gblWebService, _token, 114, cd_boxContagem, cd_cliente, cd_box, data.ToString("dd/MM/yyyy"));

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.UploadStringCompleted += Ws_UploadStringCompleted;
                wc.UploadStringAsync(uri, json);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// The day-only date and the client code identify the count. Different times on the same
        /// day give the same request.
        /// </summary>
        public bool BoxContagemObter(DateTime data, int cd_cliente)
        {

            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                string str_url = string.Format("{0}?token={1}&funcao={2}&data={3}&cd_cliente={4}", classModulo.gblWebService,
                    _token, 115, data.ToString("dd/MM/yyyy"), cd_cliente);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }

        }

        /// <summary>
        /// Six integers make up the query. The cd_usuario argument goes out under
        /// cd_usuarioLogido's neighbour key cd_usuarioLogado, and id under idBoxContagem.
        /// </summary>
        public bool GerarPedidoBoxContagem(int id, int cd_cliente, int filial, int cd_usuario,int cd_vendedor,int cd_deposito)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                string str_url = string.Format("{0}?token={1}&funcao={2}&idBoxContagem={3}&cd_cliente={4}&filial={5}&cd_usuarioLogado={6}&cd_vendedor={7}&cd_deposito={8}", classModulo.gblWebService,
                    _token, 127, id, cd_cliente,filial,cd_usuario,cd_vendedor,cd_deposito);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Faz o faturamento do Pedido
        /// </summary>
        /// <param name="filial">Filial do Pedido</param>
        /// <param name="cd_pedido">Codigo do Pedido</param>
        /// <param name="cd_usuario">Usuario que faturou</param>
        /// <param name="cd_cliente">cd_cliente</param>
        public bool FaturarPedido(int filial, int cd_pedido, int cd_usuario, int cd_cliente)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                // Like verificarUsuario, it joins gblWebService into the format string, so the
                // token sits at {0}. All four codes go out as plain integers.
                string str_url = string.Format(classModulo.gblWebService + "?token={0}&funcao={1}&filial={2}&cd_pedido={3}&cd_usuario={4}&cd_cliente={5}",
                    _token, 128, filial, cd_pedido,cd_usuario,cd_cliente);

                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }



        public bool GerarPdFNFe(int recnumInfCompl)
        {
            try
            {
                WebClientWithTimeout wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // recnumInfCompl is the only argument, sent as an integer.
                string str_url = string.Format(classModulo.gblWebService + "?token={0}&funcao={1}&recnumInfCompl={2}", _token, 129, recnumInfCompl);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        public bool ObterAutenticacaoAPI(string cnpj, string numeroSerieDispositivo, int sistema, int modoConsulta)
        {
            try
            {
                WebClient wc = new WebClientWithTimeout(_timeOut);

                wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                // The CNPJ and the device serial number are escaped. sistema and modoConsulta go
                // out as integers.
                string str_url = string.Format(classModulo.gblWebService + "?token={0}&funcao={1}&cnpj={2}&numeroSerieDispositivo={3}&sistema={4}&modoConsulta={5}",
                                                _token, 118, codificar(cnpj), codificar(numeroSerieDispositivo), sistema, modoConsulta);
                str_url = colocarStringConexao(str_url);

                var uri = new Uri(str_url);

                wc.DownloadStringCompleted += Ws_DownloadStringCompleted;
                wc.DownloadStringAsync(uri);

                return true;
            }
            catch (Exception err1)
            {
                str_erro = _erroPadrao;
                return false;
            }
        }

        /// <summary>
        /// Trata o retorno da funcção ASYNC da classe, caso de sucesso ou erro interno do código dispara evento com a classe de resposta 
        /// </summary>
        private void Ws_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // Handles replies to every GET. It deserializes the body, replaces a body that cannot
            // be read with an error reply, stores a non-zero filialDefault, stores any branch
            // list, and then raises onclassComunicacaoCompleted.
            try
            {
                if (e.Error == null)
                {

                    string str_retorno = e.Result;

                    // When the result is null, nothing is raised for this request.
                    if (str_retorno != null)
                    {
                        classRetorno _objRetorno = null;

                        // A parse failure does not go to the outer catch. It is replaced by a
                        // classRetorno with error set and the retry message, so the subscriber
                        // still gets a reply object.
                        try
                        {
                            _objRetorno = Newtonsoft.Json.JsonConvert.DeserializeObject<classRetorno>(str_retorno);
                        }
                        catch (JsonSerializationException Jerr)
                        {
                            _objRetorno = new classRetorno();
                            _objRetorno.error = true;
                            _objRetorno.messageError = "Tente novamente";
                        }
                        catch (Exception err)
                        {
                            _objRetorno = new classRetorno();
                            _objRetorno.error = true;
                            _objRetorno.messageError = "Tente novamente";
                        }

                        // A friendly message is reported first. The filialDefault and lstFiliais
                        // steps below do not run for that reply.
                        if (!string.IsNullOrEmpty(_objRetorno.messageErroAmigavel))
                        {
                            string _mensagem = _objRetorno.messageErroAmigavel;

                            onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(true, null, _objRetorno, _mensagem));
                        }
                        else
                        {
                            // 0 means no default branch was sent. Any other value is saved through
                            // classConfig and copied to classModulo.filialDefault before the
                            // event, so subscribers already see the new default.
                            if (_objRetorno.filialDefault != 0)
                            {
                                classConfig _objConfig = new classConfig();
                                _objConfig.alterarFilialDefault(_objRetorno.filialDefault);

                                classModulo.filialDefault = _objRetorno.filialDefault;
                            }

                            // ao logar vem junto com o retorno as filiais.
                            if (_objRetorno.lstFiliais != null)
                            {
                                classFiliais _objFiliais = new classFiliais();

                                // If storing the branch list fails, the event carries the
                                // classFiliais error and a null reply. Otherwise it carries the
                                // server's own error flag and message.
                                if (!_objFiliais.inserir(_objRetorno.lstFiliais))
                                {
                                    onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(true, _objFiliais.erro.ToString(), null));
                                }
                                else
                                {
                                    onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(_objRetorno.error, _objRetorno.messageError, _objRetorno));
                                }
                            }
                            else
                            {
                                onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(_objRetorno.error, _objRetorno.messageError, _objRetorno));
                            }


                        }


                    }

                }
                else
                {
                    // Transport errors such as timeouts or HTTP failures all become the generic
                    // connection message.
                    onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(true, _erroPadrao, null));
                }
            }
            catch (Exception err)
            {
                // Any other exception in this handler is raised with its own message, the error
                // flag set and no reply object.
                onclassComunicacaoCompleted(this, new classComunicacaoAsyncEventArgs(true, err.Message, null));
            }
        }
    }


}
