/*
 * Keeps one row of integer settings in tblConfiguracaoPesavel, creating the table whenever an
 * instance is built. Inserir replaces any stored row, and Obter returns that row or null.
 */
using System;
using System.Linq;
using SQLite;

namespace classesAPP
{
    [Table("tblConfiguracaoPesavel")]
    public class classConfiguracaoPesavel : IDisposable
    {
        private SQLiteConnection _conexao;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int CodigoInicial { get; set; }
        public int PosicaoInicial { get; set; }
        public int TamanhoCodigo { get; set; }
        public int PosicaoInicialPreco { get; set; }
        public int TamanhoPreco { get; set; }
        public int CasaDecimalPreco { get; set; }

        public classConfiguracaoPesavel()
        {
            _conexao = classModulo.conexaoGeral;
            // Creating the table here means there is no separate CriarTabela call; an existing
            // table is left in place.
            _conexao.CreateTable<classConfiguracaoPesavel>(CreateFlags.None);
        }

        public void Inserir(classConfiguracaoPesavel obj)
        {
            // Clearing first keeps one row. There is no try/catch here, so errors reach the
            // caller.
            DeleteAll();
            _conexao.Insert(obj);
        }

        public classConfiguracaoPesavel Obter()
        {
            return _conexao.Table<classConfiguracaoPesavel>().FirstOrDefault();
        }

        private void DeleteAll()
        {
            _conexao.DeleteAll<classConfiguracaoPesavel>();
        }

        public void Dispose()
        {
            _conexao.Dispose();
            _conexao.Close();
        }
    }
}
