/*
 * Keeps the filial (branch) records in a local SQLite table and fetches them from the API through
 * classComunicacao. The API methods are asynchronous: each creates its own classComunicacao and
 * subscribes one shared handler, which raises onClassFiliaisCompleted with the returned list or
 * the error message. The local methods all use the connection taken from classModulo.conexaoGeral.
 * inserir replaces the whole table with a fresh list, and the many obter lookups then read single
 * fields by filial or fantasia. CriarTabela must have run before any query, and inserir does this
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System;

namespace classesAPP
{
    /// <summary>
    /// No key attribute is declared here, so several rows may share a filial, and lookups by filial
    /// take the first row returned.
    /// </summary>
    [TableAttribute("tblFiliais")]
    public class classFiliais
    {
        public int filial { get; set; }
        public string fantasia { get; set; }
        public string endereco { get; set; }
        public string cidade { get; set; }
        public string telefone { get; set; }
        public string bairro { get; set; }
        public string UF { get; set; }
        public int clienteConsumidorFinalPadrao { get; set; }
        public string clienteConsumidorFinalPadraoNome { get; set; }
        public string CTRL_ESTOQUE { get; set; }
        public string cgc { get; set; }
        public string estoqueNegativo { get; set; }
        public string stringConexaoStarConcentrador { get; set; }
        public decimal valorMinimoPedidosComprasAPPEntrega { get; set; }
        public decimal valorMinimoPedidosComprasAPPRetirada { get; set; }
        public decimal valorTxConvenienciaPedidosCompraAppEntrega { get; set; }
        public decimal valorTxConvenienciaPedidosCompraAppRetirada { get; set; }
        public bool habilitaMenuBoxApp { get; set; }
        public bool habilitaMenuEvrozoApp { get; set; }
        public bool utilizaFaturamentoDireto { get; set; }
        public bool autenticarStarRetaguardaMobile { get; set; }
        public bool utilizaCadastroMunicipioEntrega { get; set; }
        /// <summary>
        /// Holds the message of the last exception caught by CriarTabela, inserir, listaFiliais,
        /// deletarFiliaisLocal or deletarFilialLocal; the obter lookups return false without
        /// setting it.
        /// </summary>
        public string erro { get { return str_erro; } }

        private string str_erro = string.Empty;

        readonly SQLiteConnection _conexao;

        public classFiliais()
        {
            // Every instance shares this connection, so the methods of all instances work on the
            // same database.
            _conexao = classModulo.conexaoGeral;
        }

        /// <summary>
        /// Carries an error flag, a message and the list; the handler raises it without a null
        /// check, so subscribe before calling any API method.
        /// </summary>
        public event EventHandler<classFiliaisEventArgs> onClassFiliaisCompleted;

        /// <summary>
        /// The result arrives later through onClassFiliaisCompleted, not as a return value.
        /// </summary>
        public void obterFilialDefault(string v)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            objComunicacao.obterFilialDefault(v);            
        }

        public void listaFiliaisAPI()
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            objComunicacao.listaFiliaisAPI();
        }

        public void listaFiliaisParaComponenteAPI(int _cd_usuario)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            objComunicacao.listaFiliaisParaComponenteAPI(_cd_usuario);
        }

        /// <summary>
        /// Delegates to the three-argument overload and discards the name it finds.
        /// </summary>
        public bool obterConsumidorFinal(string fantasia, ref int consumidorFinal)
        {
            string consumidorFinalNome = string.Empty;
            if (!obterConsumidorFinal(fantasia, ref consumidorFinal, ref consumidorFinalNome))
                return false;

            return true;
        }

        /// <summary>
        /// Matches on fantasia and takes the first row; with no match it sets 0 and an empty name
        /// and still returns true. If the query throws, both ref values keep what the caller passed
        /// in and the result is false.
        /// </summary>
        public bool obterConsumidorFinal(string fantasia, ref int consumidorFinal, ref string consumidorFinalNome)
        {
            try
            {                
                List<classFiliais> lfilial = _conexao.Query<classFiliais>("select * from tblFiliais where fantasia = ?", fantasia);
                
                consumidorFinal = lfilial.Count == 0 ? 0 : lfilial.First().clienteConsumidorFinalPadrao;
                consumidorFinalNome = lfilial.Count == 0 ? string.Empty : lfilial.First().clienteConsumidorFinalPadraoNome;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same as the fantasia overload but keyed on filial; for example, a filial absent from the
        /// table yields consumidorFinal 0, an empty name and true.
        /// </summary>
        public bool obterConsumidorFinal(int filial, ref int consumidorFinal, ref string consumidorFinalNome)
        {
            try
            {
                List<classFiliais> lfilial = _conexao.Query<classFiliais>("select * from tblFiliais where filial = ?", filial);

                consumidorFinal = lfilial.Count == 0 ? 0 : lfilial.First().clienteConsumidorFinalPadrao;
                consumidorFinalNome = lfilial.Count == 0 ? string.Empty : lfilial.First().clienteConsumidorFinalPadraoNome;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Serves every API request of this class; on success it forwards
        /// e.objclassRetorno.lstFiliais, on error a null list with e.messageError.
        /// </summary>
        private void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onClassFiliaisCompleted(this, new classFiliaisEventArgs(false, string.Empty, e.objclassRetorno.lstFiliais));
            else
                onClassFiliaisCompleted(this, new classFiliaisEventArgs(true, e.messageError, null));
        }

        /// <summary>
        /// Sent with onClassFiliaisCompleted; lstClassFiliais is null whenever erro is true.
        /// </summary>
        public class classFiliaisEventArgs : EventArgs
        {
            private bool _erro;
            public bool erro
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

            private List<classFiliais> _lstClassFiliais;
            public List<classFiliais> lstClassFiliais
            {
                get { return _lstClassFiliais; }
                set { _lstClassFiliais = value; }
            }

            public classFiliaisEventArgs(bool erro_, string strErro_, List<classFiliais> _lstClassFiliais_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstClassFiliais = _lstClassFiliais_;
            }
        }

        /// <summary>
        /// Creates tblFiliais from the public properties through sqlite-net if it doesn't exist, so
        /// calling it again is harmless; inserir calls it on each run.
        /// </summary>
        public bool CriarTabela()
        {
            try
            {
                _conexao.CreateTable<classFiliais>();

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public List<classFiliais> ObterTodas()
        {
            return _conexao.Table<classFiliais>().ToList();
        }
        /// <summary>
        /// Returns null when no row has the given filial.
        /// </summary>
        public classFiliais ObterPorFilial(int filialId)
        {
            return _conexao.Table<classFiliais>().FirstOrDefault(x => x.filial == filialId);
        }
        /// <summary>
        /// The value is stored on this instance's cgc property rather than returned; an unknown
        /// filial sets it to an empty string and still returns true.
        /// </summary>
        public bool obterCGC(int filial)
        {
            try
            {
                List<classFiliais> lfilial = _conexao.Query<classFiliais>("select * from tblFiliais where filial = ?", filial);

                cgc = lfilial.Count == 0 ? string.Empty : lfilial.First().cgc;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces the table contents: every existing row is deleted, then each item is inserted.
        /// An empty list leaves the table empty. If an insert throws partway, the old rows are
        /// already gone and only the items before it are stored.
        /// </summary>
        public bool inserir(List<classFiliais> _lstFiliais)
        {
            try
            {
                // Its result is ignored; if the table couldn't be created, the delete below throws
                // and the message lands in erro.
                CriarTabela();

                _conexao.Query<classFiliais>("delete from tblFiliais");

                foreach (var item in _lstFiliais)
                {
                    // The values follow the column list, not the property declaration order, so
                    // habilitaMenuBoxApp, utilizaFaturamentoDireto, autenticarStarRetaguardaMobile
                    // and habilitaMenuEvrozoApp must stay in this sequence if either list changes.
                    _conexao.Query<classFiliais>("Insert into tblFiliais(filial, fantasia, endereco, bairro, cidade, telefone, UF, clienteConsumidorFinalPadrao, clienteConsumidorFinalPadraoNome, CTRL_ESTOQUE, cgc, estoqueNegativo, stringConexaoStarConcentrador, valorMinimoPedidosComprasAPPEntrega, valorMinimoPedidosComprasAPPRetirada, valorTxConvenienciaPedidosCompraAppEntrega, valorTxConvenienciaPedidosCompraAppRetirada, habilitaMenuBoxApp, utilizaFaturamentoDireto, autenticarStarRetaguardaMobile, habilitaMenuEvrozoApp,utilizaCadastroMunicipioEntrega) values (?,?,?,?,?,?, ?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", item.filial, item.fantasia, item.endereco, item.bairro, item.cidade, item.telefone, item.UF, item.clienteConsumidorFinalPadrao, item.clienteConsumidorFinalPadraoNome, item.CTRL_ESTOQUE, item.cgc, item.estoqueNegativo, item.stringConexaoStarConcentrador, item.valorMinimoPedidosComprasAPPEntrega, item.valorMinimoPedidosComprasAPPRetirada, item.valorTxConvenienciaPedidosCompraAppEntrega,item.valorTxConvenienciaPedidosCompraAppRetirada, item.habilitaMenuBoxApp, item.utilizaFaturamentoDireto, item.autenticarStarRetaguardaMobile, item.habilitaMenuEvrozoApp, item.utilizaCadastroMunicipioEntrega);
                }
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Replaces the caller's list reference with a new list holding all rows, which is empty
        /// when the table is.
        /// </summary>
        public bool listaFiliais(ref List<classFiliais> _lstFiliaisStrings)
        {
            try
            {
                _lstFiliaisStrings = _conexao.Query<classFiliais>("select * from tblFiliais");
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool deletarFiliaisLocal()
        {
            try
            {

                _conexao.Query<classFiliais>("delete from tblFiliais");

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Returns nothing, so the only sign of failure is the message left in erro.
        /// </summary>
        public void deletarFilialLocal(int filialId)
        {
            try
            {
                _conexao.Table<classFiliais>().Delete(x => x.filial == filialId);               
            }
            catch (Exception e)
            {
                str_erro = e.Message;
            }
        }

        /// <summary>
        /// True as soon as at least one row exists, whatever its filial.
        /// </summary>
        public bool VerificaExisteFiliaisLocais()
        {
            return _conexao.Table<classFiliais>().Any();
        }

        /// <summary>
        /// The outputs come in the order retirada then entrega, and both are 0 when the filial is
        /// missing.
        /// </summary>
        public bool obterValoresMinimosApp(int filial, ref decimal valorMinimoRetirada, ref decimal valorMinimoEntrega)
        {
            try
            {
                List<classFiliais> lfilial = _conexao.Query<classFiliais>("select * from tblFiliais where filial = ?", filial);

                valorMinimoRetirada = lfilial.Count == 0 ? 0 : lfilial.First().valorMinimoPedidosComprasAPPRetirada;
                valorMinimoEntrega = lfilial.Count == 0 ? 0 : lfilial.First().valorMinimoPedidosComprasAPPEntrega;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The output order here is entrega then retirada, the reverse of obterValoresMinimosApp,
        /// so match arguments by name when calling.
        /// </summary>
        public bool obterValoresTaxaConveniencia(int Filial, ref decimal ValorConvenienciaEntrega, ref decimal ValorConvenienciaRetirada)
        {
            try
            {
                List<classFiliais> lfilial = _conexao.Query<classFiliais>("select * from tblFiliais where filial = ?", Filial);

                ValorConvenienciaRetirada = lfilial.Count == 0 ? 0 : lfilial.First().valorTxConvenienciaPedidosCompraAppRetirada;
                ValorConvenienciaEntrega = lfilial.Count == 0 ? 0 : lfilial.First().valorTxConvenienciaPedidosCompraAppEntrega;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies CTRL_ESTOQUE of the first matching row into US, or an empty string when none
        /// matches.
        /// </summary>
        public bool obterUSpadrao(int filial, ref string US )
        {
            try
            {
                List<classFiliais> lfilial = _conexao.Query<classFiliais>("select * from tblFiliais where filial = ?", filial);

                US = lfilial.Count == 0 ? string.Empty : lfilial.First().CTRL_ESTOQUE;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The value goes into this instance's estoqueNegativo property, with an empty string for
        /// an unknown filial.
        /// </summary>
        public bool obterEstoqueNegativo(int filial)
        {
            try
            {
                List<classFiliais> lfilial = _conexao.Query<classFiliais>("select * from tblFiliais where filial = ?", filial);

                estoqueNegativo = lfilial.Count == 0 ? string.Empty : lfilial.First().estoqueNegativo;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
