/*
 * Contract for cell view models that can signal a request to be resized.
 */
using System;

namespace App.Classes.Kit
{
    public interface ICellViewModel
    {
        void ForceUpdateSize();

        event EventHandler SizeUpdateRequested;
    }
}
