// Stand-in for MarkUX's InputField view (outside Unity asset): a text entry whose text is shown by its InputText label and
// whose change runs its TextChanged action.
using UnityEngine;

namespace MarkUX.Views
{
    public class InputField : View
    {
        private Label _inputText;

        /// <summary>The label showing the entered text; made as a child view the first time it is asked for if none is set.</summary>
        public Label InputText
        {
            get
            {
                if (_inputText == null)
                {
                    var go = new GameObject("InputText");
                    go.transform.SetParent(transform, false);
                    _inputText = go.AddComponent<Label>();
                }
                return _inputText;
            }
            set { _inputText = value; }
        }

        /// <summary>Runs when the entered text changes (TextChanged="Method" in the markup), with this field as its source.</summary>
        public ViewAction TextChanged;

        /// <summary>The entered text (the same text the InputText label shows); entering it runs TextChanged.</summary>
        public string Text
        {
            get { return InputText.Text; }
            set
            {
                InputText.Text = value ?? string.Empty;
                TextChanged.Trigger();
            }
        }
    }
}
