// A class this assembly's callers use but that is not in the repository, written from the callers.
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// every other value is its member name (an unknown root name: the class name).
using quateza.WorkstepController.Types.FormFilling;

namespace quateza.WorkstepController.Types
{
    internal static class PdfFormFillTypes
    {
        public const string input_type_text = TextBoxFill.XmlRoot;
        public const string input_type_listBox = ListBoxFill.XmlRoot;
        public const string input_type_radioButtonGroup = RadioButtonGroupFill.XmlRoot;
        public const string input_type_checkbox = CheckBoxFill.XmlRoot;
        public const string input_type_comboBox = ComboBoxFill.XmlRoot;
    }
}
