/*
 * Defines a Municipio record that carries a nested list of Bairro records, plus the event args
 * that report a fetch of such records. listar sends a branch number to a fresh classComunicacao.
 * On completion, the private handler raises onLstValoresEntregasAPPMunicipios with the returned
 * list, or with the error text and a null list. Subscribe before calling listar, since the handler
 * invokes the event directly.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    /// <summary>
    /// Result of one listar call: the error flag, the error text and the received list, which is
    /// null on failure.
    /// </summary>
    public class classValoresEntregasAPPMunicipiosEventArgs : EventArgs
    {
        private string _strErro = string.Empty;
        private bool _erro;
        private List<classValoresEntregasAPPMunicipios> _objlstValoresEntregasAPPMunicipios;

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


        public List<classValoresEntregasAPPMunicipios> objlstValoresEntregasAPPMunicipios
        {
            get
            {
                return _objlstValoresEntregasAPPMunicipios;
            }

            set
            {
                _objlstValoresEntregasAPPMunicipios = value;
            }
        }

        public classValoresEntregasAPPMunicipiosEventArgs(bool _erro_, string _strErro_, List<classValoresEntregasAPPMunicipios> _objlstValoresEntregasAPPMunicipios_)
        {
            _erro = _erro_;
            _strErro = _strErro_;
            _objlstValoresEntregasAPPMunicipios = _objlstValoresEntregasAPPMunicipios_;
        }
    }

    public class classValoresEntregasAPPMunicipios
    {
        private int _ID;
        private int _filial;
        private string _Municipio;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public int filial
        {
            get { return _filial; }
            set { _filial = value; }
        }

        public string Municipio
        {
            get { return _Municipio; }
            set { _Municipio = value; }
        }

        /// <summary>
        /// Auto-property with no initializer, so it stays null until something assigns it.
        /// </summary>
        public List<classValoresEntregasAPPBairros> Bairros { get; set; }

        private string str_erro = "";

        public string erro
        {
            get { return str_erro; }
        }

        public event EventHandler<classValoresEntregasAPPMunicipiosEventArgs> onLstValoresEntregasAPPMunicipios;

        #region public

        /// <summary>
        /// The parameter _filial hides the field of the same name, so the value passed in is sent,
        /// not this instance's filial property.
        /// </summary>
        public void listar(int _filial)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            objComunicacao.ListarValoresEntregaAppMunicipio(_filial);
        }

        #endregion

        #region private
        /// <summary>
        /// Success forwards e.objclassRetorno.lstValoresEntregasAPPMunicipios with an empty
        /// message. Failure forwards e.messageError and a null list.
        /// </summary>
        private void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onLstValoresEntregasAPPMunicipios(this, new classValoresEntregasAPPMunicipiosEventArgs(
                    false
                    , string.Empty
                    , e.objclassRetorno.lstValoresEntregasAPPMunicipios
                ));
            else
                onLstValoresEntregasAPPMunicipios(this, new classValoresEntregasAPPMunicipiosEventArgs(
                    true
                    , e.messageError
                    , null
                ));
        }

        #endregion
    }
}
