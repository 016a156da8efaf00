/*
 * Fetches per-branch stock for a merchandise from the server and also caches stock rows in the
 * local SQLite table tblEstoqueMercadorias. listar asks classComunicacao for the stock and raises
 * onEstoqueMercadoriasCOmpleted with the returned list or the error text. The local methods
 * create, fill, empty and read the table through the SQLiteConnection that
 * classModulo.conexaoGeral holds when the instance is built. Each local method catches any
 * exception, leaves its message in erro and returns false. Reading the cache joins tblFiliais, so
 * branch data must already be stored there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Newtonsoft.Json;


namespace classesAPP
{
    [Table("tblEstoqueMercadorias")]
    public class classEstoqueMercadorias
    {

     
        /// <summary>
        /// Captured in the constructor, so an instance keeps whatever connection
        /// classModulo.conexaoGeral held at that moment.
        /// </summary>
        SQLiteConnection _conexao;

       public int filial { get; set; }
       public string fantasia { get; set; }
       public string US { get; set; }
       public decimal estoque { get; set; }
       public decimal reservado { get; set; }
       public decimal disponivel { get; set; }
        public bool marcado { get; set; }
        /// <summary>
        /// Not written by inserirRegistroLocal; it is filled only when listarLocal joins
        /// tblFiliais.
        /// </summary>
        public string cgc { get; set; }
        /// <summary>
        /// Holds the message of the last failed local operation; a later success does not clear it.
        /// </summary>
        public string erro { get { return str_erro; } }

        public event EventHandler<classEstoqueMercadoriasEventArgs> onEstoqueMercadoriasCOmpleted;

        public class classEstoqueMercadoriasEventArgs : System.EventArgs
        {
            private bool _erro;
            private List<classEstoqueMercadorias> _lstEstoqueMercadorias;
            String _strErro = String.Empty;

            public classEstoqueMercadoriasEventArgs(bool erro_, String strErro_, List<classEstoqueMercadorias> _lstEstoqueMercadorias_)
            {
                this._erro = erro_;
                this._strErro = strErro_;
                this._lstEstoqueMercadorias = _lstEstoqueMercadorias_;

            }

            public bool erro { get { return _erro; } set { _erro = value; } }

            public String messageError { get { return _strErro; } set { _strErro = value; } }

            public List<classEstoqueMercadorias> lstEstoqueMercadorias { get { return _lstEstoqueMercadorias; } set { _lstEstoqueMercadorias = value; } }

        }


        String str_erro = String.Empty;
        public classEstoqueMercadorias()
        {
            _conexao = classesAPP.classModulo.conexaoGeral;
        }

        //Metodos
        public  bool criarTabela()
        {
            try
            {
                _conexao.CreateTable<classEstoqueMercadorias>();
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public bool inserirRegistroLocal()
        {
            try
            {

                // Inserts the current property values as one row and leaves cgc out. No uniqueness
                // is checked, so calling it twice adds two identical rows.
                _conexao.Query<classFavoritos>("insert into tblEstoqueMercadorias (filial, fantasia,US,  estoque, reservado, disponivel, marcado) values (?,?, ? , ? , ?, ? , ?)",
                   filial,
                   fantasia,
                   US,
                   estoque,
                   reservado,
                   disponivel,
                   marcado);
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public bool deletarRegistroLocal()
        {
            try
            {
                // Removes every row in the table, whatever filial it belongs to.
                _conexao.Query<classFavoritos>("delete from tblEstoqueMercadorias");

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public bool listarLocal(ref List<classEstoqueMercadorias> lstEstoque)
        {
            try
            {

                // The INNER JOIN drops stock rows whose filial has no match in tblFiliais, and cgc
                // in each result comes from that table. On failure lstEstoque keeps the value the
                // caller passed in.
                lstEstoque = _conexao.Query<classEstoqueMercadorias>("select tblEstoqueMercadorias.*, tblFiliais.cgc from " +
                    " tblEstoqueMercadorias " +
                    " INNER JOIN tblFiliais ON tblFiliais.filial = tblEstoqueMercadorias.filial; ");

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// All filters, including exibirEstoqueSomenteFilialPedido, are forwarded unchanged to
        /// listarEstoqueMercadorias. The result is delivered through onEstoqueMercadoriasCOmpleted,
        /// not returned.
        /// </summary>
        public void listar(Int32 mercadorias, int filial, string US,int cd_deposito, bool exibirEstoqueSomenteFilialPedido)
        {
            classComunicacao objComunicacao = new classesAPP.classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            objComunicacao.listarEstoqueMercadorias(mercadorias, filial, US, cd_deposito, exibirEstoqueSomenteFilialPedido);
        }

        private void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (e.erro == false)
            {
                // On success the message is string.Empty rather than null.
                onEstoqueMercadoriasCOmpleted(this, new classesAPP.classEstoqueMercadorias.classEstoqueMercadoriasEventArgs(false, string.Empty, e.objclassRetorno.lstEstoqueMercadorias));
            }
            else
            {
                // On failure the list is null and only the technical message is passed.
                onEstoqueMercadoriasCOmpleted(this, new classesAPP.classEstoqueMercadorias.classEstoqueMercadoriasEventArgs(true, e.messageError, null));
            }

        }
    }
}
