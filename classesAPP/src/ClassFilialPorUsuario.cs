/*
 * Holds a user code and a filial pairing with an Id and an error text that starts empty.
 */
namespace classesAPP
{
    public class classFilialPorUsuario
    {        
        public int Id { get; set; }
        public int cd_usuario { get; set; }
        public int filial { get; set; }
        public string erro { get { return str_erro; } }

        private string str_erro = string.Empty;
    }


}
