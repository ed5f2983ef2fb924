using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class AdmobScript : MonoBehaviour {
	private BannerView bannerView;

	public AdmobScript(){
	}

	// Use this for initialization
	void Start () {
		//See https://developers.google.com/admob/unity/quick-start for more information.
		string adUnitId = "YOUR_AD_UNIT_ID";

		// Create a banner at the bottom of the screen.
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
			
		// Load a banner ad.
		AdRequest request = new AdRequest.Builder()
				.Build();
		// Show and Hide reuse this one banner instead of creating another.
		bannerView.LoadAd(request);
	}
	
	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// Requires Start to have run first, since bannerView is only created there.
	/// </summary>
	public void HideBanner()
	{
		bannerView.Hide();
	}
	public void ShowBanner()
	{
		bannerView.Show();
	}
}
