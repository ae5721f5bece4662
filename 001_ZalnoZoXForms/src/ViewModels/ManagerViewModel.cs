/*
 * Drives a manager screen that reuses a DeplacementViewModel in manager mode. The selected segment
 * picks which history it loads, and search text is forwarded to that view model's filter. Each
 * appearance clears the hosted missions data and reloads the current segment.
 */
using ZalnoZo.XForms.Interfaces;
using Xamarin.Forms;
using System;
using ZalnoZo.XForms.Services;
using FormsToolkit.Controls;
using System.Windows.Input;
using ZalnoZo.XForms.Helpers;

namespace ZalnoZo.XForms.ViewModels
{
    public class ManagerViewModel : ViewModelBase
    {
        readonly CongeAbsenceViewModel _congeAbsenceViewModel;
        string searchText;

        /// <summary>
        /// Read by GetSelectedSegmentViewItems, so it must be set before that command runs.
        /// </summary>
        public int SelectedSegment { get; set; }
        public string SearchText
        {
            get => searchText;
            set
            {
                SetProperty(ref searchText, value);
                // Forwards each new text to the hosted view model's search; nothing happens while
                // that view model is null.
                _deplacementViewModel?.ChercheCommand.Execute(searchText);
            }
        }
        public DeplacementViewModel _deplacementViewModel { get; set; }
        public bool CanSelectSegment { get; set; } = true;

        public ManagerViewModel(Xamarin.Forms.INavigation navigation, ILogger logger = null, IValidator validator = null) : base(navigation, logger, validator)
        {
            _deplacementViewModel = new DeplacementViewModel(navigation);
            _congeAbsenceViewModel = new CongeAbsenceViewModel();
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // The earlier missions data is dropped before the segment command reloads it.
            _deplacementViewModel.MissionsListData = null;
            GetSelectedSegmentViewItems.Execute(null);
        }

        public ICommand GetSelectedSegmentViewItems
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // CanSelectSegment stays false while the switch runs and is restored in
                        // finally, even after an error; the command's canExecute reads it.
                        CanSelectSegment = false;
                        
                        switch (SelectedSegment)
                        {
                            // Segments 1 and 2 both put the hosted view model in manager mode and
                            // differ only in the flag passed to its history command; any other
                            // segment loads nothing.
                            case 1:
                                _deplacementViewModel.IsManagerMode = true;
                                _deplacementViewModel.GetHistoriqueCommand.Execute(false);
                                break;
                            case 2:
                                _deplacementViewModel.IsManagerMode = true;
                                _deplacementViewModel.GetHistoriqueCommand.Execute(true);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger?.LogError(ex);
                    }
                    finally
                    {
                        CanSelectSegment = true;
                    }
                }, () => CanSelectSegment);
            }
        }
    }
}
