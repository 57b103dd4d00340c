/*
 * Contract for checking picker support and showing a picker with a selection callback.
 */
using System;

namespace App.Classes.Kit
{
    public interface IDatePickerService
    {
        bool IsSupported();

        void ShowDateTimePicker(DateTime selectedDateTime, DatePickerSelectedHandler OnDatePickerHandler);
    }
}
