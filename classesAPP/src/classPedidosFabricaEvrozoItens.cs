/*
 * Holds one photographed item of a factory order. Its Foto bytes go into JSON, while the display
 * Source is skipped by JsonIgnore and is built with ConvertByteToImage.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace classesAPP
{
    public class classPedidosFabricaEvrozoItens
    {
        #region " Construtores "

        public classPedidosFabricaEvrozoItens()
        {
        }

        #endregion

        #region " Propriedades "

        public int Id { get; set; }
        public int Cd_PedidosFabricaEvrozo { get; set; }
        public byte[] Foto { get; set; }
        public decimal QuantidadeFabrica { get; set; }
        public decimal QuantidadeDeposito { get; set; }
        public string Descricao { get; set; }
        [JsonIgnore]
        public ImageSource Source { get; set; }

        string str_erro = string.Empty;
        public string erro
        {
            get
            {
                return str_erro;
            }
        }
        string strErroAmigavel = string.Empty;

        /// <summary>
        /// An empty array returns null. A null array throws on Length inside the try and returns
        /// "nopic", which converts implicitly to a file image source. The lambda wraps the bytes in
        /// a fresh MemoryStream each time the image is loaded.
        /// </summary>
        public ImageSource ConvertByteToImage(byte[] foto)
        {
            ImageSource imageSource = null;
            try
            {
                var imageAsBytes = foto;
                using (var streamImage = new System.IO.MemoryStream())
                {
                    if (imageAsBytes.Length != 0 && streamImage != null)
                    {
                        streamImage.Position = 0;
                        imageSource = ImageSource.FromStream(() => new System.IO.MemoryStream(imageAsBytes));
                    }
                }
            }
            catch (Exception)
            {
                imageSource = "nopic";
            }

            return imageSource;
        }
        #endregion
    }
}
