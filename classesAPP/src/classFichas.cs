/*
 * Holds a code value and defines the completion event and argument type for lists of classFichas.
 * The private handler converts a classComunicacao result into classFichasListEventArgs and raises
 * onClassFichasListCompleted. That argument carries lstFichas on success, or messageError and a
 * null list on failure.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    public class classFichas
    {
        // variaveis
        private Int32 _codigo;

        public event EventHandler<classFichasListEventArgs> onClassFichasListCompleted;

        #region "Functions"

        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (e.erro == false)
            {
                // On success string.Empty is reported as the message.
                onClassFichasListCompleted(this, new classesAPP.classFichas.classFichasListEventArgs(false, string.Empty, e.objclassRetorno.lstFichas));
            }
            else
            {
                // On failure subscribers get a null list, so check erro before reading lstFichas.
                onClassFichasListCompleted(this, new classesAPP.classFichas.classFichasListEventArgs(true, e.messageError, null));
            }
        }

        #endregion

        #region "Propriedades"
        public Int32 codigo
        {
            get { return _codigo; }
            set { _codigo = value; }
        }

        #endregion

        /// <summary>
        /// The same instance reaches every subscriber, and its properties can be reassigned.
        /// </summary>
        public class classFichasListEventArgs : System.EventArgs
        {
            private bool _erro;
            private List<classFichas> _lstFichas;
            String _strErro = String.Empty;

            public classFichasListEventArgs(bool erro_, String strErro_, List<classFichas> _lstclassFichas_)
            {
                this._erro = erro_;
                this._strErro = strErro_;
                this._lstFichas = _lstclassFichas_;

            }

            public bool erro { get { return _erro; } set { _erro = value; } }

            public String messageError { get { return _strErro; } set { _strErro = value; } }

            public List<classFichas> lstFichas { get { return _lstFichas; } set { _lstFichas = value; } }
        }
    }
}
