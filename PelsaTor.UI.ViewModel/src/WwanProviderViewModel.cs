/*
 * Exposes a BroadbandProvider and its package code for binding; each property reads through to the
 * provider on every get, and Logo asks for the branding logo with a null argument.
 */
using System.Windows.Media;

using PelsaTor.Business;

namespace PelsaTor.UI.ViewModel
{
	public class WwanProviderViewModel : ViewModelBase
	{
		private readonly BroadbandProvider _provider;
		private readonly int _packageCode;

		public WwanProviderViewModel(BroadbandProvider provider, int packageCode)
		{
			_provider = provider;
			_packageCode = packageCode;
		}

		public int PackageCode
		{
			get { return _packageCode; }
		}

		public string ProviderFileName
		{
			get { return _provider.ProviderFilename; }
		}

		public ImageSource Logo
		{
			get { return _provider.GetBrandingLogo(null); }
		}

		public string Name
		{
			get { return _provider.ProviderName; }
		}
	}
}
