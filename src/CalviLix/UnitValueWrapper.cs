/*
 * Pairs a value with a unit label and prints them separated by a space, so 5 with "m" gives "5 m";
 * a null Value throws.
 */
using UnityEngine;

namespace CalviLix {
    public class UnitValueWrapper {
        public string Unit;
        public object Value;

        public UnitValueWrapper(object value, string unit) {
            Value = value;
            Unit = unit;
        }

        public override string ToString() {
            return Value.ToString() + " " + Unit;
        }
    }
}
