using System.Collections.Generic;
using Xam.Plugin.TabView;
using Xamarin.Forms;

namespace lorviZo.componentes
{
	/// <summary>
	/// Child elements written in XAML are added to ItemSource as tabs.
	/// </summary>
	[ContentProperty(nameof(ItemSource))]
	public class TabView : TabViewControl
	{
        /// <summary>
        /// Creates an empty collection of tab items.
        /// </summary>
		public TabView()
			: base(new List<Xam.Plugin.TabView.TabItem>(), -1) { }
	}
}
