/*
 * Keeps one row of settings about the logged-in client in the SQLite table tblConfig, and a second
 * one-row table, tblConfig2, for connection and order-note text. Each class takes its connection
 * from classModulo.conexaoGeral in its constructor, so CriarTabela must have created the table
 * before the other methods can find it. inserir clears the table and writes a single row. The
 * update methods then change columns of that row with UPDATE statements that have no WHERE clause,
 * and obter copies the stored row back into the calling instance. Exceptions are caught, their
 * message goes to erro, and every method except deletar reports failure by returning false.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SQLite;

namespace classesAPP
{
    [Table("tblConfig")]
    public class classConfig
    {
        /// <summary>
        /// Assigned once in the constructor; every query below goes through it.
        /// </summary>
        private SQLiteConnection _conexao;

        /// <summary>
        /// inserir does not supply this value, so SQLite assigns it to the new row; obter does not
        /// copy it back.
        /// </summary>
        [PrimaryKey,AutoIncrement]
        public int ID { get; set; }
        public int numeroClienteLogado { get; set; }
        public string CPFcliente { get; set; }
        public string nomeClienteLogado { get; set; }
        public string emailClienteLogado { get; set; }
        /// <summary>
        /// inserir stores classModulo.gblNumeroVersao in this column, not this property's own
        /// value; obter reads the stored number back.
        /// </summary>
        public int numeroVersao { get; set; }
        public int pedidoComprasFilial { get; set; }
        public int filialDefault { get; set; }
        public DateTime dataUltimaAtualizacaoEstruturaMercadorias { get; set; }
        public DateTime dataCriacaoCliente { get; set; }

        /// <summary>
        /// Holds the message of the last caught exception. A later success does not clear it, so
        /// check the bool result before reading it.
        /// </summary>
        public string erro { get { return str_erro; } }
        private string str_erro = string.Empty;

        public classConfig()
        {
            _conexao = classModulo.conexaoGeral;
        }
        
        public bool CriarTabela()
        {
            try
            {
                // Creates tblConfig from the mapped properties if it does not exist yet.
                _conexao.CreateTable<classConfig>(CreateFlags.None);
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool inserir()
        {
            try
            {
                //manter apenas 1 registro na tabela
                _conexao.Query<classConfig>("delete from tblConfig");

                // Only five columns are written, each bound to a ? placeholder in order.
                // pedidoComprasFilial, filialDefault and both dates are left for the update
                // methods below.
                _conexao.Query<classConfig>("Insert into tblConfig" +
                    "(numeroClienteLogado, nomeClienteLogado, CPFcliente, emailClienteLogado,numeroVersao) values" +
                    " (?,?,?,?,?)",
                    numeroClienteLogado, nomeClienteLogado, CPFcliente, emailClienteLogado, classModulo.gblNumeroVersao);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool inserirPedidoComprasFilial()
        {
            try
            {                
                // No WHERE clause, so this changes every row, which is the single row inserir
                // left. On an empty table nothing changes and the method still returns true.
                _conexao.Query<classConfig>("update tblConfig SET pedidoComprasFilial = ?", pedidoComprasFilial);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool alterarDataUltimaAtualizacaoEstruturaMercadorias()
        {
            try
            {
                // Stamps the current local time rather than a property value, so the caller does
                // not set the property first.
                _conexao.Query<classConfig>("update tblConfig SET dataUltimaAtualizacaoEstruturaMercadorias = ?", DateTime.Now);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }
        
        public bool alterarStringConexaoMultiBanco(string _stringConexaoMultiBanco)
        {
            try
            {
                // Targets tblConfig2, the table mapped by classConfig2, so the value lands only if
                // classConfig2.inserir has already written that row.
                _conexao.Query<classConfig2>("update tblConfig2 SET stringConexaoMultiBanco = ?", _stringConexaoMultiBanco);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool alterarDataCriacaoCliente(DateTime datetime)
        {
            try
            {                
                // Takes the date as an argument; the parameterless overload below writes
                // DateTime.MinValue instead.
                _conexao.Query<classConfig>("update tblConfig SET dataCriacaoCliente = ?",datetime);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }
        
        public bool alterarNomeClienteEmail()
        {
            try
            {                
                // Both values come from this instance's properties, so set them before calling.
                _conexao.Query<classConfig>("update tblConfig SET nomeClienteLogado = ?, emailClienteLogado = ?",nomeClienteLogado,emailClienteLogado);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool alterarFilialDefault(int filial)
        {
            try
            {
                _conexao.Query<classConfig>("update tblConfig SET filialDefault = ?", filial);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool alterarDataCriacaoCliente()
        {
            try
            {                
                // DateTime.MinValue is written as the cleared date, and obter later hands it back
                // unchanged.
                _conexao.Query<classConfig>("update tblConfig SET dataCriacaoCliente = ?",DateTime.MinValue);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool obter()
        {        
            try
            {                
                List<classConfig> lstConfig = new List<classConfig>();

                // Only the first row is used, since inserir keeps the table at one row. An empty
                // table returns false and leaves the properties as they were.
                lstConfig = _conexao.Query<classConfig>("select * from tblConfig");

                if (lstConfig.Count > 0)
                {
                    numeroClienteLogado = lstConfig[0].numeroClienteLogado;
                    CPFcliente = lstConfig[0].CPFcliente;
                    nomeClienteLogado = lstConfig[0].nomeClienteLogado;
                    emailClienteLogado = lstConfig[0].emailClienteLogado;
                    // Prepends "0" to the text form and parses it back; for example, 7 becomes
                    // "07" and then 7 again.
                    pedidoComprasFilial = Convert.ToInt32("0" + lstConfig[0].pedidoComprasFilial.ToString());
                    filialDefault = Convert.ToInt32("0" + lstConfig[0].filialDefault.ToString());
                    numeroVersao = Convert.ToInt32("0" + lstConfig[0].numeroVersao.ToString());
                    dataUltimaAtualizacaoEstruturaMercadorias = Convert.ToDateTime(lstConfig[0].dataUltimaAtualizacaoEstruturaMercadorias);
                    dataCriacaoCliente = Convert.ToDateTime(lstConfig[0].dataCriacaoCliente);

                    lstConfig = null;
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public void deletar()
        {
            try
            {
                // Has no bool result, so a failure shows only in erro.
                _conexao.Query<classConfig>("delete from tblConfig");
            }
            catch (Exception e)
            {
                str_erro = e.Message;
            }
        }
    }


    /// <summary>
    /// No primary key is declared. inserir deletes everything before inserting, so the table holds
    /// one row at a time.
    /// </summary>
    [Table("tblConfig2")]
    public class classConfig2
    {
        private SQLiteConnection _conexao;

        public string stringConexaoMultiBanco { get; set; }
        public string cepStringConexaoMultiBanco { get; set; }
        public string ultimaObservacaoPedido { get; set; }

        public string erro { get { return str_erro; } }
        private string str_erro = string.Empty;

        public classConfig2()
        {
            _conexao = classModulo.conexaoGeral;
        }

        public bool CriarTabela()
        {
            try
            {
                _conexao.CreateTable<classConfig2>(CreateFlags.None);
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool inserir()
        {
            try
            {
                //manter apenas 1 registro na tabela
                _conexao.Query<classConfig2>("delete from tblConfig2");

                // ultimaObservacaoPedido starts as an empty string, and
                // inserirObservacaoUltimoPedido fills it later.
                _conexao.Query<classConfig2>("Insert into tblConfig2" +
                    "(cepStringConexaoMultiBanco,stringConexaoMultiBanco,ultimaObservacaoPedido) values" +
                    " (?,?,?)",
                    cepStringConexaoMultiBanco, stringConexaoMultiBanco, string.Empty);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool obter()
        {
            try
            {
                List<classConfig2> lstConfig2 = new List<classConfig2>();

                lstConfig2 = _conexao.Query<classConfig2>("select * from tblConfig2");

                if (lstConfig2.Count > 0)
                {
                    // Trim throws on a null column. The catch then stores the message and returns
                    // false, and any field set before that point keeps its new value.
                    stringConexaoMultiBanco = lstConfig2[0].stringConexaoMultiBanco.Trim();
                    cepStringConexaoMultiBanco = lstConfig2[0].cepStringConexaoMultiBanco.Trim();
                    ultimaObservacaoPedido = lstConfig2[0].ultimaObservacaoPedido.Trim();

                    lstConfig2 = null;
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool inserirObservacaoUltimoPedido(string _observacao)
        {
            try
            {
                // Updates every row, which after inserir is the only row; on an empty table it
                // changes nothing and still returns true.
                _conexao.Query<classConfig2>("update tblConfig2 SET ultimaObservacaoPedido = ?", _observacao);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }
    }
}
