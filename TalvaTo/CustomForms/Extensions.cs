/*
 * Adds extension methods that create a Label, TextBox or ComboBox, parent it to the given control
 * and copy that control's font onto it, so a form can be built in code with one call per control.
 * Each method returns the new control for further setup.
 */
using System.Windows.Forms;

namespace TalvaTo.CustomForms
{
    public static class Extensions
    {

        /// <summary>
        /// These are the default widths when a caller omits Width; a width of zero or less leaves
        /// the control at its own default width.
        /// </summary>
        const int DEFAULT_TEXTBOX_WIDTH = 120;
        const int DEFAULT_COMBOBOX_WIDTH = 120;

        public static Label CreateLabel(this Control Parent, string LabelText, string Tag = null)
        {
            Label lbl = new Label();
            lbl.Parent = Parent;
            lbl.Text = LabelText;
            // Tag is only assigned when it has text, so a null or empty argument leaves the
            // control's Tag as null.
            if (!StringTools.NullOrEmpty(Tag)) lbl.Tag = Tag;
            lbl.Font = Parent.Font;
            return lbl;
        }

        public static TextBox CreateTextBox(this Control Parent, string TextBoxName, int Width = DEFAULT_TEXTBOX_WIDTH, string Tag = null)
        {
            TextBox tTextBox = new TextBox();
            tTextBox.Parent = Parent;
            if (Width > 0) tTextBox.Width = Width;
            tTextBox.Name = TextBoxName;
            if (!StringTools.NullOrEmpty(Tag)) tTextBox.Tag = Tag;
            tTextBox.Font = Parent.Font;
            return tTextBox;
        }

        /// <summary>
        /// Creates a new <code>ComboBox</code> object within the parent control.
        /// </summary>
        /// <param name="Parent"></param>
        /// <param name="ComboBoxName"></param>
        /// <param name="Width"></param>
        /// <param name="Tag"></param>
        /// <returns></returns>
        public static ComboBox CreateComboBox(this Control Parent, string ComboBoxName, int Width = DEFAULT_COMBOBOX_WIDTH, string Tag = null)
        {
            ComboBox tComboBox = new ComboBox();
            tComboBox.Parent = Parent;
            if (Width > 0) tComboBox.Width = Width;
            tComboBox.Name = ComboBoxName;
            if (!StringTools.NullOrEmpty(Tag)) tComboBox.Tag = Tag;
            tComboBox.Font = Parent.Font;
            return tComboBox;
        }
    }
}
