/*
 * Holds grid row, column, column span and a visibility flag for one entry; setters raise no change
 * notifications.
 */
namespace ZalnoZo.XForms
{
   public class ListEspace
    {
        public int GridColumn { get; set; }
        public int GridRow { get; set; }
        public int ColumnSpan { get; set; }
        private bool _isVisible;
        public bool IsVisible { get { return _isVisible; } set { _isVisible = value; } }

    }
}
