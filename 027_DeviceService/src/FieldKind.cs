/// <summary>
/// Lists six form field kinds, with explicit values zero through five.
/// </summary>
public enum FieldKind
{
    SignatureField = 0,
    CheckBox = 1,
    RadioButton = 2,
    TextBox = 3,
    ComboBox = 4,
    ListBox = 5,
}
