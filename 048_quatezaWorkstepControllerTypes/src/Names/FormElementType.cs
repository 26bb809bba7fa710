// A class this assembly's callers use but that is not in the repository, written from the callers.
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// every other value is its member name (an unknown root name: the class name).

namespace quateza.WorkstepController.Types
{
    internal static class FormElementType
    {
        public const string TextBox = FormFilling.TextBox.XmlRoot;
        public const string ListBox = FormFilling.ListBox.XmlRoot;
        public const string ComboBox = FormFilling.ComboBox.XmlRoot;
        public const string RadioButton = FormFilling.RadioButton.XmlRoot;
        public const string CheckBox = FormFilling.CheckBox.XmlRoot;
    }
}
