/*
 * Defines the callback that receives the date and time chosen in a picker.
 */
using System;

namespace App.Classes.Kit
{
    public delegate void DatePickerSelectedHandler(DateTime selectedDateTime);
}
