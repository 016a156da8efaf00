// The headless stand-in for the phone and its Xamarin renderer. No phone, emulator or renderer exists
// here, so this does the host's part and no more (no rendering, no layout):
// - sets up Xamarin.Forms (platform services, screen info, idiom, system resources, Properties store)
//   and a UI queue (FilaUi) that it pumps: timers, awaits, WebClient completions, animations;
// - marks pages platform-enabled as they come on screen and sends Appearing/Disappearing (MainPage,
//   NavigationPage, modal pages, FlyoutPage detail, CarouselPage/TabbedPage current page, popups);
// - holds DisplayAlert / DisplayActionSheet / DisplayPromptAsync until a command answers them;
// - shows the screen as text (Tela.cs) and runs the user's commands, one a line (Comandos.cs).
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    public sealed partial class Telefone : IDisposable
    {
        /// <summary>Longest wait of one command for the app to become idle.</summary>
        public static TimeSpan EsperaMaxima { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>How long the queue must stay quiet to count as idle.</summary>
        private const int Sossego = 100;

        private static Telefone atual;
        private readonly SynchronizationContext contextoAnterior;
        private readonly FilaUi fila;
        private readonly List<Timer> relogios = new List<Timer>();
        private readonly List<Uri> uris = new List<Uri>();
        private readonly List<DialogoPendente> dialogos = new List<DialogoPendente>();
        private List<Page> visiveis = new List<Page>();
        private bool sincronizando, sincronizarDeNovo;

        public Application App { get; private set; }

        /// <summary>The app called Application.Quit().</summary>
        public bool SaidaPedida { get; internal set; }

        /// <summary>The user gave the quit command.</summary>
        public bool Encerrado { get; private set; }

        /// <summary>Links the app opened with Device.OpenUri, in order.</summary>
        public IReadOnlyList<Uri> UrisAbertas => uris;

        /// <summary>
        /// Sets up the device on the calling thread, which becomes the UI thread.
        /// </summary>
        public Telefone()
        {
            atual?.Dispose();
            atual = this; // MessagingCenter holds its subscribers weakly: keep this one rooted.
            contextoAnterior = SynchronizationContext.Current;
            fila = new FilaUi();
            FilaUi.Atual = fila;
            SynchronizationContext.SetSynchronizationContext(fila);

            // A phone set to Brazilian Portuguese: prices, decimals and dates as the app's users type them.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture =
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("pt-BR");
            Device.PlatformServices = new Servicos(this, fila);
            Device.Info = new InfoAparelho();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(Array.Empty<string>());
            DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
            DependencyService.Register<IDeserializer, PropriedadesEmMemoria>();
            PropriedadesEmMemoria.Esvaziar();

            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName,
                (p, a) => dialogos.Add(new DialogoPendente(a)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName,
                (p, a) => dialogos.Add(new DialogoPendente(a)));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName,
                (p, a) => dialogos.Add(new DialogoPendente(a)));
            PopupNavigation.Instance.Pushed += Popup_Mudou;
            PopupNavigation.Instance.Popped += Popup_Mudou;
        }

        /// <summary>
        /// Takes the app as a phone does when it loads it: starts it and shows its MainPage.
        /// </summary>
        public void Abrir(Application app)
        {
            App = app;
            app.PropertyChanged += App_PropertyChanged;
            app.SendStart();
            Sincronizar();
            Bombear();
        }

        public void Dispose()
        {
            if (atual != this)
                return;
            atual = null;
            if (App != null)
                App.PropertyChanged -= App_PropertyChanged;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            PopupNavigation.Instance.Pushed -= Popup_Mudou;
            PopupNavigation.Instance.Popped -= Popup_Mudou;
            PopupNavigation.Instance.PopAllAsync(false);
            lock (relogios)
            {
                foreach (var r in relogios)
                    r.Dispose();
                relogios.Clear();
            }
            if (Application.Current == App)
                Application.Current = null;
            if (FilaUi.Atual == fila)
                FilaUi.Atual = null;
            if (SynchronizationContext.Current == fila)
                SynchronizationContext.SetSynchronizationContext(contextoAnterior);
        }

        internal void RegistrarUri(Uri uri)
        {
            lock (uris)
                uris.Add(uri);
        }

        internal void IniciarRelogio(TimeSpan intervalo, Func<bool> callback)
        {
            Timer relogio = null;
            relogio = new Timer(_ => fila.Post(__ =>
            {
                bool deNovo;
                lock (relogios)
                    if (!relogios.Contains(relogio))
                        return;
                deNovo = callback();
                lock (relogios)
                {
                    if (deNovo && relogios.Contains(relogio))
                        relogio.Change(intervalo, Timeout.InfiniteTimeSpan);
                    else
                    {
                        relogios.Remove(relogio);
                        relogio.Dispose();
                    }
                }
            }, null));
            lock (relogios)
                relogios.Add(relogio);
            relogio.Change(intervalo, Timeout.InfiniteTimeSpan);
        }

        // ---- pumping ----

        /// <summary>
        /// Runs the UI queue until the app is idle: nothing queued, no animation running, no web
        /// request in flight (unless a dialog waits for the user), for a short while; at most
        /// EsperaMaxima.
        /// </summary>
        public void Bombear()
        {
            Sincronizar();   // a command may have changed the pages on screen without queuing work
            var relogio = Stopwatch.StartNew();
            long ultimaAtividade = 0;
            while (relogio.Elapsed < EsperaMaxima)
            {
                if (fila.RodarUm(5))
                {
                    Sincronizar();
                    ultimaAtividade = relogio.ElapsedMilliseconds;
                    continue;
                }
                bool ocupado = TickerFila.Ativo || (fila.OperacoesPendentes > 0 && dialogos.Count == 0);
                if (ocupado)
                    ultimaAtividade = relogio.ElapsedMilliseconds;
                else if (relogio.ElapsedMilliseconds - ultimaAtividade >= Sossego)
                    break;
            }
            Sincronizar();
        }

        /// <summary>Pumps until the condition holds; TimeoutException after the given seconds.</summary>
        public void Aguardar(Func<bool> condicao, double segundos = 10)
        {
            var relogio = Stopwatch.StartNew();
            while (!condicao())
            {
                if (relogio.Elapsed.TotalSeconds > segundos)
                    throw new TimeoutException($"A condição não se cumpriu em {segundos} s.");
                if (fila.RodarUm(10))
                    Sincronizar();
            }
        }

        /// <summary>Pumps for the given time (timers and polling run), then until idle.</summary>
        public void Esperar(double segundos)
        {
            var relogio = Stopwatch.StartNew();
            while (relogio.Elapsed.TotalSeconds < segundos)
                if (fila.RodarUm(10))
                    Sincronizar();
            Bombear();
        }

        // ---- pages on screen ----

        private void Popup_Mudou(object sender, PopupNavigationEventArgs e) => Sincronizar();

        /// <summary>
        /// A new MainPage takes the whole screen, as the platform's SetPage does: the modal pages shown
        /// over the old one go with it.
        /// </summary>
        private void App_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Application.MainPage) || App.MainPage == null)
                return;
            var navegacao = App.MainPage.Navigation;
            for (int n = navegacao.ModalStack.Count; n > 0; n--)
                navegacao.PopModalAsync(false);
            Sincronizar();
        }

        /// <summary>
        /// What a renderer does as pages come and go: every page now on screen is platform-enabled
        /// and gets Appearing once; a page that left the screen gets Disappearing.
        /// </summary>
        private void Sincronizar()
        {
            if (App == null)
                return;
            if (sincronizando)
            {
                sincronizarDeNovo = true;
                return;
            }
            sincronizando = true;
            try
            {
                do
                {
                    sincronizarDeNovo = false;
                    var agora = PaginasNaTela();
                    var antes = visiveis;
                    visiveis = agora;
                    for (int i = antes.Count - 1; i >= 0; i--)
                        if (!agora.Contains(antes[i]))
                            antes[i].SendDisappearing();
                    foreach (var p in agora)
                    {
                        if (!p.IsPlatformEnabled)
                            p.IsPlatformEnabled = true;
                        if (!antes.Contains(p))
                            p.SendAppearing();
                    }
                } while (sincronizarDeNovo);
            }
            finally
            {
                sincronizando = false;
            }
        }

        /// <summary>The pages shown now: the top modal page or MainPage with the pages they show, then the popups.</summary>
        private List<Page> PaginasNaTela()
        {
            var lista = new List<Page>();
            var modais = App.MainPage?.Navigation.ModalStack;
            Coletar(modais != null && modais.Count > 0 ? modais[modais.Count - 1] : App.MainPage, lista);
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                Coletar(popup, lista);
            return lista;
        }

        private static void Coletar(Page pagina, List<Page> lista)
        {
            if (pagina == null || lista.Contains(pagina))
                return;
            lista.Add(pagina);
            switch (pagina)
            {
                case FlyoutPage flyout:
                    Coletar(flyout.Flyout, lista);
                    Coletar(flyout.Detail, lista);
                    break;
                case IPageContainer<Page> recipiente:
                    Coletar(recipiente.CurrentPage, lista);
                    break;
            }
        }

        /// <summary>
        /// The page the user sees: the top popup, else the top modal page or MainPage, followed down
        /// through navigation, flyout detail and carousel/tabbed pages.
        /// </summary>
        public Page PaginaNoTopo
        {
            get
            {
                var popups = PopupNavigation.Instance.PopupStack;
                if (popups.Count > 0)
                    return popups[popups.Count - 1];
                return Descer(RaizDaTela());
            }
        }

        private Page RaizDaTela()
        {
            if (App == null)
                return null;
            var modais = App.MainPage?.Navigation.ModalStack;
            return modais != null && modais.Count > 0 ? modais[modais.Count - 1] : App.MainPage;
        }

        private static Page Descer(Page pagina)
        {
            while (true)
            {
                switch (pagina)
                {
                    case FlyoutPage flyout:
                        pagina = flyout.Detail;
                        break;
                    case IPageContainer<Page> recipiente when recipiente.CurrentPage != null:
                        pagina = recipiente.CurrentPage;
                        break;
                    default:
                        return pagina;
                }
            }
        }

        /// <summary>The open drawer (flyout) on the way to the top page, if any.</summary>
        private FlyoutPage GavetaAberta()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                return null;
            for (var p = RaizDaTela(); p != null;)
            {
                switch (p)
                {
                    case FlyoutPage f:
                        if (f.IsPresented)
                            return f;
                        p = f.Detail;
                        break;
                    case IPageContainer<Page> c:
                        p = c.CurrentPage;
                        break;
                    default:
                        return null;
                }
            }
            return null;
        }

        /// <summary>The flyout page on the way to the top page, open or not.</summary>
        private FlyoutPage Gaveta()
        {
            for (var p = RaizDaTela(); p != null;)
            {
                switch (p)
                {
                    case FlyoutPage f:
                        return f;
                    case IPageContainer<Page> c:
                        p = c.CurrentPage;
                        break;
                    default:
                        return null;
                }
            }
            return null;
        }

        /// <summary>The pages from the screen's root to the top page (toolbar items come from all of them).</summary>
        private List<Page> CadeiaDoTopo()
        {
            var lista = new List<Page>();
            for (var p = RaizDaTela(); p != null;)
            {
                lista.Add(p);
                p = p switch
                {
                    FlyoutPage f => f.Detail,
                    IPageContainer<Page> c => c.CurrentPage,
                    _ => null,
                };
            }
            return lista;
        }

        // ---- dialogs ----

        /// <summary>The dialog waiting for an answer, as the screen shows it, or null.</summary>
        public string Dialogo => dialogos.Count > 0 ? dialogos[0].ToString() : null;

        internal sealed class DialogoPendente
        {
            private readonly AlertArguments alerta;
            private readonly ActionSheetArguments opcoes;
            private readonly PromptArguments pergunta;

            public DialogoPendente(AlertArguments a) => alerta = a;
            public DialogoPendente(ActionSheetArguments a) => opcoes = a;
            public DialogoPendente(PromptArguments a) => pergunta = a;

            public IEnumerable<string> Botoes
            {
                get
                {
                    if (alerta != null)
                        return new[] { alerta.Accept, alerta.Cancel }.Where(b => b != null);
                    if (opcoes != null)
                        return (opcoes.Buttons ?? Enumerable.Empty<string>())
                            .Concat(new[] { opcoes.Destruction, opcoes.Cancel }).Where(b => b != null);
                    return new[] { pergunta.Accept, pergunta.Cancel }.Where(b => b != null);
                }
            }

            /// <summary>
            /// Presses a button (by its text), or for a prompt types the text and accepts (its
            /// cancel button cancels). Empty text presses the only button.
            /// </summary>
            public void Responder(string texto)
            {
                var botoes = Botoes.ToList();
                if (string.IsNullOrEmpty(texto))
                {
                    if (pergunta == null && botoes.Count == 1)
                        texto = botoes[0];
                    else if (pergunta == null)
                        throw new ErroDeComando("Diga qual botão: " + string.Join(", ", botoes) + ".");
                }
                if (pergunta != null)
                {
                    pergunta.SetResult(Igual(texto, pergunta.Cancel) ? null : texto ?? "");
                    return;
                }
                var botao = botoes.FirstOrDefault(b => Igual(b, texto))
                    ?? throw new ErroDeComando($"O diálogo não tem o botão \"{texto}\": " + string.Join(", ", botoes) + ".");
                if (alerta != null)
                    alerta.SetResult(botao == alerta.Accept);
                else
                    opcoes.SetResult(botao);
            }

            public override string ToString()
            {
                string botoes = string.Concat(Botoes.Select(b => $" [{b}]"));
                if (alerta != null)
                    return $"alerta {alerta.Title}: {alerta.Message}{botoes}";
                if (opcoes != null)
                    return $"opções {opcoes.Title}:{botoes}";
                return $"pergunta {pergunta.Title}: {pergunta.Message} [texto: {pergunta.Placeholder}]{botoes}";
            }
        }

        /// <summary>Same text, ignoring case and how the spaces and line breaks fall.</summary>
        internal static bool Igual(string a, string b) =>
            a != null && b != null && string.Equals(Espacos(a), Espacos(b), StringComparison.OrdinalIgnoreCase);

        /// <summary>The text on one line: spaces and line breaks become single spaces.</summary>
        internal static string Espacos(string texto) =>
            string.Join(" ", (texto ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>A command that cannot be done on this screen (no such field, button, row…).</summary>
    public sealed class ErroDeComando : Exception
    {
        public ErroDeComando(string mensagem) : base(mensagem) { }
    }
}
