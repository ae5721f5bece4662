/*
 * Contract that raises one event when the keyboard appears and another when it hides.
 */
using System;

namespace ZalnoZo.XForms.Interfaces
{
    public interface IKeyboardService
    {
        event EventHandler KeyboardIsShown;
        event EventHandler KeyboardIsHidden;
    }
}
