// Stand-in for the Google Mobile Ads plug-in: an ad service, so it shows no ad. A banner keeps and
// prints its state.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {

	public enum AdSize { Banner }

	public enum AdPosition { Bottom }

	public class AdRequest {
		public class Builder {
			public AdRequest Build() => new AdRequest();
		}
	}

	public class BannerView {
		public static List<BannerView> All = new List<BannerView>();
		public AdPosition position;
		public string state;

		public BannerView( string adUnitId, AdSize size, AdPosition position )
		{
			this.position = position;
			All.Add( this );
			Set( "created, " + size + " at " + position );
		}

		public void LoadAd( AdRequest request ) => Set( "loaded" );
		public void Hide() => Set( "hidden" );
		public void Show() => Set( "shown" );

		void Set( string value )
		{
			state = value;
			Debug.Log( "Banner " + value );
		}
	}
}
