/*
 * At Awake, sets this object's Text from the field that matches the system language. Both Chinese
 * enum values use txtChinese, and any other language, including ChineseTraditional, gets English.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localise : MonoBehaviour 
	{
    public string txtEnglish;
    public string txtKorean;
    public string txtJapanese;
    public string txtChinese;
 

    void Awake()
    {
        Text LanguageText = GetComponent<Text>();

        switch (Application.systemLanguage)

                {

                case SystemLanguage.ChineseSimplified:
                          LanguageText.text = txtChinese;
                             break;
                         
                 case SystemLanguage.Chinese:
                          LanguageText.text = txtChinese;
                                 break;
                 

                 case SystemLanguage.Korean:
                          LanguageText.text = txtKorean;
                                 break;
                 case SystemLanguage.Japanese:
                          LanguageText.text = txtJapanese;
                                 break;
                 default:
                          LanguageText.text = txtEnglish;
                                 break;
        }

        // Turns a literal backslash followed by n, typed into the inspector strings, into a real
        // line break, so each such pair splits the text onto a new line.
        LanguageText.text = LanguageText.text.Replace("\\n", "\n");
    }

}
