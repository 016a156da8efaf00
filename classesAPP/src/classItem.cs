/*
 * Models an item with price, quantity, options and photo, and sends item changes to the remote
 * API. The properties marked JsonIgnore hold screen state, such as the decoded image and the typed
 * quantity, and are left out of JSON. CorrigeQuantidadeKG turns the typed text in
 * QuantidadeFormatada into quantidade. CalculaPrecoTotal sets precoTotal, and
 * ConvertByteParaImagem turns foto into imgSource. Alterar sends an item through a new
 * classComunicacao and raises onClassItemCompleted when it answers.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Collections.Generic;
using SQLite;

namespace classesAPP
{
    #region [Entidade]

    public class classItem
    {

        /// <summary>
        /// Raised without a null check, so attach a handler before calling Alterar.
        /// </summary>
        public event EventHandler<classItemEventArgs> onClassItemCompleted;

        public int codigo { get; set; }
        public string descricao { get; set; }
        public decimal preco { get; set; }
        public int cd_GrupoLanchonete { get; set; }
        public decimal quantidade { get; set; }
        public string uc { get; set; }
        public decimal precoTotal { get; set; }
        public decimal quantidadePreVenda { get; set; }
        public int cd_disparoLanchonete { get; set; }
        public int cd_prevendaItens { get; set; }
        public List<classPreVendaItemOpcoesLanchonete> PreVendaItemOpcoesLanchonete { get; set; }
        public string Observacao { get; set; }
        public string Usuario { get; set; }
        public byte[] foto { get; set; }
        [JsonIgnoreAttribute]
        public ImageSource imgSource { get; set; }

        [JsonIgnoreAttribute]
        public bool Unitario { get; set; }

        [JsonIgnoreAttribute]
        public bool Pesavel { get; set; }

        [JsonIgnoreAttribute]
        public bool MostrarLabelComprado { get; set; }

        [JsonIgnoreAttribute]
        public string CorLabelComprado { get; set; }

        [JsonIgnoreAttribute]
        public string QuantidadeFormatada { get; set; }

        public classItem()
        {
            // Starts with an empty options list, so callers can add options without creating the
            // list first.
            PreVendaItemOpcoesLanchonete = new List<classPreVendaItemOpcoesLanchonete>();
        }

        /// <summary>
        /// Uses the arguments, not the item's own quantidade and preco; for example, 2 and 3.50
        /// give a precoTotal of 7.00.
        /// </summary>
        public void CalculaPrecoTotal(decimal quantidade, decimal preco)
        {
            precoTotal = quantidade * preco;
        }

        public void ConvertByteParaImagem()
        {
            try
            {
                // A null foto throws at Length and lands in the catch, so imgSource becomes the
                // nopic image.
                byte[] imageAsBytes = foto;
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    // An empty array returns early and leaves imgSource as it was.
                    if (imageAsBytes.Length == 0 || ms == null)
                    {
                        return;
                    }

                    ms.Position = 0;
                    // The factory opens a fresh stream over the bytes each time it is called, so
                    // the image can be loaded more than once.
                    imgSource = ImageSource.FromStream(() => new System.IO.MemoryStream(imageAsBytes));
                }
            }
            catch (Exception)
            {
                // A string converts implicitly to a file-based ImageSource.
                imgSource = "nopic";
            }
        }

        public void CorrigeQuantidadeKG()
        {
            // Both '.' and ',' are accepted as the decimal separator. QuantidadeFormatada must not
            // be null, since nothing here catches the exception.
            QuantidadeFormatada = QuantidadeFormatada.Replace('.', ',');

            if (QuantidadeFormatada.Contains(","))
            {
                var strQtdItem = QuantidadeFormatada;

                int primeiroIndexOf = strQtdItem.IndexOf(",");

                string primeiraPartStr = strQtdItem.Substring(0, primeiroIndexOf);

                int lastIndexOf = strQtdItem.LastIndexOf(",");

                // Takes everything after the last comma. With more than one comma, the digits
                // between the first and last comma are not kept.
                string segundaPartStr = strQtdItem.Substring(lastIndexOf + 1, (strQtdItem.Length - lastIndexOf) - 1);

                var resultadoStr = primeiraPartStr + "." + segundaPartStr;

                // The leading 0 lets a missing integer part parse: ",5" becomes "0.5" and gives
                // 0.5, while "1.5" becomes "01.5" and gives 1.5.
                quantidade = Decimal.Parse("0" + resultadoStr, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                // With no separator, an empty string parses as 0 and "3" parses as 3.
                quantidade = Decimal.Parse("0" + QuantidadeFormatada, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public void Alterar(string strConexao, classItem _classItem)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;

            // strConexao and the item are passed on unchanged; this instance only relays the
            // answer.
            objComunicao.AlterarItem(strConexao, _classItem);
        }

        void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                // On success the event carries the item returned in the response, not this
                // instance.
                onClassItemCompleted(this, new classItemEventArgs(false, String.Empty, e.objclassRetorno.objItem));
            }
            else
            {
                onClassItemCompleted(this, new classItemEventArgs(true, e.messageError, null));
            }
        }

        public class classItemEventArgs : System.EventArgs
        {
            private string _strErro = String.Empty;
            private bool _erro;
            private classItem _objItem;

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
            public classItem objItem
            {
                get
                {
                    return _objItem;
                }
                set
                {
                    _objItem = value;
                }
            }

            public classItemEventArgs(Boolean erro_, String strErro_, classItem _objItem_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _objItem = _objItem_;
            }
        }


    }

    #endregion
}
