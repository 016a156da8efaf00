/*
 * Models a product both as a row of the local SQLite table tblMercadorias and as a JSON-serialized
 * object received from the server; properties marked Ignore and JsonIgnore carry screen-only
 * state. The local methods share one connection taken from classModulo.conexaoGeral: criarTabela
 * builds the table, inserirRegistroLocal and deleteRegistrosLocal change its rows, and listarLocal
 * reads them back joined with the cart and favorites tables, optionally limited by the selected
 * filters. The remote listing methods each hand the request to a new classComunicacao and route
 * its answer through one handler. That handler refreshes the local filter tables when filters come
 * back and then raises onClassMercadoriasCompleted. Local failures return false and leave their
 * message in erro.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using SQLite;
using Newtonsoft.Json;

namespace classesAPP
{
    /// <summary>
    /// sqlite-net maps this class to tblMercadorias, so CreateTable and every Query in this class
    /// rely on the property names below matching the column names.
    /// </summary>
    [Table("tblMercadorias")]
    public class classMercadorias
    {
        /// <summary>
        /// Copied from classModulo.conexaoGeral once, in the constructor, so a later change to that
        /// global does not reach existing instances; if it was null then, each local method throws
        /// inside its try block and returns false.
        /// </summary>
        private SQLiteConnection _conexao;
        /// <summary>
        /// Product code and the join key: listarLocal matches it against
        /// tblCarrinhoCompras.cd_mercadoria, tblFavoritos.mercadoria and the filter link table.
        /// </summary>
        public int mercadoria { get; set; } = 0;
        public string descricao { get; set; }

        public decimal precoPromocao { get; set; } = 0;
        public decimal precoNormal { get; set; } = 0;
        public decimal precoFidelidade { get; set; } = 0;
        /// <summary>
        /// inserirRegistroLocal never writes this column, and listarLocal selects
        /// tblCarrinhoCompras.quantidade after tblMercadorias.*, so after a local read it is meant
        /// to hold the cart quantity.
        /// </summary>
        public decimal quantidade { get; set; } = 0;
        /// <summary>
        /// DateTime.MinValue here and in the other date fields marks a date that was never set.
        /// </summary>
        public DateTime dataFinal { get; set; } = DateTime.MinValue;
        public string uc { get; set; }
        public string descricaoUc { get; set; }
        /// <summary>
        /// Stored as a blob by inserirRegistroLocal together with foto2 to foto5;
        /// ConvertByteParaImagem turns any of them into an ImageSource.
        /// </summary>
        public byte[] foto { get; set; } = null;
        public byte[] foto2 { get; set; } = null;
        public byte[] foto3 { get; set; } = null;
        public byte[] foto4 { get; set; } = null;
        public byte[] foto5 { get; set; } = null;

        public decimal quantidadePedidosCompras { get; set; } = 0;
        public string observacaoPedidosCompras { get; set; }

        /// <summary>
        /// The price rule fields below are copied as they are by inserirRegistroLocal;
        /// cd_regraPrecos is also the first sort key of the ofertas order in listarLocal.
        /// </summary>
        public int cd_regraPrecos { get; set; } = 0;
        public string descricaoRegraPreco { get; set; }
        public decimal quantidadeRegraPreco { get; set; } = 0;
        public decimal precoRegraPreco { get; set; } = 0;
        public decimal quantidade2RegraPreco { get; set; } = 0;
        public decimal preco2RegraPreco { get; set; } = 0;
        public decimal quantidade3RegraPreco { get; set; } = 0;
        public decimal preco3RegraPreco { get; set; } = 0;
        public DateTime dataInicialRegraPreco { get; set; } = DateTime.MinValue;
        public DateTime dataFinalRegraPreco { get; set; } = DateTime.MinValue;
        public decimal valorRegraPreco { get; set; } = 0;
        public decimal fatorvendamultiplos { get; set; } = 0;
        public int codigoProdutoRegraPreco { get; set; } = 0;
        /// <summary>
        /// Filled by listarLocal from the alias tblFavoritos.ID as 'cd_favorito', so it holds the
        /// favorites row ID when the left join finds a favorites row; inserirRegistroLocal never
        /// writes it.
        /// </summary>
        public int cd_favorito { get; set; } = 0;

        //CampoParaConsulta
        public string estruturaInternet { get; set; }
        public decimal precoFinal { get; set; } = 0;
        public decimal maiorPreco { get; set; } = 0;
        public decimal fator { get; set; } = 0;
        public string htmlDetalhes { get; set; }
        /// <summary>
        /// inserirRegistroLocal ignores this property and stores its own computed value in the
        /// column, which the menorPreco and maiorPreco orders of listarLocal sort on.
        /// </summary>
        public decimal valorFinal { get; set; } = 0;
        public string tpEntrega { get; set; }
        public decimal precoTabela { get; set; } = 0;
        public decimal estoque { get; set; } = 0;

        /// <summary>
        /// Compares the unit case-insensitively, so "KG" gives true and "UN" or "Ub" give false; a
        /// null uc throws NullReferenceException.
        /// </summary>
        public bool IsDecimal => uc.ToLower() != "un" && uc.ToLower() != "ub";

        /// <summary>
        /// For any non-null uc this is the exact opposite of IsDecimal, true only for "un" or "ub"
        /// in any case.
        /// </summary>
        public bool IsInteger => uc.ToLower() == "un" || uc.ToLower() == "ub";

        public string QuantidadeFormatada { get; set; }

        public string LabelPreco { get; set; }

        #region "objetos"

        /// <summary>
        /// Every property in this region carries both Ignore and JsonIgnore, so it gets no SQLite
        /// column and is not read from or written to JSON; it only holds state for the screen.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public ImageSource imgSource { get; set; } = null;
        [JsonIgnore]
        [Ignore]
        public ImageSource imgSourceFavorito { get; set; } = null;
        /// <summary>
        /// The null initializer is replaced by an empty list in the constructor, so code holding a
        /// constructed instance can add to it at once.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public List<ImageSource> imgSources { get; set; } = null;
        [JsonIgnore]
        [Ignore]
        public List<string> lstPicker { get; set; } = null;
        [JsonIgnore]
        [Ignore]
        public string OpcaoPadraoPicker { get; set; }
        [JsonIgnore]
        [Ignore]
        public bool mostrarPicker { get; set; } = false;
        [JsonIgnore]
        [Ignore]
        public bool mostrarBotaoAdicionar { get; set; } = false;

        #endregion

        /// <summary>
        /// Runs its body after the property initializers, so imgSources ends up as an empty list
        /// rather than null, and the connection is captured here for all later local calls.
        /// </summary>
        public classMercadorias()
        {
            imgSources = new List<ImageSource>();

            _conexao = classModulo.conexaoGeral;
        }

        /// <summary>
        /// Returns null for an empty array, a stream-backed ImageSource for a non-empty one, and
        /// the "nopic" image for a null array, because reading Length then throws and the catch
        /// takes over.
        /// </summary>
        public ImageSource ConvertByteParaImagem(byte[] foto)
        {
            ImageSource imgSource = null;
            try
            {
                byte[] imageAsBytes = foto;
                using (var stream = new MemoryStream())
                {
                    if (imageAsBytes.Length > 0 && stream != null)
                    {
                        stream.Position = 0;
                        // The lambda captures the byte array rather than a stream, so each time
                        // the image is loaded it reads from a fresh MemoryStream that starts at
                        // position 0.
                        imgSource = ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
                    }
                }
            }
            catch (Exception)
            {
                // Relies on the implicit string conversion of ImageSource, which builds a
                // file-based image named "nopic".
                imgSource = "nopic";
            }
            
            return imgSource;
        }

        /// <summary>
        /// Raised only by ObjComunicacao_onclassComunicacaoCompleted and called there without a
        /// null check, so subscribe before calling any remote listing method.
        /// </summary>
        public event EventHandler<classMercadoriasEventArgs> onClassMercadoriasCompleted;

        /// <summary>
        /// Written only when a local method fails and never cleared, so after a success erro can
        /// still hold an older message; check the bool result first.
        /// </summary>
        private string str_erro = string.Empty;

        /// <summary>
        /// Inserts this instance as one new row through a parameterized statement with 31
        /// placeholders; the column list and the argument list are matched by position, so adding a
        /// column means adding it to both lists in the same place and adding one more placeholder.
        /// </summary>
        public bool inserirRegistroLocal()
        {
            try
            {

                // The stored valorFinal comes from classModulo.precoFinalMercadoria called with
                // this instance and the argument 1, and the valorFinal property itself is not
                // used.
                decimal valorFinal_ = classModulo.precoFinalMercadoria(this, 1);

                // Query is used for the insert only to run the statement; its returned list is
                // discarded, and any SQLite error lands in the catch.
                _conexao.Query<classMercadorias>("Insert into tblMercadorias(mercadoria, descricao, precoPromocao, precoNormal,precoFidelidade,dataFinal, uc, descricaoUc, foto, " +
                    "quantidadePedidosCompras, observacaoPedidosCompras, cd_regraPrecos,descricaoRegraPreco ,quantidadeRegraPreco ,precoRegraPreco ,quantidade2RegraPreco ,preco2RegraPreco ," +
                    "quantidade3RegraPreco ,preco3RegraPreco ,dataInicialRegraPreco ,dataFinalRegraPreco ,valorRegraPreco ,codigoProdutoRegraPreco,valorFinal, fatorvendamultiplos, estruturaInternet, estoque, " +
                    "foto2, foto3, foto4, foto5 ) values " +
                    "(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",
                    mercadoria, descricao, precoPromocao, precoNormal, precoFidelidade, dataFinal, uc, descricaoUc, foto
                    , quantidadePedidosCompras, observacaoPedidosCompras, cd_regraPrecos,descricaoRegraPreco ,quantidadeRegraPreco ,precoRegraPreco ,quantidade2RegraPreco ,preco2RegraPreco 
                    ,quantidade3RegraPreco ,preco3RegraPreco ,dataInicialRegraPreco ,dataFinalRegraPreco ,valorRegraPreco ,codigoProdutoRegraPreco,
                    valorFinal_, fatorvendamultiplos, estruturaInternet, estoque, foto2, foto3, foto4, foto5);

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds tblMercadorias from the property mapping, leaving out the Ignore properties; it
        /// has to succeed before inserirRegistroLocal or listarLocal can work.
        /// </summary>
        public bool criarTabela()
        {
            try
            {
                _conexao.CreateTable<classMercadorias>();

                return true;
            }
            catch (Exception err)
            {
                str_erro = err.Message;
                return false;
            }
        }

        /// <summary>
        /// The statement has no where clause, so every product row is removed while the cart,
        /// favorites and filter tables are left as they are.
        /// </summary>
        public bool deleteRegistrosLocal()
        {
            try
            {
                _conexao.Query<classMercadorias>("delete from tblMercadorias ");

                return true;
            }
            catch (Exception err)
            {
                str_erro = err.Message;
                return false;
            }
        }

        /// <summary>
        /// Fills lstMercadorias with all local products in the requested order and returns true;
        /// the left joins keep products that have no cart or favorites row, but a product with
        /// several matching rows in those tables comes back once for each match.
        /// </summary>
        public bool listarLocal(ref List<classMercadorias> lstMercadorias, ordenacao ordem)
        {
            try
            {                
                classFiltrosAPP objclassFiltrosApp = new classFiltrosAPP();

                bool existeFiltrosMarcados = false;
                // The result comes back through the ref argument, which starts at false and so
                // takes the unfiltered branch unless classFiltrosAPP sets it.
                objclassFiltrosApp.existeFiltrosMarcados(ref existeFiltrosMarcados);

                if (existeFiltrosMarcados == false)
                {
                    // Unfiltered branch: descricao orders by name, menorPreco and maiorPreco by
                    // the stored valorFinal ascending or descending, ofertas by cd_regraPrecos
                    // ascending and then precoPromocao descending (code 0 before 5, higher
                    // promotion price first within a code), and secoes by estruturaInternet
                    // descending.
                    if(ordem == ordenacao.descricao)
                        lstMercadorias = _conexao.Query<classMercadorias>("select tblMercadorias.*,tblCarrinhoCompras.quantidade, tblFavoritos.ID as 'cd_favorito' from tblMercadorias " +
                                                                          " left join tblCarrinhoCompras on tblCarrinhoCompras.cd_mercadoria = tblMercadorias.mercadoria "+
                                                                          " left join tblFavoritos on tblFavoritos.mercadoria = tblMercadorias.mercadoria "+
                                                                          "order by tblMercadorias.descricao");
                    else if (ordem == ordenacao.menorPreco)
                        lstMercadorias = _conexao.Query<classMercadorias>("select tblMercadorias.*,tblCarrinhoCompras.quantidade, tblFavoritos.ID as 'cd_favorito' from tblMercadorias " +
                                                                          " left join tblCarrinhoCompras on tblCarrinhoCompras.cd_mercadoria = tblMercadorias.mercadoria " +
                                                                          " left join tblFavoritos on tblFavoritos.mercadoria = tblMercadorias.mercadoria " +
                                                                          " order by tblMercadorias.valorFinal");
                    else if (ordem == ordenacao.maiorPreco)
                    lstMercadorias = _conexao.Query<classMercadorias>("select tblMercadorias.*,tblCarrinhoCompras.quantidade, tblFavoritos.ID as 'cd_favorito'" +
                                                                        "from tblMercadorias " +
                                                                        " left join tblCarrinhoCompras on tblCarrinhoCompras.cd_mercadoria = tblMercadorias.mercadoria " +
                                                                        " left join tblFavoritos on tblFavoritos.mercadoria = tblMercadorias.mercadoria " +
                                                                        " order by tblMercadorias.valorFinal DESC");
                    else if (ordem == ordenacao.ofertas)
                        lstMercadorias = _conexao.Query<classMercadorias>("select tblMercadorias.*,tblCarrinhoCompras.quantidade, tblFavoritos.ID as 'cd_favorito' from tblMercadorias " +
                                                                          " left join tblCarrinhoCompras on tblCarrinhoCompras.cd_mercadoria = tblMercadorias.mercadoria " +
                                                                          " left join tblFavoritos on tblFavoritos.mercadoria = tblMercadorias.mercadoria" +
                                                                          " order by tblMercadorias.cd_regraPrecos, precoPromocao DESC");
                    else if (ordem == ordenacao.secoes)
                        lstMercadorias = _conexao.Query<classMercadorias>("select tblMercadorias.*,tblCarrinhoCompras.quantidade, tblFavoritos.ID as 'cd_favorito' from tblMercadorias " +
                                                                         " left join tblCarrinhoCompras on tblCarrinhoCompras.cd_mercadoria = tblMercadorias.mercadoria " +
                                                                         " left join tblFavoritos on tblFavoritos.mercadoria = tblMercadorias.mercadoria " +
                                                                         " order by tblMercadorias.estruturaInternet desc");
                }
                else
                {
                    // Same five orders, but a product is kept only if the link table ties it to at
                    // least one filter row with selecionado = 1, so two selected filters widen the
                    // list to products matching either of them.
                    if (ordem == ordenacao.descricao)
                        lstMercadorias = _conexao.Query<classMercadorias>("select tblMercadorias.*,tblCarrinhoCompras.quantidade, tblFavoritos.ID as 'cd_favorito' " +
                                                                         " from tblMercadorias " +
                                                                         " left join tblCarrinhoCompras on tblCarrinhoCompras.cd_mercadoria = tblMercadorias.mercadoria " +
                                                                         " left join tblFavoritos on tblFavoritos.mercadoria = tblMercadorias.mercadoria " +
                                                                         "  where tblMercadorias.mercadoria in (select mercadoria from tblMercadoriasFiltrosAppInterligacao where cd_mercadoriaFiltroAPP in "+
                                                                         "(select id from tblMercadoriasFiltrosApp where selecionado = 1)) order by tblMercadorias.descricao");
                    else if (ordem == ordenacao.menorPreco)
                        lstMercadorias = _conexao.Query<classMercadorias>("select tblMercadorias.*,tblCarrinhoCompras.quantidade, tblFavoritos.ID as 'cd_favorito' " +
                                                                          " from tblMercadorias " +
                                                                          " left join tblCarrinhoCompras on tblCarrinhoCompras.cd_mercadoria = tblMercadorias.mercadoria " +
                                                                          " left join tblFavoritos on tblFavoritos.mercadoria = tblMercadorias.mercadoria " +
                                                                          " where tblMercadorias.mercadoria in (select mercadoria from tblMercadoriasFiltrosAppInterligacao where cd_mercadoriaFiltroAPP in " +
                                                                          "(select id from tblMercadoriasFiltrosApp where selecionado = 1)) order by tblMercadorias.valorFinal");
                    else if (ordem == ordenacao.maiorPreco)
                        lstMercadorias = _conexao.Query<classMercadorias>("select tblMercadorias.*,tblCarrinhoCompras.quantidade, tblFavoritos.ID as 'cd_favorito' " +
                                                                          " from tblMercadorias " +
                                                                          " left join tblCarrinhoCompras on tblCarrinhoCompras.cd_mercadoria = tblMercadorias.mercadoria " +
                                                                          " left join tblFavoritos on tblFavoritos.mercadoria = tblMercadorias.mercadoria " +
                                                                          " where tblMercadorias.mercadoria in (select mercadoria from tblMercadoriasFiltrosAppInterligacao where cd_mercadoriaFiltroAPP in " +
                                                                          "(select id from tblMercadoriasFiltrosApp where selecionado = 1)) order by tblMercadorias.valorFinal DESC");
                    else if (ordem == ordenacao.ofertas)
                        lstMercadorias = _conexao.Query<classMercadorias>("select tblMercadorias.*,tblCarrinhoCompras.quantidade, tblFavoritos.ID as 'cd_favorito' " +
                                                                         " from tblMercadorias " +
                                                                         " left join tblCarrinhoCompras on tblCarrinhoCompras.cd_mercadoria = tblMercadorias.mercadoria " +
                                                                         " left join tblFavoritos on tblFavoritos.mercadoria = tblMercadorias.mercadoria " +
                                                                         " where tblMercadorias.mercadoria in (select mercadoria from tblMercadoriasFiltrosAppInterligacao where cd_mercadoriaFiltroAPP in " +
                                                                         "(select id from tblMercadoriasFiltrosApp where selecionado = 1)) order by tblMercadorias.cd_regraPrecos, precoPromocao DESC");
                    else if (ordem == ordenacao.secoes)
                        lstMercadorias = _conexao.Query<classMercadorias>("select tblMercadorias.*,tblCarrinhoCompras.quantidade, tblFavoritos.ID as 'cd_favorito' " +
                                                                         " from tblMercadorias " +
                                                                         " left join tblCarrinhoCompras on tblCarrinhoCompras.cd_mercadoria = tblMercadorias.mercadoria " +
                                                                         " left join tblFavoritos on tblFavoritos.mercadoria = tblMercadorias.mercadoria " +
                                                                         " where tblMercadorias.mercadoria in (select mercadoria from tblMercadoriasFiltrosAppInterligacao where cd_mercadoriaFiltroAPP in " +
                                                                         "(select id from tblMercadoriasFiltrosApp where selecionado = 1)) order by tblMercadorias.estruturaInternet desc");
                }
                
                // Also reached when ordem matches none of the five cases; lstMercadorias is then
                // left as the caller passed it.
                return true;
            }
            catch (Exception err)
            {
                str_erro = err.Message;
                return false;
            }
        }

        /// <summary>
        /// Shortcut for listing in name order; the called overload already catches its own errors
        /// and stores the message.
        /// </summary>
        public bool listarLocal(ref List<classMercadorias> lstMercadorias)
        {
            try
            {
                return (listarLocal(ref lstMercadorias,ordenacao.descricao));
            }
            catch (Exception err)
            {
                str_erro = err.Message;
                return false;
            }
        }

        /// <summary>
        /// Like every remote listing method below, it creates a new classComunicacao, attaches the
        /// shared handler and returns at once, so the products arrive later through
        /// onClassMercadoriasCompleted. Several pending calls each raise the event on their own,
        /// and the event args do not say which request they answer.
        /// </summary>
        public void listarMercadoriasPorFilial(int _filial)
        {
            classComunicacao objCom = new classComunicacao();
            objCom.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;

            objCom.listarMercadoriasPorFilial(_filial);
        }

        /// <summary>
        /// Passes the branch, the description or barcode text and the purchase order code to the
        /// server as they are.
        /// </summary>
        public void listar(int _filial,string _descricaoBarra, int _cd_pedidosCompras)
        {
            classComunicacao objCom = new classComunicacao();
            objCom.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;

            objCom.listarMercadorias(_filial,_descricaoBarra, _cd_pedidosCompras);
        }

        /// <summary>
        /// Metodo para retornar as mercadorias de acordo com determinadas secoes (categorias)
        /// </summary>
        /// <param name="_filial">Codigo da filial</param>
        /// <param name="_secao">Codigo da secao (categoria)</param>
        /// <param name="_cd_pedidosCompras">Codigo do pedido de compras</param>
        public void listarGeral(int _filial, string _secao, int _cd_pedidosCompras, string _descricaoBarra, bool _SomenteFidelidade, bool _somentePromocoes)
        {
            // All six arguments are forwarded unchanged; the two bool flags are applied by
            // classComunicacao, not here.
            classComunicacao objCom = new classComunicacao();
            objCom.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;

            objCom.listarMercadoriasGeral(_filial, _secao, _cd_pedidosCompras, _descricaoBarra, _SomenteFidelidade, _somentePromocoes);
        }

        /// <summary>
        /// _codigosMercadorias is passed as one string, so its format is whatever
        /// classComunicacao.listarMercadoriasGeralCarrinho expects.
        /// </summary>
        public void listarGeralCarrinho(int _filial, string _codigosMercadorias)
        {
            classComunicacao objCom = new classComunicacao();
            objCom.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;

            objCom.listarMercadoriasGeralCarrinho(_filial, _codigosMercadorias);
        }

        /// <summary>
        /// The three overloads with this name differ only in the extra arguments they forward to
        /// classComunicacao.listarMarcadoriaRetaguardaMobile.
        /// </summary>
        public void listarGeralRetaguardaMobile(int _filial, string descricao, int cd_fabricante)
        {
            classComunicacao objCom = new classComunicacao();
            objCom.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;

            objCom.listarMarcadoriaRetaguardaMobile(_filial, descricao, cd_fabricante);
        }

        public void listarGeralRetaguardaMobile(int _filial, string descricao, int cd_fabricante, int codigoTabelaPrecos, int cliente)
        {
            classComunicacao objCom = new classComunicacao();
            objCom.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;

            objCom.listarMarcadoriaRetaguardaMobile(_filial, descricao, cd_fabricante, codigoTabelaPrecos, cliente);
        }

        public void listarGeralRetaguardaMobile(int _filial, string descricao, int cd_fabricante, int codigoTabelaPrecos, int cliente, int cd_deposito, int qtdMaximaItens)
        {
            classComunicacao objCom = new classComunicacao();
            objCom.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;

            objCom.listarMarcadoriaRetaguardaMobile(_filial, descricao, cd_fabricante, codigoTabelaPrecos, cliente, cd_deposito, qtdMaximaItens);
        }

        /// <summary>
        /// The details come back through the same event, inside its product list, like any other
        /// listing.
        /// </summary>
        public void obterDetalhes(int _filial,int codigoMercadoria)
        {
            classComunicacao objCom = new classComunicacao();
            objCom.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;

            objCom.obterDetalhesMercadoria(_filial, codigoMercadoria);
        }

        /// <summary>
        /// On success with filters returned, the local filter tables are cleared and refilled
        /// before the event is raised, so a subscriber that calls listarLocal from the event sees
        /// the new filters. The results of deleteRegistrosLocal and inserirLocal are not checked.
        /// On error the event carries the message with a null list and null filters.
        /// </summary>
        void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (e.erro == false)
            {
                if (e.objclassRetorno.objFiltrosApp != null)
                {
                     classFiltrosAPP objFiltrosApp = new classFiltrosAPP();
                     objFiltrosApp.deleteRegistrosLocal();
                     objFiltrosApp.lstMercadoriasFiltrosApp = e.objclassRetorno.objFiltrosApp.lstMercadoriasFiltrosApp;
                     objFiltrosApp.lstMercadoriasFiltrosAppInterligacao = e.objclassRetorno.objFiltrosApp.lstMercadoriasFiltrosAppInterligacao;
                    objFiltrosApp.lstTiposFiltrosAPP = e.objclassRetorno.objFiltrosApp.lstTiposFiltrosAPP;
                      objFiltrosApp.inserirLocal();

                    // Passes the filter object on as well, so the subscriber gets the same lists
                    // that were just saved locally.
                    onClassMercadoriasCompleted(this, new classMercadoriasEventArgs(false, string.Empty, e.objclassRetorno.lstMercadorias, e.objclassRetorno.objFiltrosApp));
                }
                else
                    onClassMercadoriasCompleted(this, new classMercadoriasEventArgs(false, string.Empty, e.objclassRetorno.lstMercadorias, null));
            }
            else
                onClassMercadoriasCompleted(this, new classMercadoriasEventArgs(true, e.messageError, null, null));
        }

        /// <summary>
        /// Read-only view of the last local error message kept in str_erro.
        /// </summary>
        public string erro
        {
            get { return str_erro; }
        }

        /// <summary>
        /// Picks the ORDER BY clause in listarLocal; menorPreco is 0, so a default ordenacao value
        /// sorts by lowest price.
        /// </summary>
        public enum ordenacao
        {
            menorPreco = 0,
            maiorPreco = 1,
            descricao = 2,
            ofertas = 3,
            secoes = 4
        }

        #region "Eventos"

        /// <summary>
        /// Classe para gerenciar os eventos
        /// </summary>
        public class classMercadoriasEventArgs : EventArgs
        {
            /// <summary>
            /// True when the remote call failed; messageError then holds the reason and both data
            /// properties are null.
            /// </summary>
            private bool _erro;

            //Propriedade Primaria
            public bool erro
            {
                get { return _erro; }
                set
                {
                    _erro = value;
                }
            }

            private string _strErro = string.Empty;
            public string messageError
            {
                get { return _strErro; }
                set
                {
                    _strErro = value;
                }
            }

            /// <summary>
            /// The products returned by the server, or null on error.
            /// </summary>
            private List<classMercadorias> _lstClassMercadoria = null;

            public List<classMercadorias> lstClassMercadoria
            {
                get { return _lstClassMercadoria; }
                set { _lstClassMercadoria = value; }
            }

            /// <summary>
            /// Only set when the server sent filters, which the handler has already saved locally
            /// before this object is built.
            /// </summary>
            private classFiltrosAPP _objFiltrosApp = null;

            public classFiltrosAPP objFiltrosApp
            {
                get { return _objFiltrosApp; }
                set { _objFiltrosApp = value; }
            }

            /// <summary>
            /// The handler always uses this constructor, passing false and an empty message on
            /// success and true with the error message on failure.
            /// </summary>
            public classMercadoriasEventArgs(bool erro_, string strErro_, List<classMercadorias> _lstClassMercadoria_, classFiltrosAPP _objFiltrosApp_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstClassMercadoria = _lstClassMercadoria_;
                _objFiltrosApp = _objFiltrosApp_;
            }

        }

        #endregion
    }
}
