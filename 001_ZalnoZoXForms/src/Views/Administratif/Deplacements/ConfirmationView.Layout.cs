/*
 * Builds the confirmation screen in code rather than XAML. It stacks a mission-purpose section and
 * a description section, each followed by a separator, then a mission-type header above a list of
 * trip legs. Every section header pairs a round glyph badge with a bold title. Values come from
 * bindings on AddMissionDetails and TrajectsList, resolved against the view's BindingContext.
 * Colours, fonts and styles are read from the application-level resource dictionary through
 * Resource.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
	public partial class ConfirmationView : ContentView
	{
		/// <summary>
		/// Looks up only Application.Current.Resources, not any page or view dictionary. A resource
		/// of another type makes the cast throw InvalidCastException, so each key must hold exactly
		/// the type requested.
		/// </summary>
		private static T Resource<T> (string key)
		{
			return (T)Application.Current.Resources[key];
		}

		private void InitializeComponent ()
		{
			var root = new StackLayout {
				Spacing = 15D,
				Padding = new Thickness (15D, 0D),
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// Mission purpose
			var objectSection = new StackLayout { Spacing = 15D };
			var objectHeader = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Spacing = 10D,
				HorizontalOptions = LayoutOptions.Start
			};
			// A disabled ImageButton serves only as a decorative badge and cannot be tapped. A
			// CornerRadius of 13 is half of the 26-unit size, which makes it a circle.
			var objectIcon = new ImageButton {
				HeightRequest = 26D,
				WidthRequest = 26D,
				CornerRadius = 13,
				IsEnabled = false,
				Padding = new Thickness (6D),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = Resource<Color> ("DarkBackgroundColor")
			};
			// The icon is drawn from a glyph in the app's icon font and tinted white against the
			// dark background.
			objectIcon.Source = new FontImageSource {
				FontFamily = Resource<OnPlatform<string>> ("AppFontFamily"),
				Glyph = "\uE917",
				Color = Resource<Color> ("White")
			};
			objectHeader.Children.Add (objectIcon);
			var objectTitle = new Label {
				Style = Resource<Style> ("TitleBoldStyle"),
				TextColor = Resource<Color> ("BlackTextColor"),
				Text = "Objet de la mission"
			};
			objectHeader.Children.Add (objectTitle);
			objectSection.Children.Add (objectHeader);
			var objectValue = new Label { Style = Resource<Style> ("CellDetailStyle") };
			// The binding path is resolved against the inherited BindingContext, so the label
			// stays empty until a context with AddMissionDetails is set.
			objectValue.SetBinding (Label.TextProperty, new Binding ("AddMissionDetails.OBJET_MISSION"));
			objectSection.Children.Add (objectValue);
			root.Children.Add (objectSection);
			root.Children.Add (new BoxView { Style = Resource<Style> ("SeparatorStyle") });

			// Description
			var descriptionSection = new StackLayout { Spacing = 15D };
			var descriptionHeader = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Spacing = 10D,
				HorizontalOptions = LayoutOptions.Start
			};
			var descriptionIcon = new ImageButton {
				HeightRequest = 26D,
				WidthRequest = 26D,
				CornerRadius = 13,
				IsEnabled = false,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Padding = new Thickness (7D),
				BackgroundColor = Resource<Color> ("DarkBackgroundColor")
			};
			descriptionIcon.Source = new FontImageSource {
				FontFamily = Resource<OnPlatform<string>> ("AppFontFamily"),
				Glyph = "\uE910",
				Color = Resource<Color> ("White")
			};
			descriptionHeader.Children.Add (descriptionIcon);
			var descriptionTitle = new Label {
				Style = Resource<Style> ("TitleBoldStyle"),
				TextColor = Resource<Color> ("BlackTextColor"),
				Text = "Description"
			};
			descriptionHeader.Children.Add (descriptionTitle);
			descriptionSection.Children.Add (descriptionHeader);
			var descriptionValue = new Label { Style = Resource<Style> ("CellDetailStyle") };
			descriptionValue.SetBinding (Label.TextProperty, new Binding ("AddMissionDetails.COMMENT_MISSION"));
			descriptionSection.Children.Add (descriptionValue);
			root.Children.Add (descriptionSection);
			root.Children.Add (new BoxView { Style = Resource<Style> ("SeparatorStyle") });

			// Mission type and trip legs
			var trajectsSection = new StackLayout { Spacing = 15D };
			var typeHeader = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Spacing = 10D,
				HorizontalOptions = LayoutOptions.Start
			};
			var typeIcon = new ImageButton {
				HeightRequest = 26D,
				WidthRequest = 26D,
				CornerRadius = 13,
				IsEnabled = false,
				Padding = new Thickness (7D),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = Resource<Color> ("DarkBackgroundColor")
			};
			typeIcon.Source = new FontImageSource {
				FontFamily = Resource<OnPlatform<string>> ("AppFontFamily"),
				Glyph = "\uE919",
				Color = Resource<Color> ("White")
			};
			typeHeader.Children.Add (typeIcon);
			var typeTitle = new Label {
				TextColor = Resource<Color> ("BlackTextColor"),
				Style = Resource<Style> ("TitleBoldStyle")
			};
			// The title and the bound value share one label: two fixed spans, then a value span.
			// The value span uses the light text colour and FontAttributes.None, so it is not bold
			// like the TitleBoldStyle text. A name "X" renders as "Type de Mission : X".
			var typeText = new FormattedString ();
			typeText.Spans.Add (new Span { Text = "Type de Mission" });
			typeText.Spans.Add (new Span { Text = " : " });
			var typeValue = new Span {
				TextColor = Resource<Color> ("LightTextColor"),
				FontAttributes = FontAttributes.None
			};
			typeValue.SetBinding (Span.TextProperty, new Binding ("AddMissionDetails.OBJET_MISSION_NAME"));
			typeText.Spans.Add (typeValue);
			typeTitle.FormattedText = typeText;
			typeHeader.Children.Add (typeTitle);
			trajectsSection.Children.Add (typeHeader);

			var trajectsList = new StackLayout { Spacing = 20D };
			// BindableLayout adds one child per item in TrajectsList, 20 units apart.
			trajectsList.SetBinding (BindableLayout.ItemsSourceProperty, new Binding ("TrajectsList"));
			// Setting LoadTemplate through the internal IDataTemplate interface makes the template
			// call LoadDataTemplate to create each trip leg's view. Each view takes its item as
			// BindingContext.
			var trajectTemplate = new DataTemplate ();
			((Xamarin.Forms.Internals.IDataTemplate)trajectTemplate).LoadTemplate = LoadDataTemplate;
			BindableLayout.SetItemTemplate (trajectsList, trajectTemplate);
			trajectsSection.Children.Add (trajectsList);
			root.Children.Add (trajectsSection);

			// Content is assigned last, once the whole tree and its bindings are in place.
			Content = root;
		}
	}
}
