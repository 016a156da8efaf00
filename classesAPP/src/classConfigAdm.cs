/*
 * Stores administrative settings, the API address and the logged-in user's details, as a single
 * row in the SQLite table tblConfigAdm. inserir replaces any row with one carrying only the
 * address fields and the default-client flag. alterarUsuarioLogado then fills the user columns of
 * that row, deletarUsuario blanks some of them, and obter loads the row back into the instance.
 * The connection comes from classModulo.conexaoGeral at construction, and caught exceptions leave
 * their message in erro.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SQLite;

namespace classesAPP
{
    [Table("tblConfigAdm")]
    public class classConfigAdm
    {
        private SQLiteConnection _conexao;

        [PrimaryKey,AutoIncrement]
        public int ID { get; set; }
        public string webAPI { get; set; }
        public string nomeUsuarioLogado { get; set; }
        public int codigoClienteLogado { get; set; }
        public string senhaUsuarioLogado { get; set; }
        public int filialSelecionada { get; set; }
        public int numeroUsuarioLogado { get; set; }
        public int vendedor { get; set; }
        public string vendedorFantasia { get; set; }
        public bool exibirClienteDefault { get; set; }
        public int cd_deposito { get; set; }
        public string descricaoDeposito { get; set; }
        public int cd_operador { get; set; }
        public string enderecoVelroNex { get; set; }
        public bool temRotaVendedor { get; set; }

        /// <summary>
        /// Keeps the message of the last caught exception; success does not reset it.
        /// </summary>
        public string erro { get { return str_erro; } }
        private string str_erro = string.Empty;
        
        public classConfigAdm()
        {
            _conexao = classModulo.conexaoGeral;
        }

        public bool CriarTabela()
        {
            try
            {
                // Creates tblConfigAdm from the mapped properties if it is missing.
                _conexao.CreateTable<classConfigAdm>(CreateFlags.None);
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
                deletar();

                // Only the API address, the default-client flag and enderecoVelroNex are inserted.
                // The user fields come later from alterarUsuarioLogado, which updates this row.
                _conexao.Query<classConfigAdm>("Insert into tblConfigAdm" +
                    "(webAPI, exibirClienteDefault, enderecoVelroNex) values" +
                    " (?,?,?)",
                    webAPI, exibirClienteDefault, enderecoVelroNex);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }
        
        public bool alterarUsuarioLogado()
        {
            try
            {
                // The UPDATE has no WHERE clause, so it writes the user fields into every row,
                // which after inserir is one row. On an empty table it writes nothing and still
                // returns true. Placeholders are bound in the order of the arguments below, so
                // keep the two lists aligned.
                _conexao.Query<classConfigAdm>("update tblConfigAdm set " +
                    " nomeUsuarioLogado = ?, senhaUsuarioLogado = ?, filialSelecionada = ?," +
                    " numeroUsuarioLogado = ?, vendedor = ?, vendedorFantasia = ?," +
                    " codigoClienteLogado = ?, cd_deposito = ?, descricaoDeposito = ?," +
                    " cd_operador = ?, temRotaVendedor = ?",
                    nomeUsuarioLogado, senhaUsuarioLogado, filialSelecionada,
                    numeroUsuarioLogado, vendedor, vendedorFantasia,
                    codigoClienteLogado, cd_deposito, descricaoDeposito,
                    cd_operador, temRotaVendedor);

                return true;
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
                // DeleteAll works through the table mapping rather than SQL text. Because deletar
                // catches its own exceptions, inserir goes on to insert even if this delete fails.
                _conexao.DeleteAll<classConfigAdm>();
            }
            catch (Exception e)
            {
                str_erro = e.Message;
            }
        }

        public bool deletarUsuario()
        {
            try
            {
                // Clears only the name, client code, user number and operator columns. The
                // password, branch, seller, depot and route columns keep their values.
                _conexao.Query<classConfigAdm>("update tblConfigAdm set " +
                    " nomeUsuarioLogado = ?, codigoClienteLogado = ?, numeroUsuarioLogado = ?, cd_operador = ?",
                    string.Empty, 0, 0, 0);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public void dispose()
        {
            // Disposes and closes the connection obtained from classModulo.conexaoGeral at
            // construction; this instance cannot run queries afterwards.
            _conexao.Dispose();
            _conexao.Close();
        }

        public bool obter()
        {
            try
            {
                List<classConfigAdm> lstConfigAdm = new List<classConfigAdm>();

                lstConfigAdm = _conexao.Query<classConfigAdm>("select * from tblConfigAdm");

                // When a row exists, every listed property is overwritten from it.
                if (lstConfigAdm.Count > 0)
                {
                    webAPI = lstConfigAdm[0].webAPI;
                    nomeUsuarioLogado = lstConfigAdm[0].nomeUsuarioLogado;
                    filialSelecionada = lstConfigAdm[0].filialSelecionada;
                    senhaUsuarioLogado = lstConfigAdm[0].senhaUsuarioLogado;
                    numeroUsuarioLogado = lstConfigAdm[0].numeroUsuarioLogado;
                    vendedor = lstConfigAdm[0].vendedor;
                    vendedorFantasia = lstConfigAdm[0].vendedorFantasia;
                    codigoClienteLogado = lstConfigAdm[0].codigoClienteLogado;
                    exibirClienteDefault = lstConfigAdm[0].exibirClienteDefault;
                    cd_deposito = lstConfigAdm[0].cd_deposito;
                    descricaoDeposito = lstConfigAdm[0].descricaoDeposito;
                    cd_operador = lstConfigAdm[0].cd_operador;
                    enderecoVelroNex = lstConfigAdm[0].enderecoVelroNex;
                    temRotaVendedor = lstConfigAdm[0].temRotaVendedor;

                    lstConfigAdm = null;
                }
                else
                {
                    // An empty table still counts as success. Only these four fields are reset, to
                    // null or -1, while the other properties keep whatever values the instance
                    // already had.
                    webAPI = null;
                    nomeUsuarioLogado = null;
                    filialSelecionada = -1;
                    enderecoVelroNex = null;
                }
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
