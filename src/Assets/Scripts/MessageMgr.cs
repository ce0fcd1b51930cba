/*
 * Lays out and fills a message box from values left in the shared Global object. MessageGroup
 * picks the style (1 notice, 2 error, 3 yes/no with OK and Cancel), MessageIndex picks the text,
 * the icon and some layout overrides, and MessageAdd supplies extra text. Callers attach button
 * actions through the set…Function methods, and closeMessage destroys the box's parent object,
 * advancing the tutorial at certain steps.
 */
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class MessageMgr : MonoBehaviour
{
    private Global gl;

    private Lang lang_mgr;

    public Image imageFrame;

    public Text textMessage;

    public Button buttonMessage;

    public Button buttonOk;

    public Button buttonCancel;

    public Text textButtonOk;

    public Text textButtonCancel;

    public Sprite spriteBg1;

    public Sprite spriteBg2;

    public RectTransform rectTrMessage1;

    public RectTransform rectTrMessage3;

    public RectTransform rectTrMessage4;

    public RectTransform rectTrIcon1;

    public RectTransform rectTrIcon3;

    public RectTransform rectTrIcon4;

    public Sprite[] spriteCharacter;

    public Sprite spritePlane;

    public Sprite spriteSlot;

    public Sprite spriteAirport;

    public Image imageIcon;

    private int messageIdx;

    private int messageType;

    // Use this for initialization
    void Start()
    {
        gl = SceneLoader.gl;

        lang_mgr = new Lang("language", "message_box_" + gl.Language.ToString());

        if (gl != null)
        {
            // These language codes use the smaller font size 26.
            if(gl.Language == 1 || gl.Language == 4 || gl.Language == 5 || gl.Language == 6)
                textMessage.fontSize = 26; 

            updateView();
        }
    }

    void updateView()
    {
        messageIdx = gl.MessageIndex;
        messageType = gl.MessageGroup;

        // Each style sets the frame sprite and size, the visible buttons and the text rectangle,
        // and plays its own sound. Groups other than 1-3 keep the prefab's layout.
        if(messageType == 1)
        {
            gl.PlaySound_NoticeMessage();
            imageFrame.sprite = spriteBg1;
            imageFrame.rectTransform.sizeDelta = new Vector2(808, 188);
            buttonMessage.gameObject.SetActive(true);
            buttonOk.gameObject.SetActive(false);
            buttonCancel.gameObject.SetActive(false);
            textMessage.rectTransform.sizeDelta = rectTrMessage1.sizeDelta;
            textMessage.rectTransform.anchoredPosition = rectTrMessage1.anchoredPosition;
        }
        else if(messageType == 2)
        {
            gl.PlaySound_ErrorMessage();
            imageFrame.sprite = spriteBg2;
            imageFrame.rectTransform.sizeDelta = new Vector2(808, 188);
            buttonMessage.gameObject.SetActive(true);
            buttonOk.gameObject.SetActive(false);
            buttonCancel.gameObject.SetActive(false);
            textMessage.rectTransform.sizeDelta = rectTrMessage1.sizeDelta;
            textMessage.rectTransform.anchoredPosition = rectTrMessage1.anchoredPosition;
        }
        else if(messageType == 3)
        {
            gl.PlaySound_YesNoQuestion();
            imageFrame.sprite = spriteBg1;
            imageFrame.rectTransform.sizeDelta = new Vector2(808, 258);
            buttonMessage.gameObject.SetActive(false);
            buttonOk.gameObject.SetActive(true);
            buttonCancel.gameObject.SetActive(true);
            textButtonOk.text = lang_mgr.getString("ok");
            textButtonCancel.text = lang_mgr.getString("cancel");
            textMessage.rectTransform.sizeDelta = rectTrMessage3.sizeDelta;
            textMessage.rectTransform.anchoredPosition = rectTrMessage3.anchoredPosition;
        }

        // Messages 55, 56 and 111 override the style with a smaller frame, layout 4 and a plane,
        // slot or airport icon.
        if (messageIdx == 55 || messageIdx == 56 || messageIdx == 111)
        {
            imageFrame.rectTransform.sizeDelta = new Vector2(740, 168);
            imageFrame.sprite = spriteBg1;
            textMessage.rectTransform.sizeDelta = rectTrMessage4.sizeDelta;
            textMessage.rectTransform.anchoredPosition = rectTrMessage4.anchoredPosition;
            imageIcon.rectTransform.anchoredPosition = rectTrIcon4.anchoredPosition;
            imageIcon.rectTransform.sizeDelta = rectTrIcon4.sizeDelta;
            if (messageIdx == 55)
                imageIcon.sprite = spritePlane;
            else if (messageIdx == 56)
                imageIcon.sprite = spriteSlot;
            else if (messageIdx == 111)
                imageIcon.sprite = spriteAirport;
        }
        else
        {
            // Otherwise the icon is the character sprite for the group, which is used as a 1-based
            // index (group 1 takes index 0). Messages 195 and 196 are the exception and always
            // take index 1.
            if(messageIdx == 195 || messageIdx == 196)
                imageIcon.sprite = spriteCharacter[1];
            else
                imageIcon.sprite = spriteCharacter[messageType - 1];
            imageIcon.rectTransform.sizeDelta = rectTrIcon1.sizeDelta;
            if (messageType == 3)
                imageIcon.rectTransform.anchoredPosition = rectTrIcon3.anchoredPosition;
            else
                imageIcon.rectTransform.anchoredPosition = rectTrIcon1.anchoredPosition;
        }

        // Text modes by index: the first set appends MessageAdd on a new line (for example, "Not
        // enough cash" and "$500" give two lines); the second uses the content as a format string
        // with MessageAdd as {0}; -1 shows MessageAdd alone; any other index shows the content
        // unchanged.
        if (messageIdx == 0 || messageIdx == 1 || messageIdx == 15 || messageIdx == 30 || messageIdx == 55 || messageIdx == 56 || messageIdx == 69 || messageIdx == 111 || messageIdx == 105)
            textMessage.text = string.Format("{0}\n{1}", gl.MessageContent[messageIdx], gl.MessageAdd);
        else if(messageIdx == 14 || messageIdx == 57 || messageIdx == 63 || messageIdx == 77 || messageIdx == 78 || messageIdx == 87 || messageIdx == 123
            || messageIdx == 124 || messageIdx == 125 || messageIdx == 163 || messageIdx == 171)
            textMessage.text = string.Format(gl.MessageContent[messageIdx], gl.MessageAdd);
        else if (messageIdx == -1)
            textMessage.text = gl.MessageAdd;
        else
            textMessage.text = gl.MessageContent[messageIdx];
    }


    public void closeMessage()
    {
        if (gl.TutorialOn)
        {
            // && binds tighter than ||, so this advances at tutorial step 14 for any message, or
            // at step 21 only for message 56.
            if (gl.TutorialIdx == 14 || gl.TutorialIdx == 21 && messageIdx == 56)
                SceneLoader.tutorialMgr.Next();
        }

        gl.PlaySound_ClickButton();

        // Destroys the parent, so the box's container goes with it.
        Destroy(transform.parent.gameObject);
    }

    /// <summary>
    /// Each setter clears listeners added from code before adding one, so repeated calls leave a
    /// single callback. Listeners assigned in the Inspector are persistent, and RemoveAllListeners
    /// does not remove them.
    /// </summary>
    public void setFunction(UnityEngine.Events.UnityAction _func)
    {
        this.buttonOk.onClick.RemoveAllListeners();
        this.buttonOk.onClick.AddListener(_func);
    }

    public void setCloseFunction(UnityEngine.Events.UnityAction _func)
    {
        this.buttonMessage.onClick.RemoveAllListeners();
        this.buttonMessage.onClick.AddListener(_func);
    }

    public void setCancelFunction(UnityEngine.Events.UnityAction _func)
    {
        this.buttonCancel.onClick.RemoveAllListeners();
        this.buttonCancel.onClick.AddListener(_func);
    }
}
