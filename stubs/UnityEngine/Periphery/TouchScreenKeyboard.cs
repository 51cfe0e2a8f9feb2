// Stand-in for Unity's TouchScreenKeyboard (engine not available here; the host types and closes it).
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default,
        ASCIICapable,
        NumbersAndPunctuation,
        URL,
        NumberPad,
        PhonePad,
        NamePhonePad,
        EmailAddress
    }

    public class TouchScreenKeyboard
    {
        public enum Status
        {
            Visible,
            Done,
            Canceled,
            LostFocus
        }

        static TouchScreenKeyboard()
        {
            Engine.Resetting += () => Current = null;
        }

        private TouchScreenKeyboard(string text)
        {
            this.text = text;
        }

        /// <summary>Stand-in host API: the open keyboard, null when none is open.</summary>
        public static TouchScreenKeyboard Current { get; private set; }

        public string text { get; set; }

        public Status status { get; private set; }

        public bool active => status == Status.Visible;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            Current = new TouchScreenKeyboard(text);
            return Current;
        }

        /// <summary>Stand-in host API: Done, Canceled or LostFocus closes the keyboard.</summary>
        public void SetStatus(Status status)
        {
            this.status = status;
            if (status != Status.Visible && Current == this)
                Current = null;
        }
    }
}
