/*
 * Fills a popup with text, an optional image and one or two buttons, then acts on button clicks
 * based on the popup's GameObject name. The caller picks a SetPopUpDetails overload, and its
 * popUpName becomes gameObject.name. Start wires both buttons to callbacks that switch on that
 * name, so the name chosen at setup decides whether a click opens the store page, starts a
 * purchase or records ad consent. Every click destroys the popup, and autoDestroy removes it after
 * two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBox : MonoBehaviour
{
    public Text headingText;
    public Text instructionText;  
    public Image displayImage;
    public Button positiveButton, negativeButton;
    public Text bottomLineText;
    /// <summary>
    /// autoDestroy is read only in Start, while hasBottomLine is read only by the seven-argument
    /// SetPopUpDetails to show or hide bottomLineText.
    /// </summary>
    public bool autoDestroy, hasBottomLine;
    private void Start()
    {
        // Listeners are added here rather than in the setup methods, so calling SetPopUpDetails
        // adds no listeners.
        positiveButton.onClick.AddListener(() => { PositiveButtonCallBack(); });
        negativeButton.onClick.AddListener(() => { NegativeButtonCallBack(); });
        if (autoDestroy)
        {
            // The two-second delay counts from Start, not from setup, and clicking a button
            // earlier destroys the popup at once through the callbacks.
            Destroy(gameObject, 2);
        }
    }
    /// <summary>
    /// This is the two-button layout with an optional bottom line. popUpName must match a case
    /// string in the callbacks, such as "RateUsPopUp" or "Consent", for a click to do more than
    /// close the popup.
    /// </summary>
    public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, string negativeButtonText, string instruction, Sprite image, string bottomLine)
    {
        gameObject.name = popUpName;
        headingText.text = heading;
        if (image != null)
        {
            displayImage.overrideSprite = image;
            // SetNativeSize resizes the Image to the sprite's pixel dimensions, so the layout
            // follows whatever sprite is passed.
            displayImage.SetNativeSize();
        }
        else
        {
            // With no image, the image is hidden, heading and instruction move to x = 0 with their
            // y kept, and the buttons go to x = -150 and 150. For example, a positive button at
            // (40, -200) ends up at (-150, -200).
            displayImage.gameObject.SetActive(false);
            instructionText.rectTransform.anchoredPosition = new Vector3(0, instructionText.rectTransform.anchoredPosition.y);
            headingText.rectTransform.anchoredPosition = new Vector3(0, headingText.rectTransform.anchoredPosition.y);
            positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-150, positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
            negativeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(150, negativeButton.GetComponent<RectTransform>().anchoredPosition.y);
        }

        instructionText.text = instruction;

        if (hasBottomLine)
        {
            bottomLineText.text = bottomLine;
        }
        else
        {
            bottomLineText.gameObject.SetActive(false);
        }
        positiveButton.GetComponentInChildren<Text>().text = positiveButtonText;
        negativeButton.GetComponentInChildren<Text>().text = negativeButtonText;
    }

    /// <summary>
    /// This is the one-button variant. After the same image handling, the negative button is hidden
    /// and the positive button is centred at x = 0, replacing the -150 set in the no-image branch.
    /// </summary>
    public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, string instruction, Sprite image)
    {
        gameObject.name = popUpName;
        headingText.text = heading;
        instructionText.text = instruction;

        if (image != null)
        {
            displayImage.overrideSprite = image;
            displayImage.SetNativeSize();
        }
        else
        {
            displayImage.gameObject.SetActive(false);
            instructionText.rectTransform.anchoredPosition = new Vector3(0, instructionText.rectTransform.anchoredPosition.y);
            headingText.rectTransform.anchoredPosition = new Vector3(0, headingText.rectTransform.anchoredPosition.y);
            positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-150, positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
            negativeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(150, negativeButton.GetComponent<RectTransform>().anchoredPosition.y);
        }
        negativeButton.gameObject.SetActive(false);
        positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
        positiveButton.GetComponentInChildren<Text>().text = positiveButtonText;
    }
    /// <summary>
    /// This is the heading-only variant: like the one-button overload, but the instruction text is
    /// hidden as well.
    /// </summary>
    public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, Sprite image)
    {       
        gameObject.name = popUpName;
        headingText.text = heading;

        if (image != null)
        {
            displayImage.overrideSprite = image;
            displayImage.SetNativeSize();
        }
        else
        {
            displayImage.gameObject.SetActive(false);
            instructionText.rectTransform.anchoredPosition= new Vector3(0,instructionText.rectTransform.anchoredPosition.y);
            headingText.rectTransform.anchoredPosition = new Vector3(0, headingText.rectTransform.anchoredPosition.y);
            positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-150, positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
            negativeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(150, negativeButton.GetComponent<RectTransform>().anchoredPosition.y);
        }
        instructionText.gameObject.SetActive(false);
        negativeButton.gameObject.SetActive(false);
        positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
        positiveButton.GetComponentInChildren<Text>().text = positiveButtonText;
    }
    /// <summary>
    /// This runs the action tied to the popup's name and then destroys the popup, and a name
    /// matching no case just closes it.
    /// </summary>
    void PositiveButtonCallBack()
    {
        switch (gameObject.name)
        {
            case "RateUsPopUp":
                //Rating popup
                Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
                // The flag is stored with SetString, so it has to be read back as the string
                // "true".
                PlayerPrefs.SetString("RateUsClicked","true");
                break;
            case "RemoveAdsPopUp":
                if (AdsManager.Instance)
                {
                    // The handler is attached before PurchaseProduct runs, so it is in place when
                    // the result is reported, and each click adds another subscription.
                    AdsManager.Instance.OnItemPurchased += Instance_OnPurchaseSucceedCallBack;
                    AdsManager.Instance.PurchaseProduct("remove_ads");
                }
                break;
            case "AgePopUp":
                if (AdsManager.Instance)
                {
                    // On the age popup, the positive button records consent as false, while the
                    // negative button opens the consent popup instead.
                    AdsManager.Instance.SetConsent(false);
                }
                break;
            case "Consent":
                if (AdsManager.Instance)
                {
                    AdsManager.Instance.SetConsent(true);
                }
                break;
        }
        Destroy(gameObject);
    }

    void NegativeButtonCallBack()
    {
        switch (gameObject.name)
        {
            case "RateUsPopUp":          
                break;
            case "RemoveAdsPopUp":                
                break;
            case "AgePopUp":
                if (AdsManager.Instance)
                {
                    AdsManager.Instance.ShowConsentPopup();
                }
                break;
            case "Consent":

                if (AdsManager.Instance)
                {
                    AdsManager.Instance.SetConsent(false);
                }
                break;
        }
        Destroy(gameObject);
    }
    /// <summary>
    /// Only a successful "remove_ads" result sets the RemoveAds flag and detaches this handler,
    /// while any other result leaves it subscribed.
    /// </summary>
    void Instance_OnPurchaseSucceedCallBack(bool result, string sku)
    {
        if (result && sku == "remove_ads")
        {
            PlayerPrefs.SetString("RemoveAds", "true");
            AdsManager.Instance.OnItemPurchased -= Instance_OnPurchaseSucceedCallBack;
        }
    }
}
