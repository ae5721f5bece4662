/*
 * Defines eight messaging keys as string constants whose values equal their member names, so
 * senders and subscribers that use these constants agree on the exact text.
 */
using System.Dynamic;

namespace ZalnoZo.XForms
{
    public class MessageKeys
    {
        public const string MessageValidationSession = "MessageValidationSession";
        public const string MessageValidationMachine = "MessageValidationMachine";
        public const string ChangeToolbar = "ChangeToolbar";
        public const string ToolbarColor = "ToolbarColor";
        public const string ChangeStatutBarColor = "ChangeStatutBarColor";
        public const string ChangePin = "ChangePin";
        public const string Message_EnterFullScreen = "Message_EnterFullScreen";
        public const string Message_ExitFullScreen = "Message_ExitFullScreen";
    }
}
