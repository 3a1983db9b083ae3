/*
 * Covers DialogBox popups: how "yes" and "no" act according to the popup's name, what the rate-us
 * and remove-ads answers save to PlayerPrefs, and which parts each SetPopUpDetails overload shows.
 * Boxes are made from the ads prefab and answered through Play commands. Each test ends by
 * checking that answered popups have closed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests
{
    /// <summary>
    /// Makes a box from the prefab without filling it in, so a test can pick the overload.
    /// </summary>
    static DialogBox New(GamePlayScene scene)
    {
        return Object.Instantiate(scene.ads.dialogBoxPrefab).GetComponent<DialogBox>();
    }

    /// <summary>
    /// Passes the name as both popup name and heading, with two buttons, no image and an empty
    /// bottom line, then waits one short step.
    /// </summary>
    static DialogBox Open(GamePlayScene scene, string name)
    {
        DialogBox box = New(scene);
        box.SetPopUpDetails(name, name, "Yes", "No", "Sure?", null, "");
        Play.Do("wait 0.05");
        return box;
    }

    static string Label(Button button)
    {
        return button.GetComponentInChildren<Text>().text;
    }

    [Fact]
    public void EvenLevelRateUsYesOpensTheStoreAndSavesTheClick()
    {
        GamePlayScene scene = Play.Level(2);
        // Winning level 2 must leave exactly one popup, the rate-us one.
        Play.Do(Play.Win2);
        DialogBox popup = Assert.Single(Object.FindObjectsOfType<DialogBox>());
        Assert.Equal("Rate Us", popup.headingText.text);
        // Console output is captured so the store link written by OpenURL can be checked; finally
        // restores the console even if "yes" throws.
        TextWriter console = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        try
        {
            Play.Do("yes");
        }
        finally
        {
            System.Console.SetOut(console);
        }
        // The link is the Play Store page built from the application identifier.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + Application.identifier, output.ToString());
        Assert.Equal("true", PlayerPrefs.GetString("RateUsClicked"));
        Assert.Empty(Object.FindObjectsOfType<DialogBox>());
    }

    [Fact]
    public void PopupButtonsActByThePopupsNameAndClose()
    {
        GamePlayScene scene = Play.Level(1);
        scene.ads.ShowConsentPopup();
        Play.Do("wait 0.05", "yes");
        Assert.True(scene.ads.consentGiven);
        // On AgePopUp, "yes" withdraws the consent just given.
        Open(scene, "AgePopUp");
        Play.Do("yes");
        Assert.False(scene.ads.consentGiven);
        Open(scene, "AgePopUp");
        // Answering "no" and then "yes" ends with consent given again.
        Play.Do("no", "yes");
        Assert.True(scene.ads.consentGiven);
        scene.ads.ShowConsentPopup();
        Play.Do("wait 0.05", "no");
        Assert.False(scene.ads.consentGiven);
        Open(scene, "RateUsPopUp");
        Play.Do("no");
        Open(scene, "RemoveAdsPopUp");
        Play.Do("no");
        // Declining rate-us and remove-ads saves neither key, so both read as empty.
        Assert.Equal("", PlayerPrefs.GetString("RateUsClicked") + PlayerPrefs.GetString("RemoveAds"));
        Assert.Empty(Object.FindObjectsOfType<DialogBox>());
    }

    [Fact]
    public void RemoveAdsIsSavedOnlyWhenBillingAnswersPaid()
    {
        GamePlayScene scene = Play.Level(1);
        Open(scene, "RemoveAdsPopUp");
        Play.Do("yes");
        // Without a paid answer from billing, "yes" saves nothing yet still closes the popup.
        Assert.Equal("", PlayerPrefs.GetString("RemoveAds"));
        Assert.Empty(Object.FindObjectsOfType<DialogBox>());
        scene.ads.SetPaidAnswerForTest(true);
        Open(scene, "RemoveAdsPopUp");
        Play.Do("yes");
        Assert.Equal("true", PlayerPrefs.GetString("RemoveAds"));
    }

    [Fact]
    public void PopupVariantsKeepOnlyTheirButtonsTextsAndImage()
    {
        GamePlayScene scene = Play.Level(1);
        Sprite art = new Sprite();
        DialogBox two = Open(scene, "Two"), pictured = New(scene), one = New(scene), bare = New(scene);
        // A null image and no bottom line hide both parts.
        Assert.False(two.displayImage.gameObject.activeSelf || two.bottomLineText.gameObject.activeSelf);
        Assert.True(two.negativeButton.gameObject.activeSelf && two.instructionText.gameObject.activeSelf);
        Assert.Equal(("Yes", "No"), (Label(two.positiveButton), Label(two.negativeButton)));
        // With two buttons, they sit 150 units either side of centre.
        Assert.Equal((-150f, 150f), (two.positiveButton.GetComponent<RectTransform>().anchoredPosition.x, two.negativeButton.GetComponent<RectTransform>().anchoredPosition.x));
        // hasBottomLine must be set before SetPopUpDetails for the bottom line to show.
        pictured.hasBottomLine = true;
        pictured.SetPopUpDetails("Pictured", "Heading", "Ok", "Cancel", "Text", art, "Bottom");
        Assert.True(pictured.displayImage.gameObject.activeSelf && pictured.bottomLineText.gameObject.activeSelf);
        Assert.Same(art, pictured.displayImage.overrideSprite);
        Assert.Equal("Bottom", pictured.bottomLineText.text);
        // The five-argument form keeps one button, centred at x 0, and hides the null image.
        one.SetPopUpDetails("One", "Heading", "Ok", "Text", null);
        Assert.False(one.negativeButton.gameObject.activeSelf || one.displayImage.gameObject.activeSelf);
        Assert.Equal(0f, one.positiveButton.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(("Ok", "Text"), (Label(one.positiveButton), one.instructionText.text));
        // The four-argument form shows only heading, image and one button, with no instruction
        // text.
        bare.SetPopUpDetails("Bare", "Heading", "Ok", art);
        Assert.False(bare.negativeButton.gameObject.activeSelf || bare.instructionText.gameObject.activeSelf);
        Assert.True(bare.displayImage.gameObject.activeSelf && bare.positiveButton.gameObject.activeSelf);
        Assert.Equal(("Heading", "Ok"), (bare.headingText.text, Label(bare.positiveButton)));
    }
}
