/*
 * Asks for a password twice and enables OK only while both boxes are non-empty and hold the same
 * text. The designer wires both boxes' TextChanged to ValidateInput. The constructor builds the
 * controls, translates the button and label texts, then runs the check once. GetPassword returns
 * the first box's text.
 */
#region usings

using System;

#endregion

sealed partial class PasswordConfirmDialog : AccentForm
{
    HoverImageLabel labelInputInstructions;
    BorderedTextBox textBoxInput;
    BorderedTextBox textBoxInput2;
    HoverImageLabel labelTitle;
    private StyledFlowPanel table;
    ThemedButton.PrimaryStyle buttonOkay;
    ThemedButton.MutedStyle buttonCancel;

    public PasswordConfirmDialog(PendingRequest request) : base(request)
    {
        InitializeComponent();
        Shown += new EventHandler(OnShown);
        InitializeForm();
        buttonOkay.Text = Translator.Translate(StringResolver.GetString(-378133771));
        buttonCancel.Text = Translator.Translate(StringResolver.GetString(-378131209));
        labelInputInstructions.Text = Translator.Translate("AddUser", StringResolver.GetString(-378089370));
        labelTitle.Text = Translator.Translate("AddUser", StringResolver.GetString(-378131266));
        // Null arguments are ignored by the check; with both boxes empty, OK starts disabled.
        ValidateInput(null, null);
    }

    private void OnShown(object sender, EventArgs e)
    {
        BringToFront();
        textBoxInput.Focus();
    }

    public string GetPassword()
    {
        return textBoxInput.Text;
    }

    private void ValidateInput(object sender, EventArgs e)
    {
        // Example: "abc" and "abc" enable OK; "abc" and "abd", or any empty box, disable it.
        buttonOkay.Enabled = !string.IsNullOrEmpty(textBoxInput.Text) && !string.IsNullOrEmpty(textBoxInput2.Text) && textBoxInput2.Text == textBoxInput.Text;
    }
}
