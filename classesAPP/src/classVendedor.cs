/*
 * Describes one seller record and fetches lists of them. listarPorGeral passes a search string and
 * a row count to a fresh classComunicacao. When that completes,
 * ObjComunicao_onclassComunicacaoCompleted1 raises onclassVendedorCompleted with the list from
 * e.objclassRetorno.lstvendedor, or with the error text and a null list. Subscribe to the event
 * before calling listarPorGeral, because the handler invokes it directly. Results arrive as
 * separate classVendedor objects inside the event args; the calling instance is only the sender,
 * and its own properties are left as they were.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    public class classVendedor
    {

        #region Propriedades <<<

        private int _RECNUM;
        private int _VENDEDOR;
        private string _NOME;
        private string _FANTASIA;
        private string _ENDERECO;
        private string _MUNICIPIO;
        private string _BAIRRO;
        private string _CPF;
        private string _UF;
        private string _CEP;
        /// <summary>
        /// DDD and FONE are ints, so any leading zero is not kept. CPF, UF and CEP are strings and
        /// keep their characters as given.
        /// </summary>
        private int _DDD;
        private int _FONE;
        /// <summary>
        /// A decimal, so commission values keep exact decimal digits without binary rounding.
        /// </summary>
        private decimal _COMISSAO;

        public int RECNUM
        {
            get { return _RECNUM; }
            set { _RECNUM = value; }
        }

        public int VENDEDOR
        {
            get { return _VENDEDOR; }
            set { _VENDEDOR = value; }
        }

        public string NOME
        {
            get
            {
                return _NOME;
            }
            set
            {
                _NOME = value;
            }
        }

        public string FANTASIA
        {
            get { return _FANTASIA; }
            set { _FANTASIA = value; }
        }

        public string ENDERECO
        {
            get { return _ENDERECO; }
            set { _ENDERECO = value; }
        }

        public string MUNICIPIO
        {
            get { return _MUNICIPIO; }
            set { _MUNICIPIO = value; }
        }

        public string BAIRRO
        {
            get { return _BAIRRO; }
            set { _BAIRRO = value; }
        }

        public string CPF
        {
            get { return _CPF; }
            set { _CPF = value; }
        }

        public string UF
        {
            get { return _UF; }
            set { _UF = value; }
        }

        public string CEP
        {
            get { return _CEP; }
            set { _CEP = value; }
        }

        public int DDD
        {
            get { return _DDD; }
            set { _DDD = value; }
        }

        public int FONE
        {
            get { return _FONE; }
            set { _FONE = value; }
        }

        public decimal COMISSAO
        {
            get { return _COMISSAO; }
            set { _COMISSAO = value; }
        }

        #endregion

        private string str_erro = "";
        public string erro
        {
            get { return str_erro; }
        }

        #region EVENT ASYNC

        #region PÚBLICO
        /// <summary>
        /// strGeral and rowCount go to listarvendedorGeral as given. Each call uses its own
        /// classComunicacao, so handlers do not pile up across calls.
        /// </summary>
        public void listarPorGeral(string strGeral, int rowCount)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicacao.listarvendedorGeral(strGeral, rowCount);
        }
        #endregion

        #region PRIVADO
        /// <summary>
        /// Success passes the returned list with an empty message. Failure passes e.messageError
        /// and a null list, so listeners should check erro first.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted1(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onclassVendedorCompleted(this, new classVendedorEventArgs(
                    false
                    , string.Empty
                    , e.objclassRetorno.lstvendedor
                ));
            else
                onclassVendedorCompleted(this, new classVendedorEventArgs(
                    true
                    , e.messageError
                    , null
                ));
        }
        #endregion

        /// <summary>
        /// Raised once per completed listarPorGeral request, with this instance as sender.
        /// </summary>
        public event EventHandler<classVendedorEventArgs> onclassVendedorCompleted;
        #region Nested classVendedorEventArgs <<<

        /// <summary>
        /// Outcome of one listarPorGeral request: the error flag, the error text, and the list of
        /// classVendedor objects, which is null on failure.
        /// </summary>
        public class classVendedorEventArgs : EventArgs
        {
            private string _strErro = string.Empty;
            private bool _erro;
            private List<classVendedor> _lstclassVendedor;

            public bool erro
            {
                get
                {
                    return _erro;
                }

                set
                {
                    _erro = value;
                }
            }

            public string messageError
            {
                get
                {
                    return _strErro;
                }

                set
                {
                    _strErro = value;
                }
            }


            public List<classVendedor> lstclassVendedor
            {
                get
                {
                    return _lstclassVendedor;
                }

                set
                {
                    _lstclassVendedor = value;
                }
            }

            public classVendedorEventArgs(bool erro_, string strErro_, List<classVendedor> _lstclassVendedor_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstclassVendedor = _lstclassVendedor_;
            }
        }
        #endregion

        #endregion
    }
}
