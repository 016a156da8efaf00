/*
 * Stores the shopping cart as rows of the local SQLite table tblCarrinhoCompras, one row per goods
 * item, with its price-rule bands and notes. Each instance takes the shared connection
 * classModulo.conexaoGeral at construction and acts on its own property values. Rows are matched
 * by cd_mercadoria rather than by the ID key. Methods report success as a bool and keep the last
 * exception message in erro. criarTabela must have run before any other method touches the table.
 * Cart totals and the minimum-order check are computed in memory from the listed rows.
 */
using SQLite;
using System;
using System.Collections.Generic;

namespace classesAPP
{
    [Table("tblCarrinhoCompras")]
    public class classCarrinhoCompras
    {
        /// <summary>
        /// Shared connection from classModulo; it is not opened or closed here, and every instance
        /// works on the same database.
        /// </summary>
        SQLiteConnection _conexao;
        /// <summary>
        /// Chave Primária.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// descricao da Mercadoria.
        /// </summary>
        public string descricao { get; set; }

        /// <summary>
        /// codigo da mercadoria.
        /// </summary>
        public int cd_mercadoria { get; set; }

        /// <summary>
        /// Quantidade da mercadoria.
        /// </summary>
        public decimal quantidade { get; set; }
        /// <summary>
        /// Imagem da mercadoria.
        /// </summary>
        public byte[] imagem { get; set; }
        /// <summary>
        /// Valor da mercadoria.
        /// </summary>
        public decimal valor { get; set; }
       
        /// <summary>
        /// Total da Mercadoria multiplicando valor*quantidade.
        /// </summary>
        public decimal valorTotal { get; set; }

		/// <summary>
		/// Unidade de medida da mercadoria.
		/// </summary>
		public string UC { get; set; }

		/// <summary>
		/// Codigo da regra de preços da mercadoria.
		/// </summary>
		public int cd_regraPrecos { get; set; }

		/// <summary>
		/// Descrição da regra de venda do item do carrinho.
		/// </summary>
		public string descricaoRegraPreco { get; set; }

		/// <summary>
		/// Quantidade da primeira faixa de preco.
		/// </summary>
		public decimal quantidadeRegraPreco { get; set; }

		/// <summary>
		/// Preço da primeira faixa de preco.
		/// </summary>
		public decimal precoRegraPreco { get; set; }

		/// <summary>
		/// Quantidade da segunda faixa de preco.
		/// </summary>
		public decimal quantidade2RegraPreco { get; set; }

		/// <summary>
		/// Preço da segunda faixa de preco.
		/// </summary>
		public decimal preco2RegraPreco { get; set; }

		/// <summary>
		/// Quantidade da terceira faixa de preco.
		/// </summary>
		public decimal quantidade3RegraPreco { get; set; }

		/// <summary>
		/// Preço da terceira faixa de preco.
		/// </summary>
		public decimal preco3RegraPreco { get; set; }

		/// <summary>
		/// Data Incial da validade da regra.
		/// </summary>
		public DateTime dataInicialRegraPreco { get; set; }

		/// <summary>
		/// Data Final da validade da regra.
		/// </summary>
		public DateTime dataFinalRegraPreco { get; set; }
		/// <summary>
		/// Livre preencher do jeito que quiser.
		/// </summary>
		public decimal valorRegraPreco { get; set; }
        /// <summary>
        /// Livre preencher do jeito que quiser.
        /// </summary>
        public int codigoProdutoRegraPreco { get; set; }

		/// <summary>
		/// Valor do preco promoção.
		/// </summary>
		public decimal precoPromocao { get; set; }

		/// <summary>
		/// Valor do preco normal cadastrado da mercadoria.
		/// </summary>
		public decimal precoNormal { get; set; }

		/// <summary>
		/// Fator de venda em múltiplos.
		/// </summary>
		public decimal fatorvendamultiplos { get; set; }

        /// <summary>
        /// Observação preenchida pelo cliente.
        /// </summary>
        public string observacao { get; set; }

        /// <summary>
        /// Observação Cabeçalho do Pedido preenchida pelo cliente.
        /// </summary>
        public string ObservacaoPedidoCompra { get; set; }

        #region Atributos Privados
        private string str_erro = string.Empty;
        #endregion

        #region Propriedades Publicas
        /// <summary>
        /// Holds the last failure message from any method. Read it only after a false return, since
        /// a later success leaves the old text in place.
        /// </summary>
        public string erro
        {
            get { return str_erro; }
            set { str_erro = value; }
        }
        #endregion
        #region Metodos Publicos

        public enum enumChatClientesDirecaoEnvio
        {
            Enviando = 1,
            Recebendo = 2,
        }

        public classCarrinhoCompras()
        {
            // The reference is taken once per instance, so reassigning classModulo.conexaoGeral
            // afterwards does not reach existing objects.
            _conexao = classModulo.conexaoGeral;
        }
        /// <summary>
        /// Metodo responsavel por criar a tabela no local.
        /// </summary>
        public bool criarTabela()
		{
			try
			{
                // Builds tblCarrinhoCompras from this class's public properties. The Table and
                // PrimaryKey/AutoIncrement attributes set the table name and the key.
                _conexao.CreateTable<classCarrinhoCompras>();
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
				// Writes this instance's values as a new row, leaving ID to AutoIncrement.
				// ObservacaoPedidoCompra is not among the columns, so it is not stored. Nothing
				// checks cd_mercadoria first, so inserting the same item again adds a second row.
				_conexao.Query<classCarrinhoCompras>(
					"Insert into tblCarrinhoCompras(descricao, cd_mercadoria, quantidade, imagem, valor, valorTotal, UC, cd_regraPrecos , descricaoRegraPreco , quantidadeRegraPreco , precoRegraPreco , quantidade2RegraPreco , preco2RegraPreco , quantidade3RegraPreco , preco3RegraPreco , dataInicialRegraPreco , dataFinalRegraPreco , valorRegraPreco , codigoProdutoRegraPreco, precoPromocao, precoNormal, fatorvendamultiplos, observacao ) values (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",
					descricao, cd_mercadoria, quantidade, imagem, valor, valorTotal, UC, cd_regraPrecos, descricaoRegraPreco, quantidadeRegraPreco, precoRegraPreco, quantidade2RegraPreco, preco2RegraPreco, quantidade3RegraPreco, preco3RegraPreco, dataInicialRegraPreco, dataFinalRegraPreco, valorRegraPreco, codigoProdutoRegraPreco, precoPromocao, precoNormal, fatorvendamultiplos, observacao);

				_conexao.Query<classCarrinhoCompras>("SELECT * FROM tblCarrinhoCompras order by id desc LIMIT 1");
				return true;
			}
			catch (Exception ex)
			{
				str_erro = ex.Message;
				return false;
			}
		}


		public bool deleteRegistroLocal()
		{
			try
			{
				// Removes every row with this cd_mercadoria, so all duplicates of an item go
				// together.
				_conexao.Query<classCarrinhoCompras>("delete from tblCarrinhoCompras where cd_mercadoria = ?",cd_mercadoria);
				return true;
			}
			catch (Exception ex)
			{
				str_erro = ex.Message;
				return false;
			}
		}
		
		public bool deleteCarrinhoLocal()
		{
			try
			{
				// Empties the whole cart regardless of this instance's values.
				_conexao.Query<classCarrinhoCompras>("delete from tblCarrinhoCompras");
				return true;
			}
			catch (Exception ex)
			{
				str_erro = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// A failed listing leaves the list empty, so a database error also reads as an empty cart
		/// (false). Rows with quantidade of 0 or less never count.
		/// </summary>
		public bool existeRegistros()
        {
            List<classCarrinhoCompras> _LstCarrinho = new List<classCarrinhoCompras>();
            listarRegistrosLocal(ref _LstCarrinho);
            if (_LstCarrinho.Count == 0)
                return false;
            else
                return true;
        }

		/// <summary>
		/// ref replaces the caller's list with a new one holding only rows with quantidade above 0,
		/// sorted by descricao. On failure the caller's list is left as it was.
		/// </summary>
		public bool listarRegistrosLocal(ref List<classCarrinhoCompras> lstCarrinho)
        {
            try
            {
                lstCarrinho = _conexao.Query<classCarrinhoCompras>("select * from tblCarrinhoCompras where quantidade > 0 order by descricao");
                return true;
            }
            catch (Exception ex)
            {
                this.str_erro = ex.Message;
                return false;
            }
        }

        public bool updateRegistro()
        {
            try
            {
                // Changes only quantidade and valor on every row of this cd_mercadoria. valorTotal
                // and the rule fields keep their stored values.
                _conexao.Query<classCarrinhoCompras>("update tblCarrinhoCompras set quantidade = ?, valor = ? where cd_mercadoria = ?", quantidade, valor, cd_mercadoria);
				 
                return true;
            }
            catch (Exception ex)
            {
                this.str_erro = ex.Message;
                return false;
            }
        }

		public bool updateRegistroTotal()
		{
			try
			{
				// Overwrites every stored column except ID, cd_mercadoria, observacao and
				// ObservacaoPedidoCompra for the rows of this cd_mercadoria. The arguments below
				// must match the ? placeholders one to one and in order.
				var consulta = "update tblCarrinhoCompras set descricao = ?, quantidade = ?, imagem = ?, valor = ?, valorTotal = ?, UC = ?, cd_regraPrecos = ?, descricaoRegraPreco = ?, quantidadeRegraPreco = ?, precoRegraPreco = ?, quantidade2RegraPreco = ?, preco2RegraPreco = ?, quantidade3RegraPreco = ?, preco3RegraPreco = ?, dataInicialRegraPreco = ? , dataFinalRegraPreco = ? , valorRegraPreco = ?, codigoProdutoRegraPreco = ?, precoPromocao = ?, precoNormal = ?, fatorvendamultiplos = ? where cd_mercadoria = ?";

				_conexao.Query<classCarrinhoCompras>(consulta,
					descricao,
		quantidade,
		imagem,
		valor,
		valorTotal,
		UC,
		cd_regraPrecos,
		descricaoRegraPreco,
		quantidadeRegraPreco,
		precoRegraPreco,
		quantidade2RegraPreco,
		preco2RegraPreco,
		quantidade3RegraPreco,
		preco3RegraPreco,
		dataInicialRegraPreco,
		dataFinalRegraPreco,
		valorRegraPreco,
		codigoProdutoRegraPreco,
		precoPromocao,
		precoNormal,
		fatorvendamultiplos, 
		cd_mercadoria
		);


				return true;
			}
			catch (Exception ex)
			{
				this.str_erro = ex.Message;
				return false;
			}
		}

        /// <summary>
        /// Saves the note for this item. If no row exists yet, the whole instance is inserted as a
        /// new row with the note included. Otherwise only observacao is updated.
        /// </summary>
        public bool UpdateRegistroObservacao()
        {
            try
            {

                var consulta = "select observacao from tblCarrinhoCompras where cd_mercadoria = ? ";
                var lst = _conexao.Query<classCarrinhoCompras>( consulta, cd_mercadoria);
            
                if (lst.Count == 0)
                    return inserirRegistroLocal();

                consulta = "update tblCarrinhoCompras set observacao = ? where cd_mercadoria = ?";
                _conexao.Query<classCarrinhoCompras>(
                   consulta,
                   observacao,
                   cd_mercadoria);

                return true;
            }
            catch (Exception ex)
            {
                this.str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Looks the item up by carrinho.cd_mercadoria and replaces carrinho with the first row
        /// found. The query selects only observacao, so the returned object has defaults for every
        /// other property, cd_mercadoria included. With no matching row, lst[0] throws, the message
        /// goes to erro and false is returned with carrinho unchanged.
        /// </summary>
        public bool obterObservacaoMercadoria(ref classCarrinhoCompras carrinho)
        {
            try
            {
                var consulta = "select observacao from tblCarrinhoCompras where cd_mercadoria = ? ";
                var lst = _conexao.Query<classCarrinhoCompras>(
                   consulta, carrinho.cd_mercadoria);
                 carrinho = lst[0];

                return true;
            }
            catch (Exception ex)
            {
                this.str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Compares the cart total with a minimum, and reaching it exactly passes. Example: rows of
        /// 3 × 10.00 and 1 × 5.50 total 35.50, so a minimum of 40 returns false and a minimum of
        /// 35.50 returns true.
        /// </summary>
        public bool comparaValorMinimo(decimal valorMinimo)
        {
            List<classCarrinhoCompras> _lstCarrinho = new List<classCarrinhoCompras>();
            listarRegistrosLocal(ref _lstCarrinho);
            decimal _valorCarrinho = 0;
            calculaValorTotal(_lstCarrinho, ref _valorCarrinho);

            if (_valorCarrinho < valorMinimo)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Sums quantidade × valor for each row and ignores the stored valorTotal. An empty list
        /// gives 0, and the result reaches the caller only through the ref parameter.
        /// </summary>
        private bool calculaValorTotal(List<classCarrinhoCompras> _lstCarrinho, ref decimal _valorCarrinho)
        {
            try
            {
                decimal _valorTotal = 0;

                if (_lstCarrinho.Count > 0)
                {
                    foreach (var _itemCarrinho in _lstCarrinho)
                    {
                        _valorTotal += _itemCarrinho.quantidade * _itemCarrinho.valor;
                    }
                }

                _valorCarrinho = _valorTotal;

                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }

		public bool verificaQtdItemCarrinho(int cd_mercadoria, ref decimal qtdMercCarrinho)
		{
			try
			{
                // Reads the quantity of the first matching row into qtdMercCarrinho. When the item
                // is not in the cart, indexing [0] throws, erro is set and false is returned with
                // qtdMercCarrinho unchanged.
                qtdMercCarrinho = _conexao.Query<classCarrinhoCompras>("select quantidade from tblCarrinhoCompras where cd_mercadoria = ?",cd_mercadoria)[0].quantidade;
				return true;
            }
            catch (Exception ex)
            {
                this.str_erro = ex.Message;
                return false;
            }
        }
        #endregion
    }
}
