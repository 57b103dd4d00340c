/*
 * Picker modes, with DateTime as 0 and Date as 1.
 */
using System;

namespace App.Classes.Kit
{
    public enum PickerMode
    {
        DateTime = 0,
        Date = 1
    }
}
