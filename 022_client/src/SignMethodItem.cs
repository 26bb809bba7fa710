/*
 * Wraps each SignMethod value with a translated display name for use in combo boxes. GetAllMethods
 * builds the full list once from the enum and caches it. FillComboBox filters that list by the
 * caller's flags, and SelectMethodInCombo then picks the entry for a given method, falling back to
 * the first item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using quateza.client.Classes.PdfHandling.Types;
using quateza.client.Classes.Utils;

internal sealed class SignMethodItem
{
    /// <summary>
    /// Filled on the first GetAllMethods call and reused afterwards, so display names are
    /// translated only once per process.
    /// </summary>
    private static List<SignMethodItem> allMethods;
    public SignMethodItem(string name, SignMethod signMethod)
    {
        Name = name;
        SignMethod = signMethod;
    }

    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(StringResolver.GetString(-378100488));
    public SignMethod SignMethod { get; private set; }
    public string Name { get; private set; }

    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Returns false once the first item with a matching SignMethod has been selected. With no
    /// match it returns true. In that case it logs a warning and selects the first item only when
    /// nothing is selected yet and the list is not empty; otherwise it leaves the current selection
    /// as it is.
    /// </summary>
    public static bool SelectMethodInCombo(ComboBox comboBox, SignMethod signMethod)
    {
        foreach (object o in comboBox.Items)
        {
            SignMethodItem item = o as SignMethodItem;
            if (item != null)
            {
                if (item.SignMethod == signMethod)
                {
                    comboBox.SelectedItem = o;
                    return false;
                }
            }
        }

        // fallback to first index
        if (comboBox.SelectedItem == null && comboBox.Items.Count > 0)
        {
            logger.Warn(StringResolver.GetString(-378100607) + Enum.GetName(typeof(SignMethod), signMethod) + StringResolver.GetString(-378100571));
            comboBox.SelectedItem = comboBox.Items[0];
            return true;
        }

        return true;
    }

    public static SignMethodItem Create(string name)
    {
        return Create(SignMethodParser.ParseSignMethod(name));
    }

    public static SignMethodItem Create(SignMethod signMethod)
    {
        // The translation key is the enum member's name, so renaming a member changes which text
        // it shows.
        return new SignMethodItem(Translator.Translate(StringResolver.GetString(-378099871), signMethod.ToString()), signMethod);
    }

    public static SignMethodItem[] GetAllMethods()
    {
        if (allMethods == null)
        {
            allMethods = new List<SignMethodItem>();

            string[] names = Enum.GetNames(typeof(SignMethod));
            foreach (string s in names)
            {
                allMethods.Add(Create(s));
            }
        }
        // Each call returns a new array, but the items in it are the shared cached instances.
        return allMethods.ToArray();
    }

    public static void FillComboBox(ComboBox comboBox, bool allowAsk, bool allowInline, bool hideTablet, bool hideStamp)
    {
        comboBox.Items.Clear();

        // Hiding tablet methods also hides the inline method: with allowInline true and hideTablet
        // true, TabletPOSinline is still removed.
        bool inlineAllowed = allowInline && !hideTablet;

        foreach (SignMethodItem item in GetAllMethods())
        {
            bool visible = true;

            // hide tablet signing methods if NO tablet sign action is allowed
            if (hideTablet)
            {
                if (SignHelper.IsActionAllowed(item.SignMethod, SignAction.Tablet))
                {
                    visible = false;
                }
            }
            // hide stamp signing methods if NO stamp sign action is allowed
            if (hideStamp)
            {
                if (SignHelper.IsActionAllowed(item.SignMethod, SignAction.Stamp))
                {
                    visible = false;
                }
            }
            if (item.SignMethod == SignMethod.Ask && !allowAsk)
            {
                visible = false;
            }
            if (item.SignMethod == SignMethod.TabletPOSinline && !inlineAllowed)
            {
                visible = false;
            }

            if (visible)
            {
                comboBox.Items.Add(item);
            }
        }
    }
}
