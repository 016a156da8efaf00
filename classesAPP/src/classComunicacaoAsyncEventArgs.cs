/*
 * Carries the outcome of a classComunicacao request: an error flag, the technical message, an
 * optional friendly message and the classRetorno whose lists and objects the calling classes read.
 */
using System;

namespace classesAPP
{
    public class classComunicacaoAsyncEventArgs : EventArgs
    {
        private bool _erro;

        private String _strErro = String.Empty;
        private String _strErroAmigavel = String.Empty;

        private classRetorno _objRetorno;

        public bool erro { get => _erro; set => _erro = value; }

        public String messageError { get => _strErro; set => _strErro = value; }

        public String mensagemErroAmigavel { get => _strErroAmigavel; set => _strErroAmigavel = value; }

        public classRetorno objclassRetorno { get => _objRetorno; set => _objRetorno = value; }
        /// <summary>
        /// Leaves mensagemErroAmigavel as an empty string.
        /// </summary>
        public classComunicacaoAsyncEventArgs(bool erro_, string strErro_, classRetorno objRetorno_)
        {
            _erro = erro_;
            _strErro = strErro_;
            _objRetorno = objRetorno_;
        }
        /// <summary>
        /// Used when a message for the end user is also available.
        /// </summary>
        public classComunicacaoAsyncEventArgs(bool erro_, string strErro_, classRetorno objRetorno_, String _strErroAmigavel_)
        {
            _erro = erro_;
            _strErro = strErro_;
            _objRetorno = objRetorno_;
            _strErroAmigavel = _strErroAmigavel_;
        }
    }





}
