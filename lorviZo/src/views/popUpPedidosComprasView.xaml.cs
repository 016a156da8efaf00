/*
 * A popup page that shows a fixed three-entry action menu for one purchase order and reports the
 * chosen entry to subscribers. The caller assigns objPedidosCompras, which also sets the header
 * label text. Tapping a row raises OnItemSelecionado with that menu item and the order, then
 * clears the selection. Tapping outside the popup closes it and resets popAtivado.
 */
using System;
using System.Collections.Generic;
using classesAPP;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpPedidosComprasView : PopupPage
    {
        /// <summary>
        /// Within this page, only OnBackgroundClicked changes this flag, and it only sets it to
        /// false; callers set and read it through popAtivado.
        /// </summary>
        bool _lctPopAtivado = false;
        public bool popAtivado
        {
            get => _lctPopAtivado;
            set => _lctPopAtivado = value;
        }
        
        public event EventHandler<onItemSelecionadoEventArgs> OnItemSelecionado;

        classPedidosComprasApp _objPedidosCompras;
        public classPedidosComprasApp objPedidosCompras
        {
            get => _objPedidosCompras;
            set { 
                _objPedidosCompras = value;
                // The value must be non-null, because its titulo is copied straight into the
                // header label.
                lblLista.Text = value.titulo;
            }
        }
        
        /// <summary>
        /// Carries the tapped menu item together with the order the popup was showing.
        /// </summary>
        public class onItemSelecionadoEventArgs : EventArgs
        {
            private classMenuItens _objMenuItem;
            private classPedidosComprasApp _objPedidosCompras;

            public classMenuItens objMenuItem
            {
                get => _objMenuItem;
                set => _objMenuItem = value;
            }
            
            public classPedidosComprasApp objPedidosCompras
            {
                get => _objPedidosCompras;
                set => _objPedidosCompras = value;
            }

            public onItemSelecionadoEventArgs(classMenuItens objMenuItem, classPedidosComprasApp _objPedidosCompras_)
            {
                _objMenuItem = objMenuItem;
                _objPedidosCompras = _objPedidosCompras_;
            }

        }

        protected override bool OnBackgroundClicked()
        {
            
            _lctPopAtivado = false;
            PopupNavigation.Instance.PopAsync(true);
            
            // Returning false keeps the plugin from closing the page itself, since it was already
            // popped above.
            return false;
        }
        
        public popUpPedidosComprasView()
        {
            InitializeComponent();

            // The Ids are 0, 2 and 3, and handlers can tell the actions apart by them.
            var view = new List<classesAPP.classMenuItens> {
                new classesAPP.classMenuItens
                {
                    Id = 0,
                    Title = "Mercadorias",
                    icone = "verMenuIcon.png"
                },
                new classesAPP.classMenuItens
                {
                    Id = 2,
                    Title = "Editar",
                    icone = "editarMenuIcon.png"
                },
                new classesAPP.classMenuItens
                {
                    Id = 3,
                    Title = "Deletar",
                    icone = "deletarMenuIcon.png"
                },
            };

            ListViewMenu.ItemsSource = view;
        }

        public void ListViewMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            
            // Clearing SelectedItem below fires ItemSelected again with null. This check skips
            // that second call, and the clearing lets the same row be tapped again.
            if (((ListView)sender).SelectedItem != null)
            {
                
                OnItemSelecionado(this, new onItemSelecionadoEventArgs(((classMenuItens)e.SelectedItem), objPedidosCompras));
                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
