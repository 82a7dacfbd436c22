/*
 * Builds message dialogs from a prefab and keeps the most recently awoken manager in Instance.
 */
using UnityEngine;

public class MessageDialogManager : MonoBehaviour
{
    public static MessageDialogManager Instance;

    public GameObject messageDialogPrefab;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows a new dialog; a non-empty dialogName names its object.
    /// </summary>
    public MessageDialog NewMessageDialog(string title, string message, MessageDialog.DialogTypes dialogType, string dialogName)
    {
        MessageDialog dialog = Instantiate(messageDialogPrefab).GetComponent<MessageDialog>();
        // With a null or empty name, the clone keeps Unity's default name, which is the prefab's
        // name followed by "(Clone)".
        if (!string.IsNullOrEmpty(dialogName))
        {
            dialog.name = dialogName;
        }
        dialog.Show(title, message, dialogType);
        return dialog;
    }
}
