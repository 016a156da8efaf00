/*
 * Keeps a tree of merchandise structure codes in the local SQLite table tblEstruturasMercadorias
 * and downloads the set from the server. Levels are told apart only by code length (2, 5, 8 and 11
 * characters), and a child code begins with its parent's code. Each listarRegistrosLocaisNivel
 * method filters by that length plus a LIKE prefix. iniciarConexao must run before any local
 * method, because the constructor leaves _conexao unset. Local methods report success through
 * their return value and leave the exception text in erro, while listarEstruturasInternas reports
 * through onClassEstIntCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using System.Globalization;
using SQLite;

namespace classesAPP
{
    [Table("tblEstruturasMercadorias")]
    public class classEstruturasMercadorias
    {
        /// <summary>
        /// Null until iniciarConexao runs. A local call made before that throws inside its try
        /// block, so it returns false with the null-reference message in erro.
        /// </summary>
        SQLiteConnection _conexao;
        public string estrutura { get; set; }
        public string descricao { get; set; }

        public string erro { get { return str_erro; } }
        String str_erro = String.Empty;

        /// <summary>
        /// Raised after listarEstruturasInternas completes, with lstClassEstInt filled on success
        /// or null on failure.
        /// </summary>
        public event EventHandler<classEstruturasMercadoriasEventArgs> onClassEstIntCompleted;

        /// <summary>
        /// Carries the download outcome, and all three values can still be reassigned after
        /// construction.
        /// </summary>
        public class classEstruturasMercadoriasEventArgs : System.EventArgs
        {
            private bool _erro;
            private List<classEstruturasMercadorias> _lstClassEstInt;
            String _strErro = String.Empty;

            public classEstruturasMercadoriasEventArgs(bool erro_, String strErro_, List<classEstruturasMercadorias> _lstClassEstInt_)
            {
                this._erro = erro_;
                this._strErro = strErro_;
                this._lstClassEstInt = _lstClassEstInt_;

            }

            public bool erro { get { return _erro; } set { _erro = value; } }

            public String messageError { get { return _strErro; } set { _strErro = value; } }

            public List<classEstruturasMercadorias> lstClassEstInt { get { return _lstClassEstInt; } set { _lstClassEstInt = value; } }

        }

        public classEstruturasMercadorias()
        {

        }

        /// <summary>
        /// Copies the current reference from classModulo.conexaoGeral, so call it again if that
        /// connection is replaced.
        /// </summary>
        public void iniciarConexao()
        {
            _conexao = classModulo.conexaoGeral;

        }

        public  bool criarTabela()
        {
            try
            {
                _conexao.CreateTable<classEstruturasMercadorias>();
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Clears the whole table regardless of estrutura.
        /// </summary>
        public  bool deletarRegistrosLocal()
        {
            try
            {
                _conexao.Query<classEstruturasMercadorias>("delete from tblEstruturasMercadorias");
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The return value says only whether the query ran; the answer comes back in x, which is
        /// true when at least one row exists. LIMIT 1 stops the query at the first row.
        /// </summary>
        public  bool existeRegistrosLocais(ref bool x)
        {

            List<classEstruturasMercadorias> lstTemp = new List<classEstruturasMercadorias>();
            try
            {
                if(  _conexao.Query<classEstruturasMercadorias>("select * from tblEstruturasMercadorias limit 1").Count() > 0)
                {
                    x = true;

                }
                else
                {
                    x = false;
                }
           

                    return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Checks for any code that starts with this instance's estrutura followed by a dot, so
        /// estrutura must be set first. For "01" the pattern is "01.%", which matches "01.03" but
        /// not "010".
        /// </summary>
        public  bool existeRegistrosLocaisFilhos(ref bool x)
        {

            List<classEstruturasMercadorias> lstTemp = new List<classEstruturasMercadorias>();
            try
            {
                if (_conexao.Query<classEstruturasMercadorias>("select * from tblEstruturasMercadorias where estrutura like ? limit 1",
                   estrutura + ".%").Count() > 0)
                {
                    x = true;

                }
                else
                {
                    x = false;
                }

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public  bool listarRegistrosLocais(ref List<classEstruturasMercadorias> lstTemp)
        {
            // On failure the caller receives this empty list rather than its old value.
            lstTemp = new List<classEstruturasMercadorias>();
            try
            {
                 lstTemp = _conexao.Query<classEstruturasMercadorias>("select * from tblEstruturasMercadorias order by descricao");
                 return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public  bool listarRegistrosLocaisNivelUm(ref List<classEstruturasMercadorias> lstEstInt)
        {
            lstEstInt = new List<classEstruturasMercadorias>();
            try
            {
                // Level one holds only two-character codes, sorted by descricao.
                lstEstInt = _conexao.Query<classEstruturasMercadorias>("select * from tblEstruturasMercadorias where LENGTH(estrutura) == 2 order by descricao");
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public  bool listarRegistrosLocaisNiveltres(ref List<classEstruturasMercadorias> lstEstInt,
            string estruturaPrimeiro,
            string estruturaSegundo)
        {
            lstEstInt = new List<classEstruturasMercadorias>();
            try
            {
                // Level three holds eight-character codes starting with estruturaSegundo. For
                // "01.03" the pattern "01.03%" matches "01.03.07".
                lstEstInt = _conexao.Query<classEstruturasMercadorias>("select * from tblEstruturasMercadorias where LENGTH(estrutura) == 8 and estrutura like ? order by descricao",
                    estruturaSegundo + "%");
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public  bool listarRegistrosLocaisNivelQuatro(ref List<classEstruturasMercadorias> lstEstInt,
            string estruturaPrimeiro,
            string estruturaSegundo, string estruturaTerceiro)
        {
            lstEstInt = new List<classEstruturasMercadorias>();
            try
            {
                lstEstInt = _conexao.Query<classEstruturasMercadorias>("select * from tblEstruturasMercadorias where LENGTH(estrutura) == 11 and estrutura like ? order by descricao", 
                    estruturaTerceiro + "%");
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public  bool listarRegistrosLocaisNivelDois(ref List<classEstruturasMercadorias> lstEstInt,string prefix)
        {
            lstEstInt = new List<classEstruturasMercadorias>();
            try
            {
                // Level two holds five-character codes starting with prefix, so "01" returns codes
                // like "01.03" and "01.15", ordered by descricao. LIKE also treats an underscore
                // in prefix as a single-character wildcard.
                lstEstInt = _conexao.Query<classEstruturasMercadorias>("select * from tblEstruturasMercadorias where LENGTH(estrutura) == 5 and estrutura like ? order by descricao",
                    prefix + "%");
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public  bool inserirRegistroLocal()
        {
            try
            {
                List<classEstruturasMercadorias> lstTemp = new List<classEstruturasMercadorias>();

                // Adds one row from estrutura and descricao. The table declares no key, so
                // repeated calls store duplicates.
                _conexao.Query<classEstruturasMercadorias>("insert into tblEstruturasMercadorias(estrutura, descricao) values (?,?)",
                    this.estrutura, this.descricao);
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        //Metodos
        public void listarEstruturasInternas()
        {
            classConfig objClassConfig = new classConfig();
            objClassConfig.obter();

            classComunicacao objComunicacao = new classesAPP.classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            // The fixed date 2000-01-01 is formatted with the invariant culture as "01/01/2000
            // 00:00:00". Slashes then become '~' and the space becomes '-', giving
            // "01~01~2000-00:00:00", so the argument carries no slash or space.
            objComunicacao.listarEstruturasInternas(Convert.ToDateTime("2000-01-01").ToString(CultureInfo.InvariantCulture).Replace('/','~').Replace(' ','-'));
        }

        private void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (e.erro == false)
            {
                // Success passes string.Empty, not null, as the message.
                onClassEstIntCompleted(this, new classesAPP.classEstruturasMercadorias.classEstruturasMercadoriasEventArgs(false, string.Empty, e.objclassRetorno.lstEstInt));
            }
            else
            {
                // Failure passes a null list, so subscribers must check erro first.
                onClassEstIntCompleted(this, new classesAPP.classEstruturasMercadorias.classEstruturasMercadoriasEventArgs(true, e.messageError, null));
            }

        }
    }
}
