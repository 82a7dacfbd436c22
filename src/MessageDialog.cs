using UnityEngine;
using UnityEngine.UI;

public class MessageDialog : MonoBehaviour
{
    public enum DialogTypes { Info, Question, Alert }

    public Text titleText;
    public Text messageText;
    public GameObject okButton;
    public GameObject yesButton;
    public GameObject noButton;

    public DialogTypes dialogType { get; private set; }

    /// <summary>
    /// -1 until answered, then the answer button's value: 1 for yes or ok, 0 for no.
    /// </summary>
    public int QuestionResponse { get; private set; } = -1;

    public int MessageFontSize
    {
        get { return messageText.fontSize; }
        set { messageText.fontSize = value; }
    }

    public void Show(string title, string message, DialogTypes type)
    {
        dialogType = type;
        titleText.text = title;
        messageText.text = message;
        okButton.SetActive(type != DialogTypes.Question);
        yesButton.SetActive(type == DialogTypes.Question);
        noButton.SetActive(type == DialogTypes.Question);
    }

    /// <summary>
    /// The answer buttons call this with their value; the dialog then closes.
    /// </summary>
    public void OnAnswerButton(int response)
    {
        QuestionResponse = response;
        Destroy(gameObject);
    }
}
