/*
 * Reads and renames the on-state names in the appearance dictionaries of check and radio fields.
 * GetCheckBoxOnStates records, for each of N, D and R, the first state key that is not "Off".
 * RenameCheckBoxOnStates can later turn a "Yes" key in those subdictionaries back into the
 * recorded name. Both paths call CheckFieldType, which throws for any other field type.
 */
using pdftron.PDF;
using pdftron.SDF;

using System;
using System.Collections.Generic;

namespace quateza.Sdk.Pdf.PdfForms
{
    internal static class PdfFormCheckBoxHelper
    {
        public const string DefaultOnState = "Yes";
        public const string DefaultOffState = "Off";

        private static void CheckFieldType(Field field)
        {
            Field.Type t = field.GetType();

            if (t != Field.Type.e_check && t != Field.Type.e_radio)
                throw new ApplicationException($"Field of type {t} is not a checkbox field!");
        }

        /// <summary>
        /// These comparisons are invariant-culture and case-insensitive, so "yes" and "OFF" match
        /// too.
        /// </summary>
        public static bool IsDefaultOnState(string state)
        {
            return DefaultOnState.Equals(state, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsDefaultOffState(string state)
        {
            return DefaultOffState.Equals(state, StringComparison.InvariantCultureIgnoreCase);
        }

        public static Dictionary<string, string> GetCheckBoxOnStates(Field field)
        {
            var dict = new Dictionary<string, string>();

            var onStateNames = new[] { "N", "D", "R" };
            foreach (var name in onStateNames)
            {
                if (GetCheckBoxOnState(field, name, out var state))
                {
                    // Keys come from the fixed three-name array, so Add never sees a duplicate.
                    dict.Add(name, state);
                }
            }

            return dict;
        }

        /// <summary>
        /// Any exception while fetching AP or the named subdictionary yields false with an empty
        /// state. A subdictionary holding only "Off", or a non-dictionary entry, yields true with
        /// "Yes".
        /// </summary>
        public static bool GetCheckBoxOnState(Field field, string stateName, out string state)
        {
            Obj obj;

            // Called outside the try, so a wrong field type throws rather than returning false.
            CheckFieldType(field);

            try
            {
                obj = field.GetSDFObj().Get("AP").Value().Get(stateName).Value();
            }
            catch
            {
                state = string.Empty;
                return false;
            }

            if (obj.IsDict())
            {
                for (DictIterator it = obj.GetDictIterator(); it.HasNext(); it.Next())
                {
                    if (!IsDefaultOffState(it.Key().GetName()))
                    {
                        state = it.Key().GetName();
                        return true;
                    }
                }
            }

            state = DefaultOnState;
            return true;
        }

        public static void RenameCheckBoxOnStates(Dictionary<string, string> stateNames, Field field)
        {
            foreach (var state in stateNames)
            {
                if (!RenameCheckBoxOnState(state.Value, field, state.Key))
                {
                    // Failures in the rollover and down subdictionaries are tolerated; only a
                    // failure in N throws.
                    if (state.Key.Equals("R", StringComparison.InvariantCultureIgnoreCase) || state.Key.Equals("D", StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue; // ignore rollover and down states
                    }

                    throw new ApplicationException($"Field {field.GetName()} - failed to rename on state in state {state.Key} from {state.Value}!");
                }
            }
        }

        public static bool RenameCheckBoxOnState(string newState, Field field, string stateName)
        {
            Obj obj;

            CheckFieldType(field);

            // Renaming to "Yes" counts as done even when no "Yes" key exists.
            if (IsDefaultOnState(newState))
            {
                return true; // nothing to do, as there is nothing to rename to
            }
            try
            {
                obj = field.GetSDFObj().Get("AP").Value().Get(stateName).Value();
            }
            catch
            {
                return false;
            }

            if (obj.IsDict())
            {
                for (DictIterator it = obj.GetDictIterator(); it.HasNext(); it.Next())
                {
                    // Only the first "Yes" key is renamed. If the on key already has another name,
                    // the method returns false at 594.
                    if (IsDefaultOnState(it.Key().GetName()))
                    {
                        it.Key().SetName(newState);
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
