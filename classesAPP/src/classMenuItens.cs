/*
 * Plain menu entry with an id, a title, an icon name and an image source.
 */
using Xamarin.Forms;
namespace classesAPP
{
    public class classMenuItens
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string icone { get; set; }

        public ImageSource Source { get; set; }
    }
}
