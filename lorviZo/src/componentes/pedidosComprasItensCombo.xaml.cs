/*
 * Shows one or two merchandise items side by side as a single combo view. The constructor stores
 * both merchandise objects and the width, then builds a pedidosComprasItens child for each
 * non-null merchandise inside stckCombo. Each child's shop-init, cart-change and image-selection
 * events are forwarded through this view's own events, so a page subscribes once per combo and not
 * per item.
 */
using System;
using classesAPP;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class pedidosComprasItensCombo : ContentView
    {
        /* app disparada com click na página e passaou a imagem clicada */
        public event EventHandler<classMercadorias> onImgSelected;

        /* mercadoria 1 e 2 que estão no combo */
        classMercadorias _objMecadoria1;
        classMercadorias _objMecadoria2;

        /* tamanho disponível padrão */
        double _width;

        /* eventos para shopcard */
        public event EventHandler onInitShop;
        public event EventHandler onCarrinhoChanged;
        

        public pedidosComprasItensCombo(classMercadorias objMecadoria1, classMercadorias objMecadoria2, double width)
		{
			// This must run before inicializarItem, because stckCombo is created by the XAML and
			// children are added to it there.
			InitializeComponent ();
		
            _objMecadoria1 = objMecadoria1;
            _objMecadoria2 = objMecadoria2;
            _width = width;

            inicializarItem();
        }

        void inicializarItem()
        {
            // The first merchandise is added without a null check; both children get the same
            // width.
            pedidosComprasItens objItem1 = new pedidosComprasItens(_objMecadoria1, _width);
            objItem1.onInitShop += Obj_onInitShop;
            objItem1.onCarrinhoChanged += Obj_onCarrinhoChanged;
            objItem1.onImgSelected += Obj_onImgSelected;

            stckCombo.Children.Add(objItem1);

            // A null second merchandise yields a combo with one child.
            if (_objMecadoria2 != null)
            {
                pedidosComprasItens objItem2 = new pedidosComprasItens(_objMecadoria2, _width);
                objItem2.onInitShop += Obj_onInitShop;
                objItem2.onCarrinhoChanged += Obj_onCarrinhoChanged;
                objItem2.onImgSelected += Obj_onImgSelected;
                stckCombo.Children.Add(objItem2);
            }

            
        }

        #region EVENTOS SHOPCARD

        private void Obj_onImgSelected(object sender, classMercadorias e)
        {
            // The event is re-raised with the combo as sender, so subscribers see the combo
            // instead of the inner item.
            onImgSelected(this, e);
        }

        private void Obj_onCarrinhoChanged(object sender, EventArgs e)
        {
            // The child's EventArgs are not passed on; null is sent instead, as in Obj_onInitShop.
            onCarrinhoChanged(this, null);
        }

        private void Obj_onInitShop(object sender, EventArgs e)
        {
            onInitShop(this, null);
        }

        #endregion
    }
}
