using Avalonia.Controls;

namespace VSPaintMVVM.Helpers
{
    public static class TextBoxHelpers
    {
        /// <summary>
        /// Puts the keyboard focus in the box, caret at the end of its text.
        /// </summary>
        public static void ActivateAvaloniaTextBox(this TextBox textBox)
        {
            textBox.Focus();
            textBox.CaretIndex = textBox.Text?.Length ?? 0;
        }
    }
}
