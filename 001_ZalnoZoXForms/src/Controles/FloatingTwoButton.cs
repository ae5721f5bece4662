/*
 * A floating action control: a main image button inside a right-aligned frame, with a hidden
 * column of three choice buttons above it. Tapping the main button toggles the column. Tapping a
 * choice hides the column and then raises that choice's event. Its properties are plain
 * pass-throughs to the inner controls rather than bindable properties, so they cannot be targets
 * of data binding.
 */
using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class FloatingTwoButton : ContentView
    {
        /// <summary>
        /// The image getters return a file name only when the ImageSource is a FileImageSource, and
        /// null otherwise. The setters rely on the implicit conversion from string to ImageSource.
        /// </summary>
        public string CBFloatingImage { get => File(main); set => main.ImageSource = value; }
        public string CBTextOne { get => choiceOne.Text; set => choiceOne.Text = value; }
        public string CBTextTwo { get => choiceTwo.Text; set => choiceTwo.Text = value; }
        public string CBTextThree { get => choiceThree.Text; set => choiceThree.Text = value; }
        public Color CBTextOneColor { get => choiceOne.TextColor; set => choiceOne.TextColor = value; }
        public Color CBTextTwoColor { get => choiceTwo.TextColor; set => choiceTwo.TextColor = value; }
        public Color CBTextThreeColor { get => choiceThree.TextColor; set => choiceThree.TextColor = value; }
        public string CBImageOne { get => File(choiceOne); set => choiceOne.ImageSource = value; }
        public string CBImageTwo { get => File(choiceTwo); set => choiceTwo.ImageSource = value; }
        public string CBImageThree { get => File(choiceThree); set => choiceThree.ImageSource = value; }
        public bool CBHasShadow { get => frame.HasShadow; set => frame.HasShadow = value; }
        public double CBHeightRequest { get => frame.HeightRequest; set => frame.HeightRequest = value; }
        public double CBWidthRequest { get => frame.WidthRequest; set => frame.WidthRequest = value; }
        public double CBImageHeightRequest { get => main.HeightRequest; set => main.HeightRequest = value; }
        public double CBImageWidthRequest { get => main.WidthRequest; set => main.WidthRequest = value; }

        public event EventHandler ClickedChoiceOne;
        public event EventHandler ClickedChoiceTwo;
        public event EventHandler ClickedChoiceThree;

        /// <summary>
        /// The buttons are created in field initializers, so they already exist when the
        /// constructor places them in the frame and the stack.
        /// </summary>
        readonly Button main = new Button { BackgroundColor = Color.Transparent };
        readonly Frame frame;
        readonly Button choiceOne = new Button { BackgroundColor = Color.Transparent };
        readonly Button choiceTwo = new Button { BackgroundColor = Color.Transparent };
        readonly Button choiceThree = new Button { BackgroundColor = Color.Transparent };
        readonly StackLayout choices;

        public FloatingTwoButton()
        {
            // Adding the choices before the frame puts them above the main button in the vertical
            // stack.
            choices = new StackLayout { IsVisible = false, Children = { choiceOne, choiceTwo, choiceThree } };
            frame = new Frame { Padding = 0, CornerRadius = 25, HorizontalOptions = LayoutOptions.End, Content = main };
            main.Clicked += (sender, e) => choices.IsVisible = !choices.IsVisible;
            choiceOne.Clicked += (sender, e) => Choose(ClickedChoiceOne);
            choiceTwo.Clicked += (sender, e) => Choose(ClickedChoiceTwo);
            choiceThree.Clicked += (sender, e) => Choose(ClickedChoiceThree);
            // Both the outer stack and the frame use End alignment, which keeps the control pinned
            // to the right edge.
            Content = new StackLayout { HorizontalOptions = LayoutOptions.End, Children = { choices, frame } };
        }

        static string File(Button button) => (button.ImageSource as FileImageSource)?.File;

        void Choose(EventHandler handler)
        {
            // The choices are hidden before the handler runs, so a handler that shows them again
            // keeps them open.
            choices.IsVisible = false;
            handler?.Invoke(this, EventArgs.Empty);
        }
    }
}
