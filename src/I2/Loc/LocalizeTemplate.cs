/*
 * Fills the localized texts with caller-supplied values after each normal localization pass. Both
 * translated strings are used as composite format templates. They are filled from a parameter list
 * that SetParameter grows on demand, and the results go to EventDoLocalize. If a placeholder has
 * no matching value, the pass logs a warning and the event is not raised.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using I2.Loc;

namespace I2.Loc
{
    public class LocalizeTemplate : Localize
    {
        private object [] _parameters = {};

        public void SetParameter(int index, object parameter)
        {
            // Negative indices are ignored without any message.
            if (index >= 0)
            {
                // The array grows to exactly index + 1 slots and keeps the old values. For
                // example, length 1 with index 3 gives four slots, and slots 1 and 2 stay null.
                if (index >= _parameters.Length)
                {
                    object[] tmp = new object[index + 1];
                    _parameters.CopyTo(tmp, 0);
                    _parameters = tmp;
                }
                _parameters[index] = parameter;
            }
        }

        public override void OnLocalize(bool Force = false)
        { 
            base.OnLocalize(Force);
            try
            {
                if (!String.IsNullOrEmpty(MainTranslation))
                {
                    // Each {n} placeholder needs n < _parameters.Length, or string.Format throws
                    // FormatException.
                    MainTranslation = string.Format(MainTranslation, _parameters);
                }

                if (!String.IsNullOrEmpty(SecondaryTranslation))
                {
                    SecondaryTranslation = string.Format(SecondaryTranslation, _parameters);
                }

                if (EventDoLocalize != null)
                {
                    EventDoLocalize.Invoke(MainTranslation, SecondaryTranslation);
                }
            }
            catch (FormatException)
            {
                // The exception skips the remaining steps, so the event is not raised for this
                // pass. MainTranslation may already have been replaced.
                Debug.LogWarning("Incorrect number of parameters for localization: " + _parameters.Length);
            }
        }
    }
}
