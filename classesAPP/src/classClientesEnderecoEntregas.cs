/*
 * Caches a customer's delivery addresses, with their delivery values, in a local SQLite table
 * through sqlite-net, and sends list and insert requests for them to the server. A row whose
 * ValorEntregaNormal is -1 is still inserted and deleted, but existeEnderecos, obter and
 * listarLocal filter it out. The server methods, listar and inserir, share one completion handler,
 * so both report back through onclassClientesEnderecoEntregasCompleted with an address list or an
 * error message. Local methods other than existeEnderecos catch exceptions, return false and store
 * the message in erro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace classesAPP
{
    [Table("tblClientesEnderecoEntregas")]
    public class classClientesEnderecoEntregas
    {
        SQLiteConnection _conexao;
        #region public

        /// <summary>
        /// Identificador do endereço de entrega
        /// </summary>
        public int id { get; set; }


        /// <summary>
        /// Codigo de endereçamento postal
        /// </summary>
        public String CEP { get; set; }

        /// <summary>
        /// Logradouro(Avenida, rua, travessa, etc...)
        /// </summary>
        public String endereco { get; set; }

        /// <summary>
        /// Município, ou cidade na qual o cliente reside
        /// </summary>
        public String municipio { get; set; }

        /// <summary>
        /// Estado da federação no qual reside o cliente
        /// </summary>
        public String estado { get; set; }

        /// <summary>
        /// Bairro, ou região na qual reside o cliente
        /// </summary>
        public String bairro { get; set; }

        /// <summary>
        /// A value of -1 here marks a row that the local reads ignore.
        /// </summary>
        public decimal ValorEntregaNormal { get; set; }

        public decimal PercentualDesconto { get; set; }

        /// <summary>
        /// Stored and copied exactly as received; nothing in this class computes it from the normal
        /// value and the discount percentage.
        /// </summary>
        public decimal ValorEntregaFinal { get; set; }


        /// <summary>
        /// Mapped like any other public property, and it reads and writes str_erro.
        /// </summary>
        public String erro { get => str_erro; set => str_erro = value; }

        #endregion

        #region Eventos
        /// <summary>
        ///  Evento de retorno dos endereços de entrega.
        /// </summary>
        public event EventHandler<classClientesEnderecoEntregasEventArgs> onclassClientesEnderecoEntregasCompleted;
        #endregion

        #region privado
        /// <summary>
        /// Written only on failure and never cleared, so it can hold an older message.
        /// </summary>
        private String str_erro = String.Empty;
        #endregion

        public classClientesEnderecoEntregas()
        {
            // Every local query runs on this shared connection.
            _conexao = classModulo.conexaoGeral;
        }

        public bool criarTabela()
        {
            try
            {

                // Builds the table from the Table attribute name and the public properties.
                _conexao.CreateTable<classClientesEnderecoEntregas>();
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



                // Binds nine values by position, so their order must follow the column list; id
                // comes from the instance rather than being generated here.
                _conexao.Query<classClientesEnderecoEntregas>("Insert into tblClientesEnderecoEntregas(id ,CEP , endereco , municipio , estado ,bairro ,ValorEntregaNormal , PercentualDesconto , ValorEntregaFinal) values (?,?,?,?,?,?,?,?,?)", id, CEP, endereco, municipio, estado, bairro, ValorEntregaNormal, PercentualDesconto, ValorEntregaFinal);

                var lstRetorno = _conexao.Query<classClientesEnderecoEntregas>("SELECT * FROM tblClientesEnderecoEntregas");
                return true;
            }
            catch (Exception ex)
            {


                str_erro = ex.Message;
                return false;

            }


        }

        /// <summary>
        /// This method has no try block, so a database exception reaches the caller instead of
        /// being stored in erro. It is true when at least one row has a normal value other than -1.
        /// </summary>
        public bool existeEnderecos()
        {
           
                var lstRetorno = _conexao.Query<classClientesEnderecoEntregas>("SELECT * FROM tblClientesEnderecoEntregas where ValorEntregaNormal <> -1");
            if (lstRetorno.Count > 0)
            {
                return true;
            }
            return false;
                


        }

        public bool obter(int index)
        {
            try
            {

                // index is matched against the id column, not used as a position; with several
                // matches only the first row is copied.
                var lstRetorno = _conexao.Query<classClientesEnderecoEntregas>("SELECT * FROM tblClientesEnderecoEntregas where id = ? and ValorEntregaNormal <> -1", index);
                if (lstRetorno.Count > 0)
                {

                    // id itself is not copied. If nothing matches, the fields stay unchanged and
                    // true is still returned. A null column makes Trim throw, which leaves earlier
                    // fields overwritten and returns false.
                    CEP = lstRetorno[0].CEP.Trim();
                    endereco = lstRetorno[0].endereco.Trim(); 
                    municipio = lstRetorno[0].municipio.Trim();
                    estado = lstRetorno[0].estado.Trim() ;
                    bairro = lstRetorno[0].bairro.Trim();
                    ValorEntregaNormal = lstRetorno[0].ValorEntregaNormal;
                    ValorEntregaFinal = lstRetorno[0].ValorEntregaFinal;
                    PercentualDesconto = lstRetorno[0].PercentualDesconto;

                }
                return true;
            }
            catch (Exception ex)
            {


                str_erro = ex.Message;
                return false;

            }


        }


        public bool listarLocal(ref List<classClientesEnderecoEntregas> _lst)
        {
            try
            {

               // Replaces the caller's reference with a new list, which is empty when every row is
               // marked -1 or the table is empty.
               _lst = _conexao.Query<classClientesEnderecoEntregas>("SELECT * FROM tblClientesEnderecoEntregas where  ValorEntregaNormal <> -1 ");
                
                return true;
            }
            catch (Exception ex)
            {


                str_erro = ex.Message;
                return false;

            }


        }

        public bool deleteEnderecosEntregas()
        {
            try
            {

                // Removes every row, whatever the customer or the -1 marker.
                _conexao.Query<classClientesEnderecoEntregas>("delete from tblClientesEnderecoEntregas");

                return true;
            }
            catch (Exception ex)
            {

                str_erro = ex.Message;
                return false;

            }
        }

        public void listar(int numeroClienteLogado, int pedidoComprasFilial, decimal valorCarrinho)
        {

            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // The three values are passed to the server unchanged; the result comes through the
            // handler below.
            objComunicao.listarEnderecosEntregas(numeroClienteLogado, pedidoComprasFilial, valorCarrinho);

        }

        public void inserir(int numeroClienteLogado, int pedidoComprasFilial, decimal valorCarrinho)
        {

            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // Sends this instance as the address to add. The reply goes through the same handler,
            // so subscribers receive a list.
            objComunicao.inserirEnderecosEntregas( numeroClienteLogado,  pedidoComprasFilial,  valorCarrinho,this);

        }

        /// <summary>
        /// The event is raised without a null check, so subscribe before calling listar or inserir.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {

            if (!e.erro)
            {

                //gerando o retorno do evento
                onclassClientesEnderecoEntregasCompleted(this, new classClientesEnderecoEntregasEventArgs(false, String.Empty, e.objclassRetorno.lstClientesEnderecoEntregas));

            }
            else
            {

                //gerando o retorno do evento
                onclassClientesEnderecoEntregasCompleted(this, new classClientesEnderecoEntregasEventArgs(true, e.messageError, null));

            }

        }


        // Classe de evento de retorno dos endereços de entrega.
        public class classClientesEnderecoEntregasEventArgs : System.EventArgs
        {
            private bool _erro;
            private String _strErro = String.Empty;
            private List<classClientesEnderecoEntregas> _objClientesEnderecoEntregas;

            //erro de comunicação com servidor
            public bool erro { get => _erro; set => _erro = value; }

            //mensagem de erro
            public String messageError { get => _strErro; set => _strErro = value; }

            public List<classClientesEnderecoEntregas> objClientesEnderecoEntregas { get => _objClientesEnderecoEntregas; set => _objClientesEnderecoEntregas = value; }

            /// <summary>
            /// On error the list is null.
            /// </summary>
            public classClientesEnderecoEntregasEventArgs(bool erro_, string strErro_,
                                           List<classClientesEnderecoEntregas> _objClientesEnderecoEntregas_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _objClientesEnderecoEntregas = _objClientesEnderecoEntregas_;
            }


        }

    }
}
