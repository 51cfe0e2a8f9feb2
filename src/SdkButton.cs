/*
 * A labelled button that runs one asynchronous test and shows its state. Tapping turns it blue
 * with "Testing...", then invokes the content's test method with success and failure callbacks
 * that turn it green or red.
 */
using UnityEngine;
using UnityEngine.UI;

public class SdkButton : MonoBehaviour
{
    [SerializeField] private Text _label;
    [SerializeField] private Button _button;
    [SerializeField] private Text _btnText;

    private Image _buttonImage;

    public void SetContent(SdkButtonContent content)
    {
        _label.text = content.Label;
        // The image is cached here, so SetContent must run before the first tap. Each call also
        // adds another click listener.
        _buttonImage = _button.GetComponent<Image>();

        _button.onClick.AddListener(() =>
        {
            OnTestStart();

            content.TestMethod.Invoke(OnTestSuccess, OnTestFail);
        }
        );
    }

    private void OnTestStart()
    {
        _btnText.text = "Testing...";
        _buttonImage.color = Color.blue;
    }

    private void OnTestSuccess()
    {
        _btnText.text = "Success!";
        _buttonImage.color = Color.green;
    }

    private void OnTestFail()
    {
        _btnText.text = "FAILED";
        _buttonImage.color = Color.red;
    }
}
