// What a phone's Xamarin.Forms platform gives the app, headless: the platform services (Android, the
// UI queue, timers, animation ticker, opened links, quit), the screen info, the system resources and
// the storage of Application.Properties (in memory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    internal sealed class Servicos : IPlatformServices
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly Telefone telefone;
        private readonly FilaUi fila;

        public Servicos(Telefone telefone, FilaUi fila)
        {
            this.telefone = telefone;
            this.fila = fila;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != fila.Thread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light, whereas Android reports the system's light or dark setting, so dark values
        /// of an AppThemeBinding never apply here.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => fila.Post(_ => action(), null);

        public Ticker CreateTicker() => new TickerFila();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var bytes = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(bytes).ToLowerInvariant();
        }

        // Android's sizes in sp.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            http.GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Always throws, whereas Android hands back the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("No isolated storage on the headless device.");

        public void OpenUriAction(Uri uri) => telefone.RegistrarUri(uri);

        public void QuitApplication() => telefone.SaidaPedida = true;

        /// <summary>The callback runs on the UI queue each interval until it returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) => telefone.IniciarRelogio(interval, callback);

        // No layout here.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));
    }

    /// <summary>
    /// Animation clock: while an animation runs, a 16 ms timer posts its steps to the UI queue, so
    /// ScaleTo, FadeTo and the rest run to their end.
    /// </summary>
    internal sealed class TickerFila : Ticker
    {
        private static volatile bool ativo;
        private Timer relogio;
        private FilaUi postadoEm;

        public static bool Ativo => ativo;

        protected override void EnableTimer()
        {
            ativo = true;
            relogio ??= new Timer(_ => Sinal(), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            ativo = false;
            relogio?.Dispose();
            relogio = null;
        }

        private void Sinal()
        {
            var fila = FilaUi.Atual;
            if (fila == null || Interlocked.Exchange(ref postadoEm, fila) == fila)
                return;
            fila.Post(_ =>
            {
                postadoEm = null;
                SendSignals();
            }, null);
        }
    }

    internal sealed class InfoAparelho : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    public sealed class RecursosSistema : ISystemResourcesProvider
    {
        /// <summary>
        /// Always empty, whereas the Android platform puts the Device.Styles entries (BodyStyle,
        /// TitleStyle and the rest) here, so resources looked up by those keys are not found.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties kept in memory, for one device (a new Telefone starts empty).</summary>
    public sealed class PropriedadesEmMemoria : IDeserializer
    {
        private static IDictionary<string, object> guardadas = new Dictionary<string, object>();

        internal static void Esvaziar() => guardadas = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
            Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(guardadas));

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            guardadas = new Dictionary<string, object>(properties);
            return Task.CompletedTask;
        }
    }
}
