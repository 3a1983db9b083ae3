// Stand-in for the ads, in-app billing and analytics services: it logs what each service would
// be told, shows the rate-us and consent popups, "plays" rewarded videos to the end, and answers
// every purchase as unpaid.
using UnityEngine;

public enum RewardType { DoubleReward }

public enum RewardVideoResults { Finished }

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;
    public GameObject CanvasObj;
    public GameObject dialogBoxPrefab;
    public bool consentGiven;

    public delegate void RewardedVideoCallBack(RewardVideoResults result, RewardType type, int value);
    public event RewardedVideoCallBack OnRewardedVideoCallBack;
    public delegate void ItemPurchased(bool result, string sku);
    public event ItemPurchased OnItemPurchased;

    bool paidAnswerForTest;

    void Awake()
    {
        Instance = this;
    }

    public void HideBanner() { Debug.Log("Ads: hide banner"); }
    public void OnGameFail() { Debug.Log("Ads: game failed"); }
    public void OnGamePause() { Debug.Log("Ads: game paused"); }
    public void OnReplayButton() { Debug.Log("Ads: replay button"); }
    public void OnHomeButton() { Debug.Log("Ads: home button"); }
    public void OnGameComplete() { Debug.Log("Ads: game complete"); }
    public void SetEvent(string eventName) { Debug.Log("Analytics event: " + eventName); }

    public void SetConsent(bool consent)
    {
        consentGiven = consent;
        Debug.Log("Ads: consent " + consent);
    }

    public void ShowRateUsPopUp()
    {
        GameObject popup = Instantiate(dialogBoxPrefab);
        popup.transform.parent = CanvasObj.transform;
        popup.GetComponent<DialogBox>().SetPopUpDetails("RateUsPopUp", "Rate Us", "Rate", "Later",
            "Enjoying the game? Please rate us.", null, "");
    }

    public void ShowConsentPopup()
    {
        GameObject popup = Instantiate(dialogBoxPrefab);
        popup.transform.parent = CanvasObj.transform;
        popup.GetComponent<DialogBox>().SetPopUpDetails("Consent", "Consent", "Yes", "No",
            "May we show you personalised ads?", null, "");
    }

    public bool hasUnityAds_RewardedVideo()
    {
        return true;
    }

    public void ShowUnityAds_RewardedVideo(RewardType type, int value)
    {
        Debug.Log("Ads: rewarded video played for " + type);
        if (OnRewardedVideoCallBack != null)
        {
            OnRewardedVideoCallBack(RewardVideoResults.Finished, type, value);
        }
    }

    public void PurchaseProduct(string sku)
    {
        Debug.Log("Billing: purchase " + sku + ", paid " + paidAnswerForTest);
        if (OnItemPurchased != null)
        {
            OnItemPurchased(paidAnswerForTest, sku);
        }
    }

    // Test only: nothing in the game calls this; it is the one way to make a purchase succeed.
    public void SetPaidAnswerForTest(bool paid)
    {
        paidAnswerForTest = paid;
    }
}
