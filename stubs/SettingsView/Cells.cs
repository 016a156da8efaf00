// Stand-in for AiForms SettingsView (not served here): the cells alterarCadastroOtimizado uses.
// Each one's control is bound to the cell's own properties, so what the code sets is shown and what
// is typed or picked comes back into the cell.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// A title and an Entry editing ValueText.
    /// </summary>
    public class EntryCell : CellBase
    {
        public static readonly BindableProperty ValueTextProperty =
            BindableProperty.Create(nameof(ValueText), typeof(string), typeof(EntryCell), default(string), BindingMode.TwoWay);
        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(EntryCell), Keyboard.Default);
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(EntryCell), int.MaxValue);
        public static readonly BindableProperty IsPasswordProperty =
            BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(EntryCell), false);

        public string ValueText { get => (string)GetValue(ValueTextProperty); set => SetValue(ValueTextProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }

        public EntryCell()
        {
            var entrada = new Entry();
            entrada.SetBinding(Entry.TextProperty, Ligar(ValueTextProperty));
            entrada.SetBinding(InputView.KeyboardProperty, Ligar(KeyboardProperty));
            entrada.SetBinding(InputView.MaxLengthProperty, Ligar(MaxLengthProperty));
            entrada.SetBinding(Entry.IsPasswordProperty, Ligar(IsPasswordProperty));
            // In this stub the Entry's placeholder is the cell's Title. AiForms' EntryCell has a
            // Placeholder property of its own for that text.
            entrada.SetBinding(Entry.PlaceholderProperty, Ligar(TitleProperty));
            Montar(entrada);
        }
    }

    /// <summary>
    /// A title and a DatePicker editing Date.
    /// </summary>
    public class DatePickerCell : CellBase
    {
        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(DatePickerCell), DateTime.Today, BindingMode.TwoWay);
        public static readonly BindableProperty MinimumDateProperty =
            BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(DatePickerCell), new DateTime(1900, 1, 1));
        public static readonly BindableProperty MaximumDateProperty =
            BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(DatePickerCell), new DateTime(2100, 12, 31));
        public static readonly BindableProperty FormatProperty =
            BindableProperty.Create(nameof(Format), typeof(string), typeof(DatePickerCell), "d");

        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
        public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }
        public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }

        public DatePickerCell()
        {
            var data = new DatePicker();
            // The limits go first, so the picker never clamps the date to its own defaults.
            data.SetBinding(DatePicker.MinimumDateProperty, Ligar(MinimumDateProperty));
            data.SetBinding(DatePicker.MaximumDateProperty, Ligar(MaximumDateProperty));
            data.SetBinding(DatePicker.FormatProperty, Ligar(FormatProperty));
            data.SetBinding(DatePicker.DateProperty, Ligar(DateProperty));
            Montar(data);
        }
    }

    /// <summary>
    /// A Button showing the Title that runs Command.
    /// </summary>
    public class ButtonCell : CellBase
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ButtonCell));
        /// <summary>
        /// TitleAlignment is only stored here and is never bound to the Button, so setting it
        /// changes nothing on screen. AiForms' ButtonCell uses it to align the title text.
        /// </summary>
        public static readonly BindableProperty TitleAlignmentProperty =
            BindableProperty.Create(nameof(TitleAlignment), typeof(TextAlignment), typeof(ButtonCell), TextAlignment.Start);

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public TextAlignment TitleAlignment { get => (TextAlignment)GetValue(TitleAlignmentProperty); set => SetValue(TitleAlignmentProperty, value); }

        public ButtonCell()
        {
            var botao = new Button();
            botao.SetBinding(Button.TextProperty, Ligar(TitleProperty));
            botao.SetBinding(Button.TextColorProperty, Ligar(TitleColorProperty));
            botao.SetBinding(VisualElement.BackgroundColorProperty, Ligar(BackgroundColorProperty));
            botao.SetBinding(Button.CommandProperty, Ligar(CommandProperty));
            Montar(new StackLayout { Children = { botao } }, botao);
        }
    }

    /// <summary>
    /// A title and a Picker over ItemsSource. SelectedItems holds the chosen item (the first one is
    /// shown); picking another makes SelectedItems a new list with it.
    /// </summary>
    public class PickerCell : CellBase
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(PickerCell),
                propertyChanged: (b, o, n) => ((PickerCell)b).Mostrar());
        public static readonly BindableProperty SelectedItemsProperty =
            BindableProperty.Create(nameof(SelectedItems), typeof(IList), typeof(PickerCell), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((PickerCell)b).Mostrar());
        public static readonly BindableProperty MaxSelectedNumberProperty =
            BindableProperty.Create(nameof(MaxSelectedNumber), typeof(int), typeof(PickerCell), 0);

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public IList SelectedItems { get => (IList)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
        /// <summary>Kept as the XAML sets it; the picker here always chooses one item.</summary>
        public int MaxSelectedNumber { get => (int)GetValue(MaxSelectedNumberProperty); set => SetValue(MaxSelectedNumberProperty, value); }

        /// <summary>
        /// A plain Picker stands in for the selection here, so only one item can be picked.
        /// AiForms' PickerCell instead opens a separate list page for choosing.
        /// </summary>
        private readonly Picker seletor = new Picker();
        private bool mostrando;

        public PickerCell()
        {
            seletor.SetBinding(Picker.TitleProperty, Ligar(TitleProperty));
            seletor.SelectedIndexChanged += Seletor_SelectedIndexChanged;
            Montar(seletor);
        }

        private void Mostrar()
        {
            mostrando = true;
            try
            {
                if (!ReferenceEquals(seletor.ItemsSource, ItemsSource))
                    seletor.ItemsSource = ItemsSource;
                var lista = ItemsSource;
                var selecionados = SelectedItems;
                seletor.SelectedIndex = lista != null && selecionados != null && selecionados.Count > 0
                    ? lista.IndexOf(selecionados[0])
                    : -1;
            }
            finally
            {
                mostrando = false;
            }
        }

        private void Seletor_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mostrando || seletor.SelectedIndex < 0)
                return;
            SelectedItems = new List<object> { seletor.SelectedItem };
        }
    }
}
