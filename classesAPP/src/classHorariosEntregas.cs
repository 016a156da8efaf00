/*
 * Keeps delivery and pickup time slots in a local SQLite table and fetches them from the remote
 * API. Every instance works on the shared classModulo.conexaoGeral connection. The local methods
 * return a bool for success and leave the exception text in erro. listaHorariosEntregasAPI hands
 * the request to a new classComunicacao, and that object's completion comes back through
 * ObjComunicacao_onclassComunicacaoCompleted. That handler re-raises it as
 * onClassHorariosEntregasCompleted. The list carried by the event has the type inserirLocal takes,
 * and inserirLocal replaces the whole table with it.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace classesAPP
{
    #region [Entidade]

    [Table("tblHorariosEntregas")]
    public class classHorariosEntregas
    {
        #region [Public]

        /// <summary>
        /// SQLite stores this as its integer value, so retirada is 0 and entrega is 1 in the
        /// metodoHorarios column.
        /// </summary>
        public enum metodo
        {
            retirada,
            entrega
        }

        public metodo metodoHorarios { get; set; }
        public string periodo { get; set; }

        private SQLiteConnection _conexao;
        /// <summary>
        /// Holds the message of the last failed local call. A later success does not clear it, so
        /// read it only after a method returned false.
        /// </summary>
        public string erro
        {
            get { return str_erro; }
        }
        /// <summary>
        /// The handler raises this event without a null check, so a subscriber must be attached
        /// before listaHorariosEntregasAPI completes.
        /// </summary>
        public event EventHandler<classHorariosEntregasEventArgs> onClassHorariosEntregasCompleted;

        #endregion

        private string str_erro = String.Empty;


        public classHorariosEntregas()
        {
            _conexao = classModulo.conexaoGeral;
        }
        /// <summary>
        /// Creates tblHorariosEntregas from the mapped properties if it is absent. Run it before
        /// the other local methods, because their SQL assumes the table exists.
        /// </summary>
        public bool CriarTabela()
        {
            try
            {
                _conexao.CreateTable<classHorariosEntregas>();
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }
        public bool inserirLocal(List<classHorariosEntregas> lstHorariosEntregas)
        {
            try
            {
                // Clears the rows of both methods first, so the table ends up holding exactly the
                // given list, and an empty list leaves it empty. If an insert throws, the rows
                // inserted before it stay and false is returned.
                _conexao.Query<classHorariosEntregas>("delete from tblHorariosEntregas");

                foreach (classHorariosEntregas item in lstHorariosEntregas)
                {
                    // Query runs the statement and its empty result is discarded. The enum binds
                    // as its integer value, which matches the stored column.
                    _conexao.Query<classHorariosEntregas>("Insert into tblHorariosEntregas(periodo, metodoHorarios) values (?,?)", item.periodo, item.metodoHorarios);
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
        /// Replaces the caller's list with the rows of one method. On failure the caller's list is
        /// left as it was passed.
        /// </summary>
        public bool listaLocal(ref List<classHorariosEntregas> lstHorariosEntregas, metodo metodoHorarios)
        {
            try
            {
                lstHorariosEntregas = _conexao.Query<classHorariosEntregas>("select * from tblHorariosEntregas where metodoHorarios = ?", metodoHorarios);


                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }
        public bool deletarHorariosEntregasLocal()
        {
            try
            {
                _conexao.Query<classHorariosEntregas>("delete from tblHorariosEntregas");

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// A true result means only that the query ran; whether rows exist is reported in existe.
        /// existe is left unchanged when the query throws.
        /// </summary>
        public bool existeHorariosEntregasLocais(ref bool existe, metodo metodoHorarios)
        {
            List<classHorariosEntregas> lstHorariosEntregas = new List<classHorariosEntregas>();

            try
            {
                // limit 1 is enough, because only whether any row exists matters.
                lstHorariosEntregas = _conexao.Query<classHorariosEntregas>("select * from tblHorariosEntregas where metodoHorarios = ?  limit 1 ", metodoHorarios);

                if (lstHorariosEntregas.Count > 0)
                {
                    existe = true;
                }
                else
                {
                    existe = false;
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
        /// Returns at once, and the result arrives later through onClassHorariosEntregasCompleted.
        /// filial is passed to classComunicacao unchanged.
        /// </summary>
        public void listaHorariosEntregasAPI(int filial)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            objComunicacao.listaHorariosEntregasAPI(filial);
        }
        void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            // On success the list comes from the response's lstHorariosEntregas. On failure the
            // list is null and the message comes from the communication layer.
            if (!e.erro)
            {
                onClassHorariosEntregasCompleted(this, new classHorariosEntregasEventArgs(false, String.Empty, e.objclassRetorno.lstHorariosEntregas));
            }
            else
            {
                onClassHorariosEntregasCompleted(this, new classHorariosEntregasEventArgs(true, e.messageError, null));
            }
        }

        /// <summary>
        /// Result of a remote call: erro tells whether it failed and messageError gives the reason.
        /// lstHorariosEntregas is null whenever erro is true.
        /// </summary>
        public class classHorariosEntregasEventArgs : System.EventArgs
        {
            private string _strErro = String.Empty;
            private bool _erro;
            private List<classHorariosEntregas> _lstHorariosEntregas;

            public bool erro
            {
                get
                {
                    return _erro;
                }
                set
                {
                    _erro = value;
                }
            }
            public string messageError
            {
                get
                {
                    return _strErro;
                }
                set
                {
                    _strErro = value;
                }
            }
            public List<classHorariosEntregas> lstHorariosEntregas
            {
                get
                {
                    return _lstHorariosEntregas;
                }
                set
                {
                    _lstHorariosEntregas = value;
                }
            }

            public classHorariosEntregasEventArgs(Boolean erro_, String strErro_, List<classHorariosEntregas> _lstHorariosEntregas_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstHorariosEntregas = _lstHorariosEntregas_;
            }
        }
    }

    #endregion
}
