/*
 * Stores favourite merchandise for each logged-in customer in the local SQLite table tblFavoritos.
 * Every method uses the shared connection taken from classModulo.conexaoGeral at construction,
 * together with this instance's numeroClienteLogado and mercadoria. On failure a method returns
 * false and leaves the exception text in erro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace classesAPP
{
    [Table("tblFavoritos")]
    public class classFavoritos
    {
        SQLiteConnection _conexao;

        /// <summary>
        /// SQLite assigns ID on insert, because the insert statement omits it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public Int32 ID { get; set; }
        public int numeroClienteLogado { get; set; }
        public Int32 mercadoria { get; set; }
        
        String str_erro = String.Empty;
        /// <summary>
        /// Holds the last failure message; successful calls leave it unchanged.
        /// </summary>
        public string erro { get { return str_erro; } set { str_erro = value; } }

        public classFavoritos()
        {
            _conexao = classesAPP.classModulo.conexaoGeral;
        }

        //Metodos
        public bool criarTabela()
        {
            try
            {
                _conexao.CreateTable<classFavoritos>();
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

                    // Nothing prevents the same customer and merchandise pair from being stored
                    // twice, so each call adds a row.
                    _conexao.Query<classFavoritos>("insert into tblFavoritos (numeroClienteLogado, mercadoria) values (?,?)", 
                    numeroClienteLogado,
                    mercadoria);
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


                // Removes every row with this customer and merchandise, so duplicates are removed
                // together.
                _conexao.Query<classFavoritos>("delete from tblFavoritos where numeroClienteLogado = ? and  mercadoria = ?", 
                    numeroClienteLogado,
                    mercadoria);

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public bool listarLocal(ref List<classFavoritos> lstFavoritos)
        {
            try
            {

                // Only rows for numeroClienteLogado are returned, so set it first. On failure
                // lstFavoritos keeps the caller's value.
                lstFavoritos = _conexao.Query<classFavoritos>("select * from " +
                    " tblFavoritos where numeroClienteLogado = ?",
                    numeroClienteLogado);

                 return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }


    }
}
