/*
 * Runs one phone page whose button handlers start system tasks. Most launchers are created on each
 * click, filled with fixed values and shown, and nothing comes back to the page. The camera and
 * photo chooser tasks are built once in the constructor, and their Completed handlers put the
 * returned photo into imgPicture. A camera photo is also decoded into the static bitmap and
 * written to isolated storage. Show returns at once, so chooser results reach the page only
 * through Completed handlers, and two of these feed a chosen contact straight into an SMS or
 * e-mail compose launcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using Microsoft.Phone;

namespace Launchers_and_Choosers
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Static, so one decoded camera image is shared by every MainPage instance for the life of
        /// the process; only the camera handler sets it and save_the_picture reads it, so photos
        /// from the chooser are never stored here or saved.
        /// </summary>
        private static WriteableBitmap CapturedImage;

        /// <summary>
        /// Made and subscribed with the page, so a page made anew after the app was tombstoned while a
        /// task was open still gets its photo.
        /// </summary>
        CameraCaptureTask cameraCaptureTask;
        PhotoChooserTask photoChooserTask;

        public MainPage()
        {
            InitializeComponent();
            cameraCaptureTask = new CameraCaptureTask();
            cameraCaptureTask.Completed += new EventHandler<PhotoResult>(cameraCaptureTask_Completed);
            photoChooserTask = new PhotoChooserTask();
            photoChooserTask.Completed += new EventHandler<PhotoResult>(photoChooserTask_Completed);
        }

        // =================
        // Launchers section
        // =================

        private void btnMakePhoneCall_Click(object sender, RoutedEventArgs e)
        {
            // A launcher: Show hands control to the phone's dialer and no result or Completed
            // event is used, so the task needs no field and can be dropped after Show.
            PhoneCallTask phoneCallTask = new PhoneCallTask();

            phoneCallTask.PhoneNumber = "+15555550123";
            phoneCallTask.DisplayName = "Sam Sample, Sample Company";

            phoneCallTask.Show();
        }

        private void btnComposeSMS_Click(object sender, RoutedEventArgs e)
        {
            SmsComposeTask smsComposeTask = new SmsComposeTask();

            smsComposeTask.To = "+15555550123";
            smsComposeTask.Body = "This is a sample SMS message.";

            smsComposeTask.Show();
        }

        private void btnComposeEmail_Click(object sender, RoutedEventArgs e)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = "contact@sample.example";
            emailComposeTask.Cc = "sam@sample.example";
            emailComposeTask.Subject = "Testing email launcher";
            emailComposeTask.Body = "This is a sample e-mail message created by our test application";
            emailComposeTask.Show();
        }

        private void btnLaunchBrowser_Click(object sender, RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();

            // load a website as an example application
            webBrowserTask.URL = "http://www.sample.example";

            webBrowserTask.Show();
        }

        private void btnLaunchSearch_Click(object sender, RoutedEventArgs e)
        {
            SearchTask searchTask = new SearchTask();

            // search for a company name as an example application
            searchTask.SearchQuery = "Sample Company";

            searchTask.Show();
        }

        private void btnLaunchMediaplayer_Click(object sender, RoutedEventArgs e)
        {
            // play our MSDN welcome video direct from the channel 9 website
            MediaPlayerLauncher media = new MediaPlayerLauncher();

            media.Media = new Uri("http://ecn.channel9.msdn.com/o9/ch9/6f27/2b943705-cc7c-46e0-adc3-9de901876f27/WP7Session1_2MB_ch9.wmv");

            media.Show();
        }

        private void btnTakePhoto_Click(object sender, RoutedEventArgs e)
        {
            cameraCaptureTask.Show();
        }

        void cameraCaptureTask_Completed(object sender, PhotoResult e)
        {
            // Both checks are needed because a cancelled capture gives no stream; in that case the
            // picture shown before is cleared rather than kept.
            if (e.TaskResult == TaskResult.OK && e.ChosenPhoto != null)
            {
                // DecodeJpeg yields a WriteableBitmap, the type that offers SaveJpeg, which
                // save_the_picture needs; a BitmapImage, as used for chosen photos, would not
                // allow saving this way.
                CapturedImage = PictureDecoder.DecodeJpeg(e.ChosenPhoto);
                imgPicture.Source = CapturedImage;

                // Runs after the image is shown, and writes the bitmap just assigned above.
                save_the_picture();
            }
            else
            {
                imgPicture.Source = null;
            }
        }

        private void btnChoosePhoto_Click(object sender, RoutedEventArgs e)
        {
            // start a task to allow picture to be chosen
            photoChooserTask.Show(); // returns immediately.  called when answer is given
        }

        void photoChooserTask_Completed(object sender, PhotoResult e)
        {
            // Only an OK result changes the image; a cancel leaves whatever picture was shown
            // before.
            if (e.TaskResult == TaskResult.OK)
            {
                // The photo is decoded into a BitmapImage just for display, so it is neither kept
                // in CapturedImage nor saved.
                BitmapImage bmp = new BitmapImage();
                bmp.SetSource(e.ChosenPhoto); // show the picture

                imgPicture.Source = bmp;
            }
        }

        private void save_the_picture()
        {
            // The static bitmap stays null until a capture succeeds, so nothing is written before
            // then.
            if (CapturedImage != null)
            {
                string picturename = "myphoto.jpg";

                IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication();
                // Deleting first keeps just one file under this fixed name, so each capture
                // replaces the last one.
                if (myStore.FileExists(picturename))
                {
                    myStore.DeleteFile(picturename);
                }
                IsolatedStorageFileStream myFile = myStore.CreateFile(picturename);

                // Writes a JPEG at 400 by 240 pixels, quality 100 and orientation 0, whatever the
                // size of the capture: a 2592 by 1944 photo is stored as 400 by 240, so its 4:3
                // shape is stretched to 5:3.
                CapturedImage.SaveJpeg(myFile, 400, 240, 0, 100);

                // The file stream is closed before the store that owns it is disposed.
                myFile.Close();
                myStore.Dispose();
            }
        }

        // ==============
        // Choosers Tasks
        // ==============

        PhoneNumberChooserTask phoneNumberChooserTask;
        private void btnChoosePhone_Click(object sender, RoutedEventArgs e)
        {
            // A new chooser and handler are made on each click and the field is overwritten, so
            // each handler is attached to its own task object and fires once, for that chooser
            // only.
            phoneNumberChooserTask = new PhoneNumberChooserTask();
            phoneNumberChooserTask.Completed += (s, evt)
                =>
                {
                    // A cancel or an error shows nothing; only a picked number is reported.
                    if (evt.Error == null && evt.TaskResult == TaskResult.OK)
                    { MessageBox.Show(evt.PhoneNumber + " phone number selected!"); }
                };

            phoneNumberChooserTask.Show();
        }

        SavePhoneNumberTask savePhoneNumberTask;
        private void btnSavePhone_Click(object sender, RoutedEventArgs e)
        {
            // The save task is shown and its outcome is not read, so the page never learns whether
            // the user saved the number.
            savePhoneNumberTask = new SavePhoneNumberTask();
            savePhoneNumberTask.PhoneNumber = "+15555550123";

            savePhoneNumberTask.Show();
        }

        EmailAddressChooserTask emailAddressChooserTask;
        private void btnChooseEmail_Click(object sender, RoutedEventArgs e)
        {
            emailAddressChooserTask = new EmailAddressChooserTask();
            emailAddressChooserTask.Completed += (s, evt)
                =>
                {
                    if (evt.Error == null && evt.TaskResult == TaskResult.OK)
                    { MessageBox.Show(evt.Email + " e-mail address selected!"); }
                };

            emailAddressChooserTask.Show();
        }

        SaveEmailAddressTask saveEmailAddressTask;
        private void btnSaveEmail_Click(object sender, RoutedEventArgs e)
        {
            saveEmailAddressTask = new SaveEmailAddressTask();
            saveEmailAddressTask.Email = "contact@sample.example";

            saveEmailAddressTask.Show();
        }

        private void btnSendSMS_Click(object sender, RoutedEventArgs e)
        {
            // A local chooser chained to a launcher: the compose screen opens only from the
            // Completed handler, after a number has been picked.
            PhoneNumberChooserTask numberChoose = new PhoneNumberChooserTask();
            
            numberChoose.Completed += (s, evt)
                =>
                {
                    if (evt.Error == null && evt.TaskResult == TaskResult.OK)
                    {
                        // create the SMS message!
                        SmsComposeTask smsComposeTask = new SmsComposeTask();

                        smsComposeTask.Body = "This is an SMS sent from our launchers and choosers application";
                        // The chosen number becomes the recipient; the body stays fixed.
                        smsComposeTask.To = evt.PhoneNumber;

                        smsComposeTask.Show();
                    }
                };

            numberChoose.Show();
        }

        private void btnSendEmail_Click(object sender, RoutedEventArgs e)
        {
            // Works the same way as the SMS chain, but with an e-mail address feeding an e-mail
            // compose launcher.
            EmailAddressChooserTask addressChoose = new EmailAddressChooserTask();

            addressChoose.Completed += (s, evt)
                =>
                {
                    if (evt.Error == null && evt.TaskResult == TaskResult.OK)
                    {
                        // create the email message!
                        EmailComposeTask emailComposeTask = new EmailComposeTask();
                        emailComposeTask.Body = "This is a new email message from our launchers and choosers application.";
                        emailComposeTask.Subject = "Aren't choosers and launchers great!!";
                        // Only To comes from the chooser; subject and body are fixed text.
                        emailComposeTask.To = evt.Email;                        

                        emailComposeTask.Show();
                    }
                };

            addressChoose.Show();
        }

        private void btnLaunchMP3_Click(object sender, RoutedEventArgs e)
        {
            MediaPlayerLauncher media = new MediaPlayerLauncher();

            // With Install as the location, the relative Uri is resolved inside the app's
            // installed package, so the file must ship with the app at that path.
            media.Location = MediaLocationType.Install;
            media.Media = new Uri("Music/test.mp3", UriKind.Relative);

            media.Show();
        }

        private void btnDetails_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceDetailTask mdt = new MarketplaceDetailTask();

            mdt.ContentIdentifier = "00000000-0000-0000-0000-000000000000";
            // Limits the detail page lookup to application content.
            mdt.ContentType = MarketplaceContentType.Applications;

            mdt.Show();
        }

        private void btnHub_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceHubTask mht = new MarketplaceHubTask();

            mht.ContentType = MarketplaceContentType.Applications;

            mht.Show();
        }

        private void btnReview_Click(object sender, RoutedEventArgs e)
        {
            // No properties are set, so it opens the review page for the running app.
            MarketplaceReviewTask mrt = new MarketplaceReviewTask();
            mrt.Show();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceSearchTask mst = new MarketplaceSearchTask();

            // No ContentType is set here, unlike the music search below, so the task's default
            // content type applies.
            mst.SearchTerms = "sample company tasks";

            mst.Show();
        }

        private void btnMusicSearch_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceSearchTask mst = new MarketplaceSearchTask();

            mst.SearchTerms = "feel my love";
            // Limits the same kind of search to music content.
            mst.ContentType = MarketplaceContentType.Music;

            mst.Show();
        }

        private void Url_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is acted on, and only by writing a debug line; every other key passes
            // through untouched.
            if (e.Key == Key.Enter)
            {
                System.Diagnostics.Debug.WriteLine("Key: Enter");
            }
        }

        private void Search_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                System.Diagnostics.Debug.WriteLine("Key: Enter");
            }
        }

        private bool Ethernet_Connected()
        {
            
            // Returns true just for an Ethernet connection; any other interface type, including
            // none at all, gives false.
            if (NetworkInterface.NetworkInterfaceType != NetworkInterfaceType.Ethernet)
                return false;
            else return true;
        }
       

        private void txtDefault_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                System.Diagnostics.Debug.WriteLine("Key: Enter");
            }
        }

        private void btnLaunchWMV_Click(object sender, RoutedEventArgs e)
        {
            MediaPlayerLauncher media = new MediaPlayerLauncher();

            media.Location = MediaLocationType.Install;
            // The same install-package playback as the MP3 button, but for a video file.
            media.Media = new Uri("Video/Bear.wmv", UriKind.Relative);

            media.Show();
        }
    }
}
