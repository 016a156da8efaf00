// The user's commands, one a line, in plain Portuguese (see the list in Ajuda). After each one the
// device pumps the UI queue until the app is idle, so the screen shows the result.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Dispositivo
{
    public sealed partial class Telefone
    {
        public const string Ajuda =
@"comandos (um por linha; # começa um comentário):
  digitar CAMPO = TEXTO     digita num campo (x:Name ou texto de dica); também uma data dd/MM/aaaa
  tocar ALVO [#N]           toca botão, elemento tocável, item da barra, chave (x:Name, texto ou
                            arquivo de imagem); #N escolhe o N-ésimo quando há vários iguais
  linha N | linha TEXTO     seleciona a linha N (ou a que tem esse texto) de uma lista
  escolher SELETOR = ITEM   escolhe um item de um seletor (x:Name ou título)
  responder [TEXTO]         responde o diálogo: o botão com esse texto, ou o texto de uma pergunta
  voltar                    botão voltar do Android (fecha popup, gaveta, página modal, volta a navegação)
  fora                      toca fora do popup (no fundo escurecido)
  gaveta                    abre a gaveta (menu lateral)
  atualizar [LISTA]         puxa a lista para atualizar
  codigo TEXTO              o próximo código de barras que a câmera vai ler
  foto CAMINHO              a próxima foto da câmera ou da galeria (um arquivo)
  esperar N                 espera N segundos
  tela                      mostra a tela de novo
  sair                      encerra";

        /// <summary>
        /// Runs one command line, pumps until the app is idle and returns the screen. A command that
        /// cannot be done here throws ErroDeComando; an exception of the app comes out as it is.
        /// </summary>
        public string Executar(string comando)
        {
            comando = (comando ?? "").Trim();
            if (comando.Length == 0 || comando.StartsWith("#"))
                return Tela();
            int espaco = comando.IndexOf(' ');
            string verbo = (espaco < 0 ? comando : comando.Substring(0, espaco)).ToLowerInvariant();
            string resto = espaco < 0 ? "" : comando.Substring(espaco + 1).Trim();

            switch (verbo)
            {
                case "digitar": Digitar(Antes(resto), Depois(resto)); break;
                case "tocar": Tocar(resto); break;
                case "linha": Linha(resto); break;
                case "escolher": Escolher(Antes(resto), Depois(resto)); break;
                case "responder": Responder(resto); break;
                case "voltar": Voltar(); break;
                case "fora": Fora(); break;
                case "gaveta": AbrirGaveta(); break;
                case "atualizar": Atualizar(resto); break;
                case "codigo":
                case "código": ZXing.Mobile.MobileBarcodeScanner.ProximoCodigo = resto; break;
                case "foto": Plugin.Media.CrossMedia.ProximaFoto = resto; break;
                case "esperar":
                    if (!double.TryParse(resto.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var segundos))
                        throw new ErroDeComando("esperar N: N em segundos.");
                    Esperar(segundos);
                    break;
                case "tela": break;
                case "sair": Encerrado = true; return "";
                default: throw new ErroDeComando($"Comando desconhecido: {verbo}.\n" + Ajuda);
            }
            Bombear();
            return Tela();
        }

        private static string Antes(string s)
        {
            int i = s.IndexOf('=');
            if (i < 0)
                throw new ErroDeComando("Use: NOME = VALOR.");
            return s.Substring(0, i).Trim();
        }

        private static string Depois(string s) => s.Substring(s.IndexOf('=') + 1).Trim();

        private void SemDialogo()
        {
            if (dialogos.Count > 0)
                throw new ErroDeComando("Há um diálogo esperando resposta: " + Dialogo);
        }

        /// <summary>Finds the thing on screen by name, own text, or the texts inside it; "#N" picks the N-th.</summary>
        private Coisa Achar(string alvo, Func<Coisa, bool> tipo, string oQue)
        {
            int n = 1;
            int cerquilha = alvo.LastIndexOf(" #", StringComparison.Ordinal);
            if (cerquilha >= 0 && int.TryParse(alvo.Substring(cerquilha + 2), out var numero))
            {
                n = numero;
                alvo = alvo.Substring(0, cerquilha).Trim();
            }
            else if (alvo.StartsWith("#") && int.TryParse(alvo.Substring(1), out numero))
            {
                throw new ErroDeComando("Diga o nome ou texto antes de #N.");
            }
            var coisas = Coisas().Where(tipo).ToList();
            var niveis = new Func<Coisa, bool>[]
            {
                c => Igual(c.Nome, alvo),
                c => Igual(c.Texto, alvo) || Igual(SemExtensao(c.Texto), alvo),
                c => c.Internos.Any(t => Igual(t, alvo)) || Igual(string.Join(" | ", c.Internos), alvo),
            };
            foreach (var nivel in niveis)
            {
                var achadas = coisas.Where(nivel).ToList();
                if (achadas.Count == 0)
                    continue;
                if (n < 1 || n > achadas.Count)
                    throw new ErroDeComando($"Há {achadas.Count} {oQue} \"{alvo}\" na tela; não há #{n}.");
                return achadas[n - 1];
            }
            throw new ErroDeComando($"Não há {oQue} \"{alvo}\" na tela.");
        }

        private static string SemExtensao(string arquivo) =>
            arquivo != null && arquivo.Contains('.') ? arquivo.Substring(0, arquivo.LastIndexOf('.')) : null;

        // ---- the commands ----

        /// <summary>Types the text into an entry (replacing what it had), one character at a time.</summary>
        public void Digitar(string campo, string texto)
        {
            SemDialogo();
            var coisa = Achar(campo, c => c.Tipo == Tipo.Campo || c.Tipo == Tipo.Data, "campo");
            Habilitado(coisa);
            texto ??= "";
            if (coisa.Elemento is DatePicker data)
            {
                if (!DateTime.TryParseExact(texto, new[] { "dd/MM/yyyy", "d/M/yyyy", "yyyy-MM-dd" },
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out var dia))
                    throw new ErroDeComando("Data como dd/MM/aaaa.");
                data.Date = dia;
                return;
            }
            if (coisa.Elemento is EntryCell celula)
            {
                // The whole text is set in one step here, while on a phone an EntryCell's text
                // changes once for each typed character.
                celula.Text = texto;
                return;
            }
            var entrada = (InputView)coisa.Elemento;
            entrada.Text = "";
            foreach (char c in texto)
            {
                if ((entrada.Text ?? "").Length >= entrada.MaxLength)
                    break;
                entrada.Text = (entrada.Text ?? "") + c;
                while (fila.RodarUm(0))
                    Sincronizar();
            }
        }

        /// <summary>Taps a button, a tappable element, a toolbar item or a switch.</summary>
        public void Tocar(string alvo)
        {
            SemDialogo();
            var coisa = Achar(alvo, c => c.Tipo == Tipo.Botao || c.Tipo == Tipo.Tocavel || c.Tipo == Tipo.Barra || c.Tipo == Tipo.Chave,
                "botão ou elemento tocável");
            Habilitado(coisa);
            switch (coisa.Elemento)
            {
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case Button botao:
                    // Raises Clicked only; a finger on an Android button also raises Pressed and
                    // Released, so handlers of those two events never run here.
                    botao.SendClicked();
                    break;
                case ImageButton imagemBotao:
                    imagemBotao.SendClicked();
                    break;
                case Switch chave:
                    chave.IsToggled = !chave.IsToggled;
                    break;
                case CheckBox caixa:
                    caixa.IsChecked = !caixa.IsChecked;
                    break;
                case SwitchCell celula:
                    celula.On = !celula.On;
                    break;
                default:
                    // SendTapped fires the recognizer at once, so one tap here triggers even a
                    // recognizer whose NumberOfTapsRequired is 2 or more, which on a phone needs
                    // that many taps.
                    coisa.Toque.SendTapped((View)coisa.Elemento);
                    break;
            }
        }

        /// <summary>Selects a list row by its number on screen or by a text in it.</summary>
        public void Linha(string linha)
        {
            SemDialogo();
            var linhas = Coisas().Where(c => c.Tipo == Tipo.Linha).ToList();
            string alvo = linha.TrimStart('[', '#').TrimEnd(']');
            var coisa = int.TryParse(alvo, out var n)
                ? linhas.FirstOrDefault(c => c.Numero == n)
                : linhas.FirstOrDefault(c => c.Internos.Any(t => Igual(t, alvo)))
                  ?? linhas.FirstOrDefault(c => c.Internos.Any(t => Espacos(t).Contains(Espacos(alvo), StringComparison.OrdinalIgnoreCase)));
            if (coisa == null)
                throw new ErroDeComando($"Não há a linha \"{linha}\" na tela.");
            if (coisa.Lista != null)
            {
                if (coisa.Grupo >= 0)
                    coisa.Lista.NotifyRowTapped(coisa.Grupo, coisa.Indice, coisa.Celula);
                else
                    coisa.Lista.NotifyRowTapped(coisa.Indice, coisa.Celula);
            }
            else if (coisa.Itens is CarouselView carrossel)
            {
                carrossel.Position = coisa.Indice;
                carrossel.CurrentItem = coisa.Item;
            }
            else if (coisa.Itens is SelectableItemsView selecionavel && selecionavel.SelectionMode != SelectionMode.None)
            {
                if (selecionavel.SelectionMode == SelectionMode.Multiple)
                    selecionavel.SelectedItems.Add(coisa.Item);
                else
                    selecionavel.SelectedItem = coisa.Item;
            }
        }

        /// <summary>Picks an item of a picker, by its text (or its number, from 1).</summary>
        public void Escolher(string seletor, string item)
        {
            SemDialogo();
            var coisa = Achar(seletor, c => c.Tipo == Tipo.Seletor, "seletor");
            Habilitado(coisa);
            var picker = (Picker)coisa.Elemento;
            int indice = picker.Items.ToList().FindIndex(i => Igual(i, item));
            if (indice < 0 && int.TryParse(item, out var n) && n >= 1 && n <= picker.Items.Count)
                indice = n - 1;
            if (indice < 0)
                throw new ErroDeComando($"O seletor não tem \"{item}\": {string.Join(" | ", picker.Items)}.");
            // The index is set with no picker dialog, so the Focused and Unfocused events that the
            // Android picker raises around its dialog do not occur.
            picker.SelectedIndex = indice;
        }

        /// <summary>Answers the waiting dialog: a button's text, or the text typed into a prompt.</summary>
        public void Responder(string texto)
        {
            if (dialogos.Count == 0)
                throw new ErroDeComando("Não há diálogo esperando resposta.");
            var dialogo = dialogos[0];
            dialogo.Responder(texto);
            dialogos.RemoveAt(0);
        }

        /// <summary>
        /// Android's back button: the top popup (unless it handles back), the open drawer, the top
        /// modal page, then the pages themselves (a NavigationPage goes back).
        /// </summary>
        public void Voltar()
        {
            SemDialogo();
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups[popups.Count - 1].SendBackButtonPressed())
                    _ = PopupNavigation.Instance.PopAsync();
                return;
            }
            var gaveta = GavetaAberta();
            if (gaveta != null)
            {
                gaveta.IsPresented = false;
                return;
            }
            var raiz = RaizDaTela();
            if (raiz == null || raiz.SendBackButtonPressed())
                return;
            if (App.MainPage.Navigation.ModalStack.Count > 0)
                _ = App.MainPage.Navigation.PopModalAsync();
            else
                throw new ErroDeComando("Nada para voltar: o Android fecharia o app.");
        }

        /// <summary>A tap on the dimmed background around the top popup.</summary>
        public void Fora()
        {
            SemDialogo();
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count == 0)
                throw new ErroDeComando("Não há popup na tela.");
            popups[popups.Count - 1].SendBackgroundClick();
        }

        /// <summary>Opens the drawer, as the menu button of the title bar does.</summary>
        public void AbrirGaveta()
        {
            SemDialogo();
            var gaveta = Gaveta() ?? throw new ErroDeComando("Esta tela não tem gaveta.");
            gaveta.IsPresented = true;
        }

        /// <summary>Pulls a list down to refresh it.</summary>
        public void Atualizar(string lista)
        {
            SemDialogo();
            var listas = Coisas().Where(c => c.Tipo == Tipo.Lista && c.Elemento is ListView lv && lv.IsPullToRefreshEnabled).ToList();
            var coisa = string.IsNullOrEmpty(lista) ? listas.FirstOrDefault() : listas.FirstOrDefault(c => Igual(c.Nome, lista));
            if (coisa == null)
                throw new ErroDeComando("Não há lista para atualizar na tela.");
            ((ListView)coisa.Elemento).BeginRefresh();
        }

        private static void Habilitado(Coisa coisa)
        {
            bool habilitado = coisa.Elemento switch
            {
                VisualElement ve => ve.IsEnabled,
                MenuItem mi => mi.IsEnabled,
                Cell ce => ce.IsEnabled,
                _ => true,
            };
            // A disabled target fails the command with ErroDeComando, whereas on a phone a tap or
            // keystroke on a disabled control is just ignored with no message.
            if (!habilitado)
                throw new ErroDeComando($"\"{coisa.Chave}\" está desabilitado.");
        }

        // ---- console ----

        /// <summary>
        /// Shows the screen, then reads commands, one a line, until "sair", the end of the input or
        /// the app quitting; prints the screen after each. Returns the exit code: 0, or 1 if the app
        /// failed with an exception.
        /// </summary>
        public int Rodar(TextReader entrada, TextWriter saida)
        {
            try
            {
                saida.Write(Tela());
                saida.Flush();
                string linha;
                while (!Encerrado && !SaidaPedida && (linha = entrada.ReadLine()) != null)
                {
                    if (linha.Trim().Length == 0 || linha.TrimStart().StartsWith("#"))
                        continue;
                    saida.WriteLine("> " + linha.Trim());
                    try
                    {
                        saida.Write(Executar(linha));
                    }
                    catch (ErroDeComando e)
                    {
                        saida.WriteLine("! " + e.Message);
                    }
                    saida.WriteLine();
                    saida.Flush();
                }
                return 0;
            }
            catch (Exception e)
            {
                saida.WriteLine("! a aplicação falhou: " + e);
                saida.Flush();
                return 1;
            }
        }
    }
}
