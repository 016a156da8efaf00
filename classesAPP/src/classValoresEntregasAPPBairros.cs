/*
 * Plain data record for one Bairro entry: an ID, a cd_municipio, the Bairro name and a decimal
 * valor. Lists of these hang off classValoresEntregasAPPMunicipios.Bairros, and the class has no
 * behaviour beyond its properties.
 */
namespace classesAPP
{
    public class classValoresEntregasAPPBairros
    {
        private int _ID;
        private int _cd_municipio;
        private string _Bairro;
        private decimal _valor;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public int cd_municipio
        {
            get { return _cd_municipio; }
            set { _cd_municipio = value; }
        }

        public string Bairro
        {
            get { return _Bairro; }
            set { _Bairro = value; }
        }

        public decimal valor
        {
            get { return _valor; }
            set { _valor = value; }
        }

        private string str_erro = "";

        public string erro
        {
            get { return str_erro; }
        }

    }
}
