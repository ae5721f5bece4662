/*
 * Holds string constants that are each one Unicode Private Use Area character, so a view shows an
 * icon by setting its text to a constant; these render as icons only in a font that defines glyphs
 * for them.
 */
using System;

namespace ZalnoZo.XForms.Resources
{
    public class AppIconsFont
    {
        public const string Plus = "\ue901";
        public const string HistoryClock = "\ue902";
        public const string Home = "\ue903";
        public const string Coins = "\ue904";
        public const string Tooltip = "\ue905";
        public const string Filter = "\ue906";
        public const string Calendar = "\ue907";
        public const string PlusCorner = "\ue908";
        public const string Download = "\ue909";
        public const string Comment = "\ue910";
        public const string CloseCorner = "\ue911";
        public const string PaperPlane = "\ue914";
        public const string PaperClip = "\ue915";
        public const string Object = "\ue917";
        public const string BadSleep = "\ue918";
        public const string ProfileType = "\ue919";
        public const string Compress = "\ue90a";
        public const string ArrowRight = "\ue90b";
        public const string ChevronDown = "\ue90f";
        public const string Food = "\ue91e";
        public const string Car = "\ue91d";
        public const string Trash = "\ue90d";
        public const string Edit = "\ue90c";
        public const string CheckBadge = "\ue91c";
        /// <summary>
        /// The list is not in code-point order, so check a new icon's code against every entry, not
        /// just the last line.
        /// </summary>
        public const string Formation = "\ue900";
        public const string Conference = "\ue920";
        public const string Workshop = "\ue921";
        public const string EllipsisH = "\ue922";
        public const string Reunion = "\ue91f";
    }
}
