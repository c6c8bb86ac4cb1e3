/*
 * Drives the attendance start page, where two buttons open a check-in or check-out form, each with
 * a picker of attendance types and a Next button that leads to the QR reader page. Picker choices
 * are looked up in the picker models and written to GlobalVariables.currentAttendanceType. Next
 * records the direction in GlobalVariables.currentCheckInOrCheckOut, so this shared static state
 * is set before navigation. Navigation happens only after the camera check and then the location
 * permission check both succeed.
 */
using QualaRex.Functions;
using QualaRex.Models;
using QualaRex.Resx;
using QualaRex.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QualaRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Index : ContentPage
    {
        private readonly IndexViewModel _viewModel;
        /// <summary>
        /// Both picker models are built in the constructor before InitializeComponent. Their type
        /// lists feed the pickers and are searched again by AttendanceTypeRefresh to map the
        /// selected entry to its attendance type.
        /// </summary>
        private CheckInPickerModel checkInPickerModel;
        private CheckOutPickerModel checkOutPickerModel;
        /// <summary>
        /// Location is checked only once the camera check passes, and the page is pushed only if
        /// both return true; otherwise nothing happens. Being async void, it returns to its caller
        /// at the first await.
        /// </summary>
        private async void CheckPermissionsAndContinue()
        {
            if(await General.CheckForPermissionAsync("Camera"))
            {
                if(await General.CheckForPermissionAsync("Location"))
                {
                    await Navigation.PushAsync(new QRReader());
                }
            }
        }
        public Index()
        {
            checkInPickerModel = new CheckInPickerModel();
            checkOutPickerModel = new CheckOutPickerModel();
            InitializeComponent();
            this.pickerCheckInType.ItemsSource = checkInPickerModel.CheckInTypes;
            // Index 0 preselects the first type, so each form opens with a choice already made.
            this.pickerCheckInType.SelectedIndex = 0;
            this.pickerCheckOutType.ItemsSource = checkOutPickerModel.CheckOutTypes;
            this.pickerCheckOutType.SelectedIndex = 0;
            // Seeds the global attendance type from the preselected check-in entry before the user
            // touches anything.
            this.AttendanceTypeRefresh("pickerCheckInType", (int)Functions.GlobalVariables.CheckInOrOut.CheckIn);
            BindingContext = _viewModel = new IndexViewModel();
        }
        private void CheckInButtonClicked(object sender, EventArgs args)
        {
            // Re-reads the picker so the global type matches this form, even if the check-out form
            // set it last.
            AttendanceTypeRefresh("pickerCheckInType", (int)Functions.GlobalVariables.CheckInOrOut.CheckIn);
            showCheckInForm();
        }
        private void CheckInBackButtonClicked(object sender, EventArgs args)
        {
            hideCheckInForm();
        }
        private void OnCheckInIndexChanged(object sender, EventArgs args)
        {
            var picker = (Picker)sender;
            AttendanceTypeRefresh(picker, (int)GlobalVariables.CheckInOrOut.CheckIn);
        }
        private void CheckInNextButtonClicked(object sender, EventArgs args)
        {
            // The direction is stored before the permission checks and navigation, so the global
            // state is already set when the next page opens.
            GlobalVariables.currentCheckInOrCheckOut = (int)GlobalVariables.CheckInOrOut.CheckIn;
            CheckPermissionsAndContinue();
        }
        private void CheckOutButtonClicked(object sender, EventArgs args)
        {
            AttendanceTypeRefresh("pickerCheckOutType", (int)Functions.GlobalVariables.CheckInOrOut.CheckOut);
            showCheckOutForm();
        }
        private void CheckOutBackButtonClicked(object sender, EventArgs args)
        {
            hideCheckOutForm();
        }
        private void OnCheckOutIndexChanged(object sender, EventArgs args)
        {
            var picker = (Picker)sender;
            AttendanceTypeRefresh(picker, (int)GlobalVariables.CheckInOrOut.CheckOut);
        }
        private void CheckOutNextButtonClicked(object sender, EventArgs args)
        {
            GlobalVariables.currentCheckInOrCheckOut = (int)GlobalVariables.CheckInOrOut.CheckOut;
            CheckPermissionsAndContinue();
        }
        /// <summary>
        /// Steps run one after another: the tapped icon bounces, all four header labels fade out,
        /// and only then is the form made visible and faded in. Callers don't await it, so the
        /// click handler returns at once.
        /// </summary>
        private async void showCheckInForm()
        {
            await General.AnimateAsync(labelRegisterAttendanceCheckInIcon, AnimationType.BounceScale);
            await General.Animate(labelRegisterAttendanceCheckInIcon, AnimationType.FadeOutUp);
            await General.Animate(labelRegisterAttendanceCheckInText, AnimationType.FadeOutUp);
            await General.Animate(labelRegisterAttendanceCheckOutIcon, AnimationType.FadeOutUp);
            await General.Animate(labelRegisterAttendanceCheckOutText, AnimationType.FadeOutUp);
            formCheckInType.IsVisible = true;
            await General.Animate(formCheckInType, AnimationType.FadeInUp);
        }
        private async void showCheckOutForm()
        {
            await General.AnimateAsync(labelRegisterAttendanceCheckOutIcon, AnimationType.BounceScale);
            await General.Animate(labelRegisterAttendanceCheckOutIcon, AnimationType.FadeOutUp);
            await General.Animate(labelRegisterAttendanceCheckOutText, AnimationType.FadeOutUp);
            await General.Animate(labelRegisterAttendanceCheckInIcon, AnimationType.FadeOutUp);
            await General.Animate(labelRegisterAttendanceCheckInText, AnimationType.FadeOutUp);
            formCheckOutType.IsVisible = true;
            await General.Animate(formCheckOutType, AnimationType.FadeInUp);
        }
        /// <summary>
        /// Reverses showCheckInForm. The form fades out and is hidden so it no longer takes space
        /// or taps, and then the labels fade back in.
        /// </summary>
        private async void hideCheckInForm()
        {
            await General.Animate(formCheckInType, AnimationType.FadeOutDown);
            formCheckInType.IsVisible = false;
            await General.Animate(labelRegisterAttendanceCheckInIcon, AnimationType.FadeInDown);
            await General.Animate(labelRegisterAttendanceCheckInText, AnimationType.FadeInDown);
            await General.Animate(labelRegisterAttendanceCheckOutIcon, AnimationType.FadeInDown);
            await General.Animate(labelRegisterAttendanceCheckOutText, AnimationType.FadeInDown);
        }
        private async void hideCheckOutForm()
        {
            await General.Animate(formCheckOutType, AnimationType.FadeOutDown);
            formCheckOutType.IsVisible = false;
            await General.Animate(labelRegisterAttendanceCheckOutIcon, AnimationType.FadeInDown);
            await General.Animate(labelRegisterAttendanceCheckOutText, AnimationType.FadeInDown);
            await General.Animate(labelRegisterAttendanceCheckInIcon, AnimationType.FadeInDown);
            await General.Animate(labelRegisterAttendanceCheckInText, AnimationType.FadeInDown);
        }
        /// <summary>
        /// Starts from defaultAttendanceCheckInType, which stays in place when nothing is selected
        /// (SelectedIndex -1). Otherwise the picker's display text for the selected entry is
        /// matched against CheckInTypeString or CheckOutTypeString, so those strings must equal
        /// what the picker shows. Any checkInOrOut value other than CheckIn is treated as
        /// check-out.
        /// </summary>
        private void AttendanceTypeRefresh(Picker picker, int checkInOrOut)
		{
            GlobalVariables.currentAttendanceType = GlobalVariables.defaultAttendanceCheckInType;
            if (picker.SelectedIndex != -1)
            {
                var selectedItem = picker.Items[picker.SelectedIndex];
                if (checkInOrOut == (int)GlobalVariables.CheckInOrOut.CheckIn)
                {
                    GlobalVariables.currentAttendanceType = checkInPickerModel.CheckInTypes.Where(ci => ci.CheckInTypeString == selectedItem).FirstOrDefault().AttendanceType;
                    return;
                }
                else
                {
                    GlobalVariables.currentAttendanceType = checkOutPickerModel.CheckOutTypes.Where(co => co.CheckOutTypeString == selectedItem).FirstOrDefault().AttendanceType;
                    return;
                }
            }
		}
        private void AttendanceTypeRefresh(String pickerName, int checkInOrOut)
		{
            // FindByName resolves the x:Name from the XAML, and the name must refer to a Picker or
            // the cast throws.
            Picker picker = (Picker)this.FindByName(pickerName);
            AttendanceTypeRefresh(picker, checkInOrOut);
		}
    }
}
