/*
 * Holds one detail offer with its list of tariff key/value pairs and the grid column used to place
 * it. IsVisible starts true and, like every other property here, raises no change notification.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class TarifModel
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    public class DetailOffreModel
    {
        private bool _isVisible = true;

        public string Code { get; set; }

        public int detail_offre_id { get; set; }

        public string Libelle { get; set; }

        public List<TarifModel> ListeTarifs { get; set; }

        public int GridColumn { get; set; }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                _isVisible = value;
            }
        }
    }
}
