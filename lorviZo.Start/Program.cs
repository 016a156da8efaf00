// The app's platform start, as an Android MainActivity would be: set up the device (here the headless
// stand-in of stubs/Device), register the DependencyService implementations, load new App(). Then the
// device reads the user's commands from standard input until "sair" or the end of the input.
using System;
using System.IO;
using Dispositivo;
using Xamarin.Forms;

namespace lorviZo
{
    public static class Program
    {
        public static int Main()
        {
            Console.InputEncoding = System.Text.Encoding.UTF8;
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            using var telefone = Iniciar();
            return telefone.Rodar(Console.In, Console.Out);
        }

        /// <summary>Starts the app on a new device; the tests start it the same way.</summary>
        public static Telefone Iniciar()
        {
            var telefone = new Telefone();
            DependencyService.Register<classesAPP.interfaceCaminho, CaminhoDados>();
            telefone.Abrir(new App());
            return telefone;
        }
    }

    /// <summary>
    /// Where the app keeps its files (the SQLite database): the folder LORVIZO_DATA names, else
    /// "dados" in the program's own folder. The folder is created if missing.
    /// </summary>
    public sealed class CaminhoDados : classesAPP.interfaceCaminho
    {
        public string obterCaminho(string nomeArquivoBanco)
        {
            string pasta = Environment.GetEnvironmentVariable("LORVIZO_DATA");
            if (string.IsNullOrEmpty(pasta))
                pasta = Path.Combine(AppContext.BaseDirectory, "dados");
            Directory.CreateDirectory(pasta);
            return Path.Combine(pasta, nomeArquivoBanco);
        }
    }
}
