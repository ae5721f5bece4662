namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class ConventionHoteliere_CEDetailPage : global::ZalnoZo.XForms.Views.BasePage {

        // Row template: a small cell frame holding the person's full name.
        private DataTemplate CreateNomPrenomItemTemplate() {
            return new DataTemplate(() => {
                Label nomPrenom = new Label();
                Frame cell = new Frame();

                object cellStyle = FindStaticResource("SmallCellStyle");
                if (cellStyle is Style style)
                    cell.Style = style;

                nomPrenom.SetBinding(Label.TextProperty, "NomPrenom");

                object darkTextColor = FindStaticResource("DarkTextColor");
                if (darkTextColor is Color color)
                    nomPrenom.TextColor = color;

                nomPrenom.FontSize = 14;
                nomPrenom.FontAttributes = FontAttributes.Bold;
                nomPrenom.VerticalOptions = LayoutOptions.CenterAndExpand;
                nomPrenom.VerticalTextAlignment = TextAlignment.Center;

                cell.Content = nomPrenom;
                return cell;
            });
        }

        private object FindStaticResource(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
