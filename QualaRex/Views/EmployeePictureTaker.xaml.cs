using QualaRex.Functions;
using QualaRex.Models;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QualaRex.Views
{
    public partial class EmployeePictureTaker : ContentPage
    {
        // Attributes definition
        string _base64StringPicture;
        EmployeeAttendanceValidationDetails _employeeAttendanceValidationDetails;
        URNValidationResult _currentURNValidationResult;

        /// <summary>
        /// Page for the picture validation step. The model is kept and mutated: its ValidationType
        /// is set here and its ValidationFile when Next is pressed.
        /// </summary>
        public EmployeePictureTaker(EmployeeAttendanceValidationDetails model)
        {
            InitializeComponent();
            // The global and the model's own ValidationType are both set to "P" so code reading
            // either sees the picture step.
            GlobalVariables.currentValidationType = "P";
            model.ValidationType = "P";
            _employeeAttendanceValidationDetails = model;
            // The result captured at construction is written back to the model after each accepted
            // capture.
            _currentURNValidationResult = _employeeAttendanceValidationDetails.Result;
            //Hide the next button, it should appear when the picture has been taken only
            ButtonEmployeePictureNext.IsVisible = false;
            //Add the employee name to message
            if (model.Name != null)
                SubtitleEmployeePicture.Text = Resx.AppResources.SubtitleEmployeePicture + " " + General.TitleCaseFullText(model.Name);
            else
                SubtitleEmployeePicture.Text = Resx.AppResources.SubtitleEmployeePicture;
        }

        // Button method handling to take a picture
        async void ButtonTakePictureClicked(object sender, EventArgs args)
        {
            //Show the take picture button
            ButtonEmployeePictureTaker.IsVisible = true;
            //Try to open the camera
            var result = await MediaPicker.CapturePhotoAsync();
            // A null result means the camera was closed without a photo; the page then stays as it
            // was and Next remains hidden.
            if (result != null)
            {
                //Open a read stream for the picture
                using var streamReader = await result.OpenReadAsync();
                //Convert stream to bytes
                var resizedImageBytes = General.ResizeImage(streamReader);
                //Save the picture in a temporal variable
                _base64StringPicture = Convert.ToBase64String(resizedImageBytes);
                //Update the image view container with the picture taked
                EmployeePicture.Source = ImageSource.FromStream(() => new MemoryStream(resizedImageBytes));
                //Display the image view result container
                ContainerEmployeePicture.IsVisible = true;
                //Display the next button to send the picture process
                ButtonEmployeePictureNext.IsVisible = true;
                //Update the attendance process object
                _employeeAttendanceValidationDetails.Result = _currentURNValidationResult;
            }
        }

        // Button method handling to send the picture
        private async void NextButtonClicked(System.Object sender, EventArgs e)
        {
            //Hide the image view result container
            ContainerEmployeePicture.IsVisible = false;
            //Hide the next button
            ButtonEmployeePictureNext.IsVisible = false;
            //Display the spinner
            ContainerEmployeePictureSpinner.IsVisible = true;
            // The flag must be true before AnimateAsync starts, since it governs the spin
            // repetition; the call is not awaited so the send proceeds while it spins.
            General.animationRepeatCondition = true;
            General.AnimateAsync(ContainerEmployeePictureSpinner, AnimationType.Spin);
            //Add the picture to the object
            _employeeAttendanceValidationDetails.ValidationFile = _base64StringPicture;
            //Sending the data to the API
            var response = await General.RegisterAttendance(_employeeAttendanceValidationDetails);
            // Runs before the confirmation page is pushed so the spinner has stopped and the
            // take-picture button is back if the user returns here.
            resetSpinner();
            //Display in modal mode the attendance confirmation result
            await Navigation.PushModalAsync(new Confirmation(response));            
            
        }

        private void resetSpinner()
        {
            //Hide the image view result container
            ContainerEmployeePicture.IsVisible = false;
            //Show the take picture button
            ButtonEmployeePictureTaker.IsVisible = true;
            //Hide the next button
            ButtonEmployeePictureNext.IsVisible = false;
            //Hide the spinner
            ContainerEmployeePictureSpinner.IsVisible = false;
            // Clearing the flag lets the spin loop started in NextButtonClicked end.
            General.animationRepeatCondition = false;
        }
    }
}
