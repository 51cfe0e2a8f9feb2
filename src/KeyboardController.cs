/*
 * Opens the native touch-screen keyboard and polls it each frame, capping text length and
 * reporting changes and closing through SendMessage on the same GameObject. OpenKeyboard must be
 * called first, because it enables the component so that Update runs. Update disables the
 * component again once the keyboard closes.
 */
using UnityEngine;

public class KeyboardController : MonoBehaviour
{

    /// <summary>
    /// Payload sent with TouchKeyboardDone, holding the closing status and the final text.
    /// </summary>
    public class KeyboardResult
    {
        public TouchScreenKeyboard.Status status;
        public string text;
    }

    private TouchScreenKeyboard activeKeyboard;
    /// <summary>
    /// Last text reported, so TouchKeyboardUpdate fires only when the text actually changes.
    /// </summary>
    private string textToEdit;
    private int characterLimit;

    public void OpenKeyboard(string initialText, TouchScreenKeyboardType type, int limit)
    {
        textToEdit = initialText;
        activeKeyboard = TouchScreenKeyboard.Open(textToEdit, type, false, false, false, false, string.Empty);
        characterLimit = limit;
        enabled = true;
    }

    private void Update()
    {
        if (activeKeyboard != null)
        {
            // Trims overlong input in place: with a limit of 10, a 12-character entry keeps its
            // first 10 characters.
            if (activeKeyboard.text.Length > characterLimit)
            {
                activeKeyboard.text = activeKeyboard.text.Substring(0, characterLimit);
            }

            switch (activeKeyboard.status)
            {
                case TouchScreenKeyboard.Status.Done:
                case TouchScreenKeyboard.Status.Canceled:
                case TouchScreenKeyboard.Status.LostFocus:
                    SendMessage("TouchKeyboardDone", new KeyboardResult { status = activeKeyboard.status, text = activeKeyboard.text }, SendMessageOptions.DontRequireReceiver); 
                    // Clearing the reference and disabling the component stop polling until the
                    // next OpenKeyboard call.
                    activeKeyboard = null;
                    enabled = false;
                    break;
                case TouchScreenKeyboard.Status.Visible:
                    if (textToEdit != activeKeyboard.text)
                    {
                        textToEdit = activeKeyboard.text;
                        SendMessage("TouchKeyboardUpdate", activeKeyboard.text, SendMessageOptions.DontRequireReceiver);
                    }
                    break;
            }
        }
    }
}
