/*
 * Each frame that the input field's text changes, the text is copied into a separate Text: cleared
 * when empty, shown as-is when it starts with an ASCII letter, and otherwise passed through
 * PersianChar.UnityPersianText.
 */
using UnityEngine;
using UnityEngine.UI;
public class PersianInputField : MonoBehaviour
{
    public InputField myTextBox;
    public Text persianText;

    private PersianChar converter;
    private string lastString;

    public string text
    {
        get { return persianText.text; }
        set { persianText.text = value; }
    }
    public string unityText
    {
        get { return myTextBox.text; }
        // Updating lastString as well means Update sees no change, so persianText keeps its old
        // value.
        set { lastString = myTextBox.text = value; }
    }

    void Start()
    {
        converter = new PersianChar();
    }


    void Update()
    {
        if(myTextBox.text != lastString)
        {
            lastString = myTextBox.text;
            if(string.IsNullOrEmpty(lastString))
            {
                persianText.text = "";
                return;
            }

            // Only the first character decides, so input such as "Hi" followed by Persian words
            // stays unconverted.
            if (IsEnglishLetter(lastString[0]))//if english letter show text without conversion
            {
                persianText.text = lastString;
                return;
            }

            persianText.text = converter.UnityPersianText(lastString);
        }
    }

    public static bool IsEnglishLetter(char ch)
    {
        var code = (int)ch;

        // Only A–Z and a–z count, so digits and accented letters return false.
        if (code >= 0x0041 && code <= 0x005A) return true;
        if (code >= 0x0061 && code <= 0x007A) return true;

        return false;
    }
}
