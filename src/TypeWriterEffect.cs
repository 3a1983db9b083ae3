/*
 * Reveals a Text's contents one character at a time, then enables a parent FadeOutController1 if
 * one exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TypeWriterEffect : MonoBehaviour
{
    public float delay = 0.125f;
    private Text txt;
    private string story;
    private void Start()
    {
        txt = GetComponent<Text>();
        story = txt.text;
        txt.text = string.Empty;
        StartCoroutine("PlayText");
    }
    IEnumerator PlayText()
    {
        foreach (char c in story)
        {
            txt.text += c;
            // At the default delay, a 40-character text takes 40 × 0.125 = 5 seconds.
            yield return new WaitForSeconds(delay);
        }


        print("hello Evtavio");
        // Without that parent component, the object stays active showing the full text.
        if (GetComponentInParent<FadeOutController1>())
        {
            GetComponentInParent<FadeOutController1>().enabled = true;
            gameObject.SetActive(false);
        }
    }
}
