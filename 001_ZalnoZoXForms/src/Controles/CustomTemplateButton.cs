/*
 * A Frame that acts as a button. Its look comes from a ControlTemplate exposed as Template, and a
 * tap gesture raises Clicked and then runs Command.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomTemplateButton : Frame
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CustomTemplateButton), null);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public ControlTemplate Template
        {
            get => ControlTemplate;
            set => ControlTemplate = value;
        }

        public event EventHandler Clicked;

        public CustomTemplateButton()
        {
            Padding = 0;
            HasShadow = false;
            BackgroundColor = Color.Transparent;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() =>
            {
                // A disabled control ignores taps entirely: no event and no command.
                if (!IsEnabled) return;
                Clicked?.Invoke(this, EventArgs.Empty);
                // Clicked has already fired by this point, even when Command is null or CanExecute
                // returns false. The command is always given a null parameter.
                if (Command?.CanExecute(null) ?? false)
                    Command.Execute(null);
            }) });
        }
    }
}
