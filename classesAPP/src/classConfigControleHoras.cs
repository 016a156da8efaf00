/*
 * Keeps the logged-in user's code, name, login and password for hours control as one row of
 * tblConfigControleHoras, using the connection from classModulo.conexaoGeral. inserirLocal
 * replaces the row with this instance's values, and obterLocal copies it back into the instance.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace classesAPP
{
    [Table("tblConfigControleHoras")]
    public class classConfigControleHoras
    {
        private SQLiteConnection _conexao;

        public int codigoUsuarioLogado { get; set; }
        public string nomeUsuarioLogado { get; set; }
        public string loginUsuarioLogado { get; set; }
        public string senhaUsuarioLogado { get; set; }

        /// <summary>
        /// Set only by CriarTabela; no member exposes it.
        /// </summary>
        private string str_erro = string.Empty;


        public classConfigControleHoras()
        {
            _conexao = classModulo.conexaoGeral;
        }

        public bool CriarTabela()
        {
            try
            {
                _conexao.CreateTable<classConfigControleHoras>(CreateFlags.None);
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Insere os dados do usuário logado no controle de horas
        /// </summary>
        public void inserirLocal()
        {
            // Clearing first keeps at most one row. inserirLocal, deletarLocal and obterLocal have
            // no try/catch, so SQLite exceptions reach the caller.
            deletarLocal();

            _conexao.Query<classConfigControleHoras>("INSERT INTO tblConfigControleHoras(codigoUsuarioLogado, nomeUsuarioLogado, loginUsuarioLogado, senhaUsuarioLogado ) " +
                                                                                 "VALUES(?, ?, ?, ?) ",
                                                                                 codigoUsuarioLogado, nomeUsuarioLogado, loginUsuarioLogado, senhaUsuarioLogado);
        }
        /// <summary>
        /// Exclui os dados do usuário logado no controle de horas
        /// </summary>
        public void deletarLocal()
        {
            _conexao.Query<classConfigControleHoras>("DELETE FROM tblConfigControleHoras");
        }
        /// <summary>
        /// Obtem os dados do usuário logado no controle de horas
        /// </summary>
        public void obterLocal()
        {
            // Only the first row is read.
            List<classConfigControleHoras> lstConfiguracaoTotalizadorProduto = _conexao.Query<classConfigControleHoras>("select * FROM tblConfigControleHoras");

            // On an empty table the properties keep their current values, and nothing tells the
            // caller.
            if (lstConfiguracaoTotalizadorProduto.Count > 0)
            {
                codigoUsuarioLogado = lstConfiguracaoTotalizadorProduto[0].codigoUsuarioLogado;
                nomeUsuarioLogado = lstConfiguracaoTotalizadorProduto[0].nomeUsuarioLogado;
                senhaUsuarioLogado = lstConfiguracaoTotalizadorProduto[0].senhaUsuarioLogado;
                loginUsuarioLogado = lstConfiguracaoTotalizadorProduto[0].loginUsuarioLogado;
            }

        }

    }
}
