/*
 * Stores carousel images as blobs in a local SQLite table and requests them from the remote API.
 * All instances share classModulo.conexaoGeral. listar passes the request to a new
 * classComunicacao and relays its completion as onImagemCarrosselCompleted, with the response's
 * lstImgCarrosel on success. The local methods catch exceptions and keep the message in erro.
 * inserirLocal writes one row from this instance's imagem, so each stored image needs its own
 * instance or a reassigned imagem.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Collections.Generic;
using SQLite;

namespace classesAPP
{
    #region [Entidade]

    [Table("tblImagensCarrossel")]
    public class classImagemCarrossel
    {


        #region [ Publico ]

        /// <summary>
        /// This is the only mapped column, and it is stored as a blob.
        /// </summary>
        public byte[] imagem { get; set; }

        private SQLiteConnection _conexao;

        public string erro
        {
            get { return str_erro; }
        }

        /// <summary>
        /// Raised without a null check, so subscribe before calling listar.
        /// </summary>
        public event EventHandler<classImagemCarrosselEventArgs> onImagemCarrosselCompleted;

        #endregion

        #region [ Privado ]
        private string str_erro = String.Empty;
        #endregion

        public classImagemCarrossel()
        {  
            _conexao = classModulo.conexaoGeral;
        }

        public bool criarTabela()
        {
            try
            {
                _conexao.CreateTable<classImagemCarrossel>();
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns immediately. The images come in the event, not from this call, and nothing is
        /// written locally here.
        /// </summary>
        public void listar()
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            objComunicacao.listarImagensCarrossel();
        }

        void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                onImagemCarrosselCompleted(this, new classImagemCarrosselEventArgs(false, String.Empty, e.objclassRetorno.lstImgCarrosel));
            }
            else
            {
                onImagemCarrosselCompleted(this, new classImagemCarrosselEventArgs(true, e.messageError, null));
            }
        }

        public bool inserirLocal()
        {
            try
            {
                // Inserts one row from the current imagem; a null imagem is bound as NULL.
                _conexao.Query<classImagemCarrossel>("Insert into tblImagensCarrossel(imagem) values (?)", imagem);
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public bool listarLocal(ref List<classImagemCarrossel> lstImagemCarrossel)
        {
            try
            {
                // On success the caller's list is replaced by all stored rows. On failure it is
                // left as it was passed.
                lstImagemCarrossel = _conexao.Query<classImagemCarrossel>("select * from tblImagensCarrossel");

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Unlike the other local methods, this returns nothing, so a failure shows only as a new
        /// message in erro.
        /// </summary>
        public void deleteLocal()
        {
            try
            {
                _conexao.Query<classImagemCarrossel>("delete from tblImagensCarrossel");
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
            }
        }


        /// <summary>
        /// Carries the remote result; lstImagemCarrossel is null whenever erro is true.
        /// </summary>
        public class classImagemCarrosselEventArgs : System.EventArgs
        {
            private string _strErro = String.Empty;
            private bool _erro;
            private List<classImagemCarrossel> _lstImagemCarrossel;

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
            public List<classImagemCarrossel> lstImagemCarrossel
            {
                get
                {
                    return _lstImagemCarrossel;
                }
                set
                {
                    _lstImagemCarrossel = value;
                }
            }

            public classImagemCarrosselEventArgs(Boolean erro_, String strErro_, List<classImagemCarrossel> _lstImagemCarrossel_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstImagemCarrossel = _lstImagemCarrossel_;
            }
        }
    }
    #endregion
}
