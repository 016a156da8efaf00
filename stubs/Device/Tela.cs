// The screen as text: walks the visual tree of the top page (and the open drawer) and lists what a
// user sees and can touch. Commands find their targets in the same list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    internal enum Tipo { Texto, Imagem, Campo, Data, Botao, Tocavel, Chave, Seletor, Barra, Lista, Linha, Secao }

    /// <summary>One thing on the screen: its kind, its element, its name and the texts to find it by.</summary>
    internal sealed class Coisa
    {
        public Tipo Tipo;
        public Element Elemento;
        public TapGestureRecognizer Toque;
        public string Nome;
        public string Texto;
        public readonly List<string> Internos = new List<string>();
        public int Nivel;
        public int Repeticao; // #n when another thing is shown under the same name or text
        // list rows
        public int Numero;
        public ListView Lista;
        public ItemsView Itens;
        public Cell Celula;
        public object Item;
        public int Grupo = -1, Indice;

        public string Chave => Nome ?? Texto ?? string.Join(" | ", Internos);

        public bool Interativo => Tipo != Tipo.Texto && Tipo != Tipo.Imagem && Tipo != Tipo.Secao;
    }

    public sealed partial class Telefone
    {
        private readonly ConditionalWeakTable<Cell, object> celulasVistas = new ConditionalWeakTable<Cell, object>();
        private readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> vistasDeItens =
            new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        /// <summary>The screen as text: the open drawer, the top page, its toolbar, and a waiting dialog.</summary>
        public string Tela()
        {
            for (int volta = 0; ; volta++)
            {
                var leitor = new Leitor(this);
                var texto = leitor.Ler();
                if (!leitor.CelulasNovas || volta == 3)
                    return texto;
                Bombear(); // rows that came on screen got ItemAppearing: let their handlers run
            }
        }

        internal List<Coisa> Coisas()
        {
            var leitor = new Leitor(this);
            leitor.Ler();
            return leitor.Coisas;
        }

        private sealed class Leitor
        {
            private readonly Telefone telefone;
            private readonly Dictionary<object, string> nomes = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            private readonly HashSet<object> escopos = new HashSet<object>(ReferenceEqualityComparer.Instance);
            private readonly StringBuilder saida = new StringBuilder();
            private int linhas;
            private string nomeDaCelula;
            private List<string> textosDaLinha;
            private List<string> imagensDaLinha;
            public readonly List<Coisa> Coisas = new List<Coisa>();
            public bool CelulasNovas;

            public Leitor(Telefone telefone) => this.telefone = telefone;

            public string Ler()
            {
                var partes = new List<(string cabecalho, int inicio)>();
                var gaveta = telefone.GavetaAberta();
                if (gaveta != null)
                {
                    Escopo(gaveta);
                    partes.Add(($"=== gaveta {gaveta.Flyout?.Title} ===", Coisas.Count));
                    Andar(gaveta.Flyout, 0);
                }
                var topo = telefone.PaginaNoTopo;
                if (topo != null)
                {
                    foreach (var pagina in telefone.CadeiaDoTopo())
                        Escopo(pagina);
                    Escopo(topo);
                    string tipo = topo.GetType().Name + (Nome(topo) != null ? " " + Nome(topo) : "");
                    string titulo = topo is PopupPage ? $"=== popup {tipo} ==="
                        : string.IsNullOrEmpty(topo.Title) ? $"=== {tipo} ==="
                        : $"=== {topo.Title} ({tipo}) ===";
                    partes.Add((titulo, Coisas.Count));
                    if (!(topo is PopupPage))
                        foreach (var pagina in telefone.CadeiaDoTopo())
                            foreach (var item in pagina.ToolbarItems)
                                Barra(item);
                    Andar(topo, 0);
                }
                Numerar();
                int parte = 0;
                for (int i = 0; i <= Coisas.Count; i++)
                {
                    while (parte < partes.Count && partes[parte].inicio == i)
                        saida.AppendLine(partes[parte++].cabecalho);
                    if (i < Coisas.Count)
                        saida.AppendLine(Mostrar(Coisas[i]));
                }
                if (telefone.Dialogo != null)
                    saida.AppendLine(">>> " + telefone.Dialogo);
                return saida.ToString();
            }

            // ---- the walk ----

            private void Andar(Element e, int nivel)
            {
                if (e == null)
                    return;
                if (e is VisualElement ve && !ve.IsVisible)
                    return;
                Escopo(e);
                switch (e)
                {
                    case ListView lista:
                        AndarLista(lista, nivel);
                        return;
                    case ItemsView itens:
                        AndarItens(itens, nivel);
                        return;
                    case TableView tabela:
                        AndarTabela(tabela, nivel);
                        return;
                    case Label rotulo:
                        AndarRotulo(rotulo, nivel);
                        return;
                    case Button botao:
                        var b = Nova(Tipo.Botao, botao, nivel);
                        b.Texto = botao.Text;
                        if (string.IsNullOrEmpty(b.Texto))
                            b.Texto = Arquivo(botao.ImageSource);
                        return;
                    case ImageButton imagemBotao:
                        Nova(Tipo.Botao, imagemBotao, nivel).Texto = Arquivo(imagemBotao.Source);
                        return;
                    case Entry _:
                    case Editor _:
                    case SearchBar _:
                        var campo = Nova(Tipo.Campo, e, nivel);
                        campo.Texto = ((InputView)e).Placeholder;
                        return;
                    case DatePicker data:
                        Nova(Tipo.Data, data, nivel);
                        return;
                    case Picker seletor:
                        Nova(Tipo.Seletor, seletor, nivel).Texto = seletor.Title;
                        return;
                    case Switch _:
                    case CheckBox _:
                        Nova(Tipo.Chave, e, nivel);
                        return;
                    case Image imagem:
                        var toque = Toque(imagem);
                        if (toque == null && textosDaLinha != null && imagensDaLinha != null)
                            imagensDaLinha.Add(Arquivo(imagem.Source));
                        if (toque != null || Nome(imagem) != null)
                        {
                            var img = Nova(toque != null ? Tipo.Tocavel : Tipo.Imagem, imagem, nivel);
                            img.Toque = toque;
                            img.Texto = Arquivo(imagem.Source);
                        }
                        return;
                }
                var tocavel = e is View v ? Toque(v) : null;
                if (tocavel != null)
                {
                    var c = Nova(Tipo.Tocavel, e, nivel);
                    c.Toque = tocavel;
                    int antes = Coisas.Count;
                    var textos = textosDaLinha;
                    textosDaLinha = c.Internos;
                    foreach (var filho in Filhos(e))
                        Andar(filho, nivel + 1);
                    textosDaLinha = textos;
                    textos?.AddRange(c.Internos);
                    return;
                }
                foreach (var filho in Filhos(e))
                    Andar(filho, nivel);
            }

            private static IEnumerable<Element> Filhos(Element e)
            {
                switch (e)
                {
                    case ContentPage pagina:
                        return new Element[] { pagina.Content };
                    case ScrollView rolagem:
                        return new Element[] { rolagem.Content };
                    case ContentView conteudo:
                        return new Element[] { conteudo.Content };
                    case Layout<View> layout:
                        return layout.Children;
                    default:
                        return ((IElementController)e).LogicalChildren.Where(f => !(f is Page));
                }
            }

            private void AndarRotulo(Label rotulo, int nivel)
            {
                string texto = rotulo.FormattedText != null
                    ? string.Concat(rotulo.FormattedText.Spans.Select(s => s.Text))
                    : rotulo.Text;
                var toque = Toque(rotulo);
                if (toque != null)
                {
                    var t = Nova(Tipo.Tocavel, rotulo, nivel);
                    t.Toque = toque;
                    t.Texto = texto;
                    textosDaLinha?.Add(texto);
                }
                else if (!string.IsNullOrWhiteSpace(texto))
                {
                    if (textosDaLinha != null)
                        textosDaLinha.Add(texto.Trim());
                    else
                        Nova(Tipo.Texto, rotulo, nivel).Texto = texto;
                }
                if (rotulo.FormattedText != null)
                    foreach (var span in rotulo.FormattedText.Spans)
                    {
                        var toqueSpan = span.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                        if (toqueSpan == null)
                            continue;
                        var s = Nova(Tipo.Tocavel, rotulo, nivel + 1);
                        s.Toque = toqueSpan;
                        s.Texto = span.Text;
                        s.Nome = null;
                    }
            }

            private void AndarLista(ListView lista, int nivel)
            {
                Nova(Tipo.Lista, lista, nivel);
                // Only a header or footer that is itself a View is shown; a data object meant for
                // HeaderTemplate or FooterTemplate, which a phone renders, is skipped.
                if (lista.Header is View cabecalho)
                    Andar(cabecalho, nivel + 1);
                var itens = ((ITemplatedItemsView<Cell>)lista).TemplatedItems;
                // Group headers are not shown, only the rows of each group, although a phone draws
                // a header for every group.
                if (lista.IsGroupingEnabled)
                {
                    for (int g = 0; g < itens.Count; g++)
                    {
                        var grupo = itens.GetGroup(g);
                        for (int i = 0; i < grupo.Count; i++)
                            Linha(lista, grupo[i], g, i, nivel + 1);
                    }
                }
                else
                {
                    for (int i = 0; i < itens.Count; i++)
                        Linha(lista, itens[i], -1, i, nivel + 1);
                }
                if (lista.Footer is View rodape)
                    Andar(rodape, nivel + 1);
            }

            private void Linha(ListView lista, Cell celula, int grupo, int indice, int nivel)
            {
                if (!telefone.celulasVistas.TryGetValue(celula, out _))
                {
                    telefone.celulasVistas.Add(celula, null);
                    // Unlike a phone, every row gets Appearing on the first read, not just the
                    // rows scrolled into view, and no row ever gets Disappearing.
                    celula.SendAppearing(); // as a platform renderer does: the cell's Appearing, then the list's ItemAppearing
                    CelulasNovas = true;
                }
                var linha = Nova(Tipo.Linha, celula, nivel);
                linha.Nome = null;
                linha.Numero = ++linhas;
                linha.Lista = lista;
                linha.Celula = celula;
                linha.Item = celula.BindingContext;
                linha.Grupo = grupo;
                linha.Indice = indice;
                Celula(celula, linha.Internos, nivel + 1);
            }

            private void AndarItens(ItemsView itens, int nivel)
            {
                Nova(Tipo.Lista, itens, nivel);
                var vistas = telefone.vistasDeItens.GetValue(itens, _ => new Dictionary<object, View>());
                int indice = 0;
                object atual = (itens as CarouselView)?.CurrentItem;
                // A null or empty ItemsSource yields just the list line: the EmptyView a
                // CollectionView would show, like any Header or Footer, is not walked.
                foreach (var item in itens.ItemsSource ?? Array.Empty<object>())
                {
                    if (!vistas.TryGetValue(item, out var vista))
                    {
                        var modelo = itens.ItemTemplate is DataTemplateSelector seletor
                            ? seletor.SelectTemplate(item, itens) : itens.ItemTemplate;
                        // Each item's view is built once and kept as long as the ItemsView lives,
                        // so all items get views at once and nothing is virtualized or recycled as
                        // on a phone.
                        vista = modelo?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                        vista.BindingContext = item;
                        vista.Parent = itens;
                        vistas[item] = vista;
                    }
                    var linha = Nova(Tipo.Linha, vista, nivel + 1);
                    linha.Nome = null;
                    linha.Numero = ++linhas;
                    linha.Itens = itens;
                    linha.Item = item;
                    linha.Indice = indice++;
                    if (atual != null && Equals(item, atual))
                        linha.Texto = "*";
                    Dentro(vista, linha.Internos, nivel + 2);
                }
            }

            private void AndarTabela(TableView tabela, int nivel)
            {
                foreach (var secao in tabela.Root)
                {
                    if (!string.IsNullOrEmpty(secao.Title))
                        Nova(Tipo.Secao, tabela, nivel).Texto = secao.Title;
                    foreach (var celula in secao)
                    {
                        Escopo(celula);
                        nomeDaCelula = Nome(celula);
                        Celula(celula, null, nivel + 1);
                        nomeDaCelula = null;
                    }
                }
            }

            /// <summary>A cell's content: its texts go to <paramref name="textos"/> (a row) or on screen.</summary>
            private void Celula(Cell celula, List<string> textos, int nivel)
            {
                Escopo(celula);
                switch (celula)
                {
                    case ViewCell vc:
                        Escopo(vc.View);
                        Dentro(vc.View, textos, nivel);
                        break;
                    case TextCell tc:
                        foreach (var t in new[] { tc.Text, tc.Detail }.Where(t => !string.IsNullOrEmpty(t)))
                            if (textos != null) textos.Add(t); else Nova(Tipo.Texto, tc, nivel).Texto = t;
                        break;
                    case SwitchCell sc:
                        textos?.Add(sc.Text);
                        Nova(Tipo.Chave, sc, nivel).Texto = sc.Text;
                        break;
                    case EntryCell ec:
                        var campo = Nova(Tipo.Campo, ec, nivel);
                        campo.Texto = ec.Label ?? ec.Placeholder;
                        break;
                }
            }

            /// <summary>Walks a cell's or item's view; a row with no text shows its images' files.</summary>
            private void Dentro(View vista, List<string> textos, int nivel)
            {
                var antes = (textosDaLinha, imagensDaLinha);
                textosDaLinha = textos;
                imagensDaLinha = textos != null ? new List<string>() : null;
                Andar(vista, nivel);
                if (textos != null && textos.Count == 0)
                    textos.AddRange(imagensDaLinha.Where(i => i != null));
                (textosDaLinha, imagensDaLinha) = antes;
            }

            private void Barra(ToolbarItem item)
            {
                Escopo(item);
                var b = Nova(Tipo.Barra, item, 0);
                b.Texto = string.IsNullOrEmpty(item.Text) ? Arquivo(item.IconImageSource) : item.Text;
            }

            // ---- names ----

            private Coisa Nova(Tipo tipo, Element elemento, int nivel)
            {
                var coisa = new Coisa { Tipo = tipo, Elemento = elemento, Nivel = nivel, Nome = Nome(elemento) };
                if (coisa.Nome == null && nomeDaCelula != null && coisa.Interativo)
                {
                    coisa.Nome = nomeDaCelula; // the x:Name of a settings cell names its control
                    nomeDaCelula = null;
                }
                Coisas.Add(coisa);
                return coisa;
            }

            private string Nome(object elemento) =>
                elemento != null && nomes.TryGetValue(elemento, out var nome) ? nome : null;

            private static readonly FieldInfo camposDoEscopo =
                typeof(NameScope).GetField("_names", BindingFlags.NonPublic | BindingFlags.Instance);

            /// <summary>Learns the x:Names of the XAML tree rooted here (a page, a component, a template's content).</summary>
            private void Escopo(object elemento)
            {
                if (!(elemento is BindableObject b) || !(NameScope.GetNameScope(b) is NameScope escopo) || !escopos.Add(escopo))
                    return;
                if (camposDoEscopo?.GetValue(escopo) is Dictionary<string, object> dicionario)
                    foreach (var par in dicionario)
                        nomes.TryAdd(par.Value, par.Key);
            }

            private static TapGestureRecognizer Toque(View v) =>
                v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

            internal static string Arquivo(ImageSource fonte) => fonte switch
            {
                null => null,
                FileImageSource f => f.File,
                UriImageSource u => u.Uri?.ToString(),
                FontImageSource g => g.Glyph,
                _ => "(imagem)",
            };

            // ---- showing ----

            private void Numerar()
            {
                foreach (var grupo in Coisas.Where(c => c.Interativo && c.Tipo != Tipo.Linha && c.Tipo != Tipo.Lista)
                             .GroupBy(c => (c.Chave ?? "").Trim().ToLowerInvariant()).Where(g => g.Count() > 1))
                {
                    int n = 0;
                    foreach (var c in grupo)
                        c.Repeticao = ++n;
                }
            }

            private static string Mostrar(Coisa c)
            {
                string recuo = new string(' ', 2 * c.Nivel);
                string nome = c.Nome != null ? " " + c.Nome : "";
                string rep = c.Repeticao > 0 ? " #" + c.Repeticao : "";
                string desabilitado = c.Elemento is VisualElement ve && !ve.IsEnabled ? " (desabilitado)" : "";
                switch (c.Tipo)
                {
                    case Tipo.Texto:
                        return recuo + "texto: " + Uma(c.Texto);
                    case Tipo.Secao:
                        return recuo + "seção: " + Uma(c.Texto);
                    case Tipo.Imagem:
                        return recuo + $"imagem{nome}: {c.Texto}";
                    case Tipo.Botao:
                        return recuo + $"botão{nome}{rep}: {Uma(c.Texto)}{desabilitado}";
                    case Tipo.Tocavel:
                        string texto = c.Elemento is Image ? c.Texto : c.Texto ?? string.Join(" | ", c.Internos);
                        return recuo + $"tocável{nome}{rep}: {Uma(texto)}{desabilitado}";
                    case Tipo.Barra:
                        return recuo + $"barra{nome}{rep}: {c.Texto}";
                    case Tipo.Campo:
                        string valor = c.Elemento is EntryCell ec ? ec.Text : ((InputView)c.Elemento).Text;
                        string senha = c.Elemento is Entry en && en.IsPassword ? " (senha)" : "";
                        string dica = string.IsNullOrEmpty(c.Texto) ? "" : $" [{c.Texto}]";
                        return recuo + $"campo{nome}{rep}{dica}{senha}: {valor}{desabilitado}";
                    case Tipo.Data:
                        var dp = (DatePicker)c.Elemento;
                        // Dates are formatted with the invariant culture, whereas the Android
                        // renderer uses the device's culture, so month or day names from a format
                        // such as "dd MMM yyyy" come out in English here.
                        return recuo + $"data{nome}{rep}: {dp.Date.ToString(string.IsNullOrEmpty(dp.Format) ? "dd/MM/yyyy" : dp.Format, CultureInfo.InvariantCulture)}{desabilitado}";
                    case Tipo.Seletor:
                        var p = (Picker)c.Elemento;
                        string escolhido = p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "";
                        string titulo = string.IsNullOrEmpty(p.Title) ? "" : $" [{p.Title}]";
                        return recuo + $"seletor{nome}{rep}{titulo}: {escolhido} {{{string.Join(" | ", p.Items)}}}{desabilitado}";
                    case Tipo.Chave:
                        bool ligado = c.Elemento switch { Switch s => s.IsToggled, CheckBox cb => cb.IsChecked, SwitchCell sc => sc.On, _ => false };
                        return recuo + $"chave{nome}{rep}{(c.Texto != null ? " [" + c.Texto + "]" : "")}: {(ligado ? "sim" : "não")}{desabilitado}";
                    case Tipo.Lista:
                        return recuo + $"lista{nome}:";
                    case Tipo.Linha:
                        return recuo + $"[{c.Numero}]{(c.Texto == "*" ? "*" : "")} {Uma(string.Join(" | ", c.Internos))}";
                }
                return recuo + c.Tipo;
            }

            private static string Uma(string texto) => Espacos(texto);
        }
    }
}
