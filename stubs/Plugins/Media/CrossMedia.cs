// Stand-in for Xam.Plugin.Media (not served here): the camera and the gallery give the picture file
// the device stand-in has named (CrossMedia.ProximaFoto) and take it, or null when none was given, as
// when the user cancels. A photo taken with PhotoSize.MaxWidthHeight is scaled down (by SkiaSharp)
// to fit MaxWidthHeight, as the plugin does.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.ImageEdit;
using Plugin.Media.Abstractions;
using SkiaSharp;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
    }

    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
        public string Directory { get; set; }
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int? MaxWidthHeight { get; set; }
    }

    public class MediaFile : IDisposable
    {
        private readonly Func<Stream> abrir;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            abrir = streamGetter;
        }

        public string Path { get; }

        /// <summary>A new stream of the picture at each call.</summary>
        public Stream GetStream() => abrir();

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync();
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        /// <summary>
        /// Path of the next picture the camera takes or the gallery gives, set by the device stand-in.
        /// </summary>
        public static string ProximaFoto { get; set; }

        public static IMedia Current { get; } = new MidiaDispositivo();

        private static string TomarFoto()
        {
            var caminho = ProximaFoto;
            ProximaFoto = null;
            return caminho;
        }

        private sealed class MidiaDispositivo : IMedia
        {
            public Task<bool> Initialize() => Task.FromResult(true);
            public bool IsCameraAvailable => true;
            public bool IsTakePhotoSupported => true;
            public bool IsPickPhotoSupported => true;

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                var caminho = TomarFoto();
                if (caminho == null)
                    return Task.FromResult<MediaFile>(null);

                var limite = options != null && options.PhotoSize == PhotoSize.MaxWidthHeight ? options.MaxWidthHeight : null;
                if (limite == null)
                    return Task.FromResult(new MediaFile(caminho, () => File.OpenRead(caminho)));

                var bytes = Reduzir(File.ReadAllBytes(caminho), limite.Value);
                return Task.FromResult(new MediaFile(caminho, () => new MemoryStream(bytes, false)));
            }

            public Task<MediaFile> PickPhotoAsync()
            {
                var caminho = TomarFoto();
                if (caminho == null)
                    return Task.FromResult<MediaFile>(null);
                return Task.FromResult(new MediaFile(caminho, () => File.OpenRead(caminho)));
            }

            /// <summary>
            /// The picture scaled down so its larger side is at most the limit, in its own format
            /// (JPEG when it was neither PNG nor JPEG). A picture within the limit is left as it is.
            /// </summary>
            private static byte[] Reduzir(byte[] bytes, int limite)
            {
                SKEncodedImageFormat formato;
                using (var codec = SKCodec.Create(new MemoryStream(bytes)))
                {
                    if (codec == null)
                        throw new InvalidDataException("A foto não é uma imagem conhecida.");
                    if (Math.Max(codec.Info.Width, codec.Info.Height) <= limite)
                        return bytes;
                    formato = codec.EncodedFormat == SKEncodedImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg;
                }

                using (var imagem = (CrossImageEdit.ImagemEditavel)CrossImageEdit.Current.CreateImageAsync(bytes).Result)
                {
                    if (imagem.Width >= imagem.Height)
                        imagem.Resize(limite, 0);
                    else
                        imagem.Resize(0, limite);
                    return imagem.Codificar(formato, 90);
                }
            }
        }
    }
}
