/*
 * Test hooks that pick a banner position or request an interstitial through the ad manager
 * singleton.
 */
using UnityEngine;

public class AdmanagerTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    
    public void ShowBannerTop()
    {
        // ShowBanner reads this position, so set it first.
        SharedData.BannerPosition = SharedData.TOP_CENTER;

		PhotonAdManager.Instance.ShowBanner();

    }

    public void ShowBannerBottom()
    {
        SharedData.BannerPosition = SharedData.BOTTOM_CENTER;
        PhotonAdManager.Instance.ShowBanner();
    }

    public void ShowInterstitial()
    {
        PhotonAdManager.Instance.ShowInsterstitial();
    }
}
