/*
 * Holds what the payment popup binds to. Setting Money raises PropertyChanged through
 * OnPropertyChanged, with the property name filled in by CallerMemberName. The payment list and
 * the selected entry are plain auto-properties that raise no notification, so the view only sees
 * the values they hold when it reads them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using classesAPP;

namespace lorviZo.ViewModel
{
    /// <summary>
    /// BindingContext of popUpFormasPagamentos: Money is the "Troco Para" amount typed in the
    /// entry (through the CurrencyConverter).
    /// </summary>
    public class FormasDePagamentosModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private decimal _money;
        public decimal Money
        {
            get { return _money; }
            set
            {
                // An equal value returns here, so a two-way binding that writes back the same
                // amount raises no second event.
                if (_money == value) return;
                _money = value;
                OnPropertyChanged();
            }
        }

        public List<classFormasPagamentosApp> classFormasPagamentosApp { get; set; }

        public classFormasPagamentosApp objFormasPagamentoAppSelecionado { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
