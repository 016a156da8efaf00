/*
 * A date picker made of three Xamarin.Forms pickers for day, month and year, each filled with
 * zero-padded number strings. The min and max bounds decide what each list holds. Changing any
 * bound rebuilds all three lists. The data property joins the three selected strings into a
 * yyyy-MM-dd date to read it, and picks matching padded strings to set it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class starDataPicker : ContentView
    {
        #region variaveis internas
        private Boolean _mostrarComponente = true;
        /// <summary>
        /// Default ranges are days 1 to 31, months 1 to 12, and years 1990 to the current year,
        /// fixed when the control is created.
        /// </summary>
        private Int32 _diaMin = 1, _diaMax = 31,
                      _mesMin = 1, _mesMax = 12, _anoMin = 1990, _anoMax = DateTime.Today.Year;
        private double _opacidade;

        #endregion

        #region propriedades dos componentes

        /// <summary>
        /// One value drives the opacity of all three pickers at once.
        /// </summary>
        public double opacidade { get { return this._opacidade; } set { this._opacidade = value; this.ano.Opacity = value; this.mes.Opacity = value; this.dia.Opacity = value; } }
        public DateTime data
        {
            get
            {
                String dataS = String.Empty;

                dataS = this.ano.SelectedItem.ToString() + "-";
                dataS += this.mes.SelectedItem.ToString() + "-";
                dataS += this.dia.SelectedItem.ToString();
                // Each day is offered for every month, so combinations such as 2023-02-31 fail
                // this check and the getter returns DateTime.MinValue instead of throwing.
                if (DateTime.TryParse(dataS, out DateTime tmp))
                {
                    return DateTime.ParseExact(dataS, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                 return DateTime.MinValue;
            }
            set
            {
                // The D4 and D2 padding matches the strings atualizaPicker puts in the lists, so
                // March is selected as "03" rather than "3".
                this.ano.SelectedItem = value.Year.ToString("D4");
                this.mes.SelectedItem = value.Month.ToString("D2");
                this.dia.SelectedItem = value.Day.ToString("D2");
            }
        }
        public Boolean mostrarComponente
        {
            get { return _mostrarComponente; }
            set
            {
                this._mostrarComponente = value;
                this.stackDatas.IsVisible = this._mostrarComponente;
            }
        }
        
        /// <summary>
        /// Every bound setter rebuilds all three lists and resets each selection to its first
        /// entry, so set bounds before assigning data.
        /// </summary>
        public Int32 diaMin { get => _diaMin; set { _diaMin = value; atualizaPicker(); } }
        public Int32 diaMax { get => _diaMax; set { _diaMax = value; atualizaPicker(); } }
        public Int32 mesMin { get => _mesMin; set { _mesMin = value; atualizaPicker(); } }
        public Int32 mesMax { get => _mesMax; set { _mesMax = value; atualizaPicker(); } }
        public Int32 anoMin { get => _anoMin; set { _anoMin = value; atualizaPicker(); } }
        public Int32 anoMax { get => _anoMax; set { _anoMax = value; atualizaPicker(); } }

        #endregion
        #region construtor

        public starDataPicker()
        {
            InitializeComponent();
            //inicializamos os picker
            this.atualizaPicker();
        }

        #endregion


        #region funçoes internas
        /// <summary>
        /// Each range includes both bounds; for example, mesMin 3 and mesMax 5 give "03", "04" and
        /// "05", with "03" selected.
        /// </summary>
        private void atualizaPicker()
        {
            //dias do mes.
            List<String> ddTmp = new List<String>();
            for (int i = this._diaMin; i <= this._diaMax; i++)
            {
                ddTmp.Add(i.ToString("D2"));
            }

            dia.ItemsSource = ddTmp;
            dia.SelectedIndex = 0;
            ddTmp = null;

            //Meses
            ddTmp = new List<String>();
            for (int i = this._mesMin; i <= this._mesMax; i++)
            {
                ddTmp.Add(i.ToString("D2"));
            }

            mes.ItemsSource = ddTmp;
            mes.SelectedIndex = 0;
            ddTmp = null;

            //Anos
            ddTmp = new List<String>();
            for (int i = this._anoMin; i <= this._anoMax; i++)
            {
                ddTmp.Add(i.ToString("D4"));
            }

            ano.ItemsSource = ddTmp;
            ano.SelectedIndex = 0;
            ddTmp = null;
        }

        #endregion
    }

}
