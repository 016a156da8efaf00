/*
 * Looks up a CEP on a web service and returns the parsed address through an event. getEndereco
 * builds the request URL from a configurable base, starts an asynchronous download with a client
 * that sets a timeout on each request, and returns at once. The completion handler deserializes
 * the JSON into a new classEndereco. It then raises onGetEnderecoCompleted with that object or
 * with error text. Subscribers receive erro, messageError and the address through
 * classEnderecoEventArgs.
 */
using System;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;

namespace classesAPP
{
    #region classe de envio de eventos

    /// <summary>
    /// Classe de envio de eventos da camada de acesso a dados para a camada de Interface
    /// </summary>
    public class classEnderecoEventArgs : EventArgs
    {
        private Boolean _erro;
        public Boolean erro
        {
            get { return _erro; }
            set { _erro = value; }
        }

        private string _strErro = string.Empty;
        public string messageError
        {
            get { return _strErro; }
            set { _strErro = value; }
        }

        private classEndereco _objRetorno;
        public classEndereco objclassRetorno
        {
            get { return _objRetorno; }
            set { _objRetorno = value; }
        }

        public classEnderecoEventArgs(bool erro_, string strErro_, classEndereco objRetorno_)
        {
            _erro = erro_;
            _strErro = strErro_;
            _objRetorno = objRetorno_;
        }
    }
    #endregion

    public class classEndereco 
    {
        #region Propriedades
        public string cep { get; set; }
        public string logradouro { get; set; }
        public string referencia { get; set; }
        public string complemento { get; set; }
        public string bairro { get; set; }
        public string localidade { get; set; }
        public string uf { get; set; }
        public string unidade { get; set; }
        public string ibge { get; set; }
        public string gia { get; set; }
        /// <summary>
        /// Filled from the service's erro field. The handler converts it with Convert.ToBoolean and
        /// treats true as an invalid CEP.
        /// </summary>
        public string erro { get; set; }
        #endregion

        #region Eventos
        public event EventHandler<classEnderecoEventArgs> onGetEnderecoCompleted;
        #endregion

        #region Variaveis Globais  
        /// <summary>
        /// The base comes from the environment variable when it is set, otherwise from the built-in
        /// default. TrimEnd('/') drops trailing slashes so the appended path adds exactly one. A
        /// base ending in '/' therefore becomes base/ws/{0}/json/, and {0} is later replaced by the
        /// CEP.
        /// </summary>
        private string _adressURL = (System.Environment.GetEnvironmentVariable("LORVIZO_CEP_URL") ?? "http://viacep.com.br/").TrimEnd('/') + "/ws/{0}/json/";
        #endregion

        public void getEndereco(string _CEP )
        {
            // _CEP is inserted as given, without formatting or validation. A value that does not
            // form a valid URI makes new Uri throw here, on the caller's thread, before any event
            // is raised.
            string _adressPath = string.Format(_adressURL, _CEP);

            // 10000 ms is 10 seconds, applied to each request through the GetWebRequest override.
            WebClient ws = new WebClientWithTimeout(10000);
            ws.Headers[HttpRequestHeader.ContentType] = "application/json";

            Uri uri = new Uri(_adressPath);
            // The handler is attached before the download starts, so the completion is not missed.
            ws.DownloadStringCompleted += Ws_DownloadStringCompleted;
            ws.DownloadStringAsync(uri);          
        }

        private void Ws_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Reading Result throws when the download failed or was cancelled, so those
                // failures reach the catch below.
                string objResult = e.Result;

                if (objResult != null)
                {
                    // Convert.ToBoolean of a null erro gives false, so a reply without that field
                    // counts as success. A true value sends "CEP Invalido" together with the
                    // parsed object.
                    classEndereco objRetorno = JsonConvert.DeserializeObject<classEndereco>(objResult);

                    //Se não houver erro
                    if (!Convert.ToBoolean(objRetorno.erro)) 
                    {
                        //Envia para o formulario o resultado
                        onGetEnderecoCompleted(this, new classEnderecoEventArgs(false, null, objRetorno));
                    } 
                    else
                    {                                                
                        //Envia para o formulario o resultado
                        onGetEnderecoCompleted(this, new classEnderecoEventArgs(true, "CEP Invalido", objRetorno));
                    }                    
                }
                else
                {
                    classEndereco objRetorno = JsonConvert.DeserializeObject<classEndereco>(objResult);
                    //Envia para o formulario o resultado
                    onGetEnderecoCompleted(this, new classEnderecoEventArgs(true, e.Error.ToString(), objRetorno));
                }
            } catch (Exception ex)
            {
                // Any failure ends here with a null address and the exception message, including a
                // failed download or JSON that cannot be parsed.
                onGetEnderecoCompleted(this, new classEnderecoEventArgs(true, ex.Message, null));
            }            
        }

       
    }

    public class WebClientWithTimeout : WebClient
    {
        private int _lctTimeout;
        public WebClientWithTimeout(int _timeOut)
        {
            _lctTimeout = _timeOut;
        }
        /// <summary>
        /// WebClient creates each request through this method, so every request gets the timeout
        /// given to the constructor.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            var wr = base.GetWebRequest(address);
            wr.Timeout = _lctTimeout;
            return wr;
        }
    }
}
