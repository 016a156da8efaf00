/*
 * Checkout page that shows the cart subtotal and lets the user choose delivery or pickup. When the
 * page is built, it loads the default branch's minimum order values into two fields and sums the
 * locally stored cart. Each choice handler then checks the cart against that method's minimum,
 * confirms that time slots exist for that method, and opens the next page as a modal. Both the
 * close tap and the hardware back button pop this modal.
 */
using classesAPP;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using System.Globalization;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppCheckOutView : ContentPage
    {
        

        /// <summary>
        /// Set by ref in iniciarDados and read by the tap handlers; they keep the decimal default
        /// of 0 until that call assigns them.
        /// </summary>
        decimal _valorMinimoEntrega;
        decimal _valorMinimoRetirada;
        public pedidosComprasAppCheckOutView()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);

            iniciarDados();
        }

        void iniciarDados()
        {
            classCarrinhoCompras carCompraRetorno = new classCarrinhoCompras();
            List<classCarrinhoCompras> ListCarCompra = new List<classCarrinhoCompras>();
            Decimal valorTotal = 0;
            classConfig clasConfig = new classConfig();
            clasConfig.obter();

            classFiliais clasFiliais = new classFiliais() { filial = clasConfig.filialDefault };
            // This must run during construction so both minimums are set before either choice can
            // be tapped.
            clasFiliais.obterValoresMinimosApp(clasFiliais.filial, ref _valorMinimoRetirada, ref _valorMinimoEntrega);

            carCompraRetorno.listarRegistrosLocal(ref ListCarCompra);

            foreach (var item in ListCarCompra)
            {
                // The subtotal is the sum of quantity times unit value. For example, 2 × 5.50 plus
                // 1 × 3.00 gives 14.00, shown as "R$ 14,00" in pt-BR format. An empty cart shows
                // "R$ 0,00".
                valorTotal += (item.quantidade * item.valor);
            }

            lblValorCompra.Text = "R$ " + valorTotal.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
            // No delivery fee is known at this point, so the total label only adds the fee as
            // text.
            lblValorTotal.Text = "R$ " + valorTotal.ToString("N2", new CultureInfo("pt-BR").NumberFormat) + " + taxa de entrega";
        }



        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        private async void TapGestureRecognizer_EscolhaEntrega(object sender, EventArgs e)
        {
            try
            {
               
                classCarrinhoCompras clasCarComp = new classCarrinhoCompras();

                // The cart object runs its own comparison; the total computed in iniciarDados is
                // not passed in.
                if (!clasCarComp.comparaValorMinimo(_valorMinimoEntrega))
                {
                    await DisplayAlert("Loja Modelo", string.Format("O valor total da compra não atingiu o valor Mínimo de R$ {0} para Entrega", _valorMinimoEntrega.ToString("N2", new CultureInfo("pt-BR").NumberFormat)), "OK");

                    return;
                }


                // The pulse animation plays only once the minimum check has passed.
                await frameCar.ScaleTo(1.2, 100);
                await frameCar.ScaleTo(1, 100);

                classHorariosEntregas clsHorariosEntregasComprasLocal = new classHorariosEntregas();
                bool existeHorarios = false;
                // The flag starts as false and is only changed through the ref argument, so it
                // stays false unless the call sets it.
                clsHorariosEntregasComprasLocal.existeHorariosEntregasLocais(ref existeHorarios, classHorariosEntregas.metodo.entrega);

                if (!existeHorarios)
                {
                    await DisplayAlert("Loja Modelo", "Ops! Parece que todos os horários para entrega estão lotados! Tente finalizar sua compra mais tarde!", "OK");
                    return;
                }

                pedidosComprasAppEntregaView pedidosComprasAppEntregaView = new pedidosComprasAppEntregaView();
                // Delivery opens its own page next, while pickup goes straight to the time-slot
                // page.
                await Navigation.PushModalAsync(pedidosComprasAppEntregaView);
            }
            catch (Exception ex)
            {
                // Every exception in this async void handler becomes an alert, so none escapes the
                // event.
                await DisplayAlert("Loja Modelo", ex.Message, "OK");
            }
        }

        private async void TapGestureRecognizer_EscolhaRetirada(object sender, EventArgs e)
        {
            try
            {
                classCarrinhoCompras clasCarComp = new classCarrinhoCompras();
              
                // Pickup uses its own minimum, which can differ from the delivery minimum.
                if (!clasCarComp.comparaValorMinimo(_valorMinimoRetirada))
                {
                    await DisplayAlert("Aviso", string.Format("O valor total da compra não atingiu o valor Mínimo de R$ {0} para Retirada", _valorMinimoRetirada.ToString("N2", new CultureInfo("pt-BR").NumberFormat)), "OK");

                    return;
                }

                await frameShop.ScaleTo(1.2, 100);
                await frameShop.ScaleTo(1, 100);

                classHorariosEntregas clsHorariosEntregasComprasLocal = new classHorariosEntregas();
                bool existeHorarios = false;
                clsHorariosEntregasComprasLocal.existeHorariosEntregasLocais(ref existeHorarios, classHorariosEntregas.metodo.retirada);

                if (!existeHorarios)
                {
                    await DisplayAlert("Loja Modelo", "Ops! Parece que todos os horários para retirada estão lotados! Tente finalizar sua compra mais tarde!", "OK");
                    return;
                }



                pedidosComprasAppHorariosEntregasView pedidosComprasAppHorariosEntregasView = new pedidosComprasAppHorariosEntregasView();
                await Navigation.PushModalAsync(pedidosComprasAppHorariosEntregasView);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Loja Modelo", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Returning true takes over the hardware back press, so this page pops itself the same way
        /// the close tap does.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            return true;
        }
    }
}
