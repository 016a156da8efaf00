// Stand-in for Plugin.ImageEdit (not served here): decodes a picture, resizes it and encodes it as
// PNG, handing the work on to SkiaSharp.
using System;
using System.Threading.Tasks;
using Plugin.ImageEdit.Abstractions;
using SkiaSharp;

namespace Plugin.ImageEdit.Abstractions
{
    public interface IImageEdit
    {
        /// <summary>The picture in the given bytes (PNG, JPEG, …).</summary>
        Task<IEditableImage> CreateImageAsync(byte[] imageArray);
    }

    public interface IEditableImage : IDisposable
    {
        /// <summary>A width or height of 0 follows the other one, keeping the aspect ratio.</summary>
        IEditableImage Resize(int width, int height);
        byte[] ToPng();
    }
}

namespace Plugin.ImageEdit
{
    public static class CrossImageEdit
    {
        public static IImageEdit Current { get; } = new EditorImagens();

        private sealed class EditorImagens : IImageEdit
        {
            public Task<IEditableImage> CreateImageAsync(byte[] imageArray)
            {
                if (imageArray == null)
                    throw new ArgumentNullException(nameof(imageArray));
                var bitmap = SKBitmap.Decode(imageArray);
                if (bitmap == null)
                    throw new ArgumentException("Os bytes não são uma imagem conhecida.", nameof(imageArray));
                return Task.FromResult<IEditableImage>(new ImagemEditavel(bitmap));
            }
        }

        internal sealed class ImagemEditavel : IEditableImage
        {
            private SKBitmap bitmap;

            internal ImagemEditavel(SKBitmap bitmap)
            {
                this.bitmap = bitmap;
            }

            public int Width => bitmap.Width;
            public int Height => bitmap.Height;

            public IEditableImage Resize(int width, int height)
            {
                if (width < 0 || height < 0 || (width == 0 && height == 0))
                    throw new ArgumentException("Informe a largura, a altura ou as duas.");
                if (width == 0)
                    width = Math.Max(1, (int)Math.Round((double)bitmap.Width * height / bitmap.Height));
                if (height == 0)
                    height = Math.Max(1, (int)Math.Round((double)bitmap.Height * width / bitmap.Width));
                if (width == bitmap.Width && height == bitmap.Height)
                    return this;

                var nova = bitmap.Resize(new SKImageInfo(width, height, bitmap.ColorType, bitmap.AlphaType),
                    new SKSamplingOptions(SKCubicResampler.Mitchell));
                bitmap.Dispose();
                bitmap = nova;
                return this;
            }

            public byte[] ToPng() => Codificar(SKEncodedImageFormat.Png, 100);

            internal byte[] Codificar(SKEncodedImageFormat formato, int qualidade)
            {
                using (var dados = bitmap.Encode(formato, qualidade))
                    return dados.ToArray();
            }

            public void Dispose()
            {
                bitmap?.Dispose();
                bitmap = null;
            }
        }
    }
}
