/*
 * Plain chat message record: text, timestamp, a numeric status and a CPF held as an integer.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace classesAPP
{
    #region [Entidade]

    public class classMensagemChat
    {
        public string menssagem { get; set; }
        public DateTime data { get; set; }
        public int status { get; set; }
        public int CPF { get; set; }
    }

    #endregion
}
