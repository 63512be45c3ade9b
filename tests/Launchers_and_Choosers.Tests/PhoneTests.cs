/*
 * Runs the app end to end and checks what it prints. Phone.Run puts the test's input and a
 * StringWriter in place of the console, runs App.Main, checks its exit code and returns everything
 * printed. The tests then look in that text for the start page's controls, key presses, launcher
 * lines, chooser answers, Back, pictures shown and the page made anew after tombstoning.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.Phone.Controls;
using SkiaSharp;
using Xunit;

// App.Main takes over the console and Application.Current: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launchers_and_Choosers.Tests
{
    /// <summary>
    /// Runs the app as a user would: App.Main on the console phone, with the test's own input.
    /// </summary>
    internal static class Phone
    {
        internal static string Run(string input, int exitCode)
        {
            // Keep the real reader and writer so the finally can put them back even when
            // Assert.Equal throws; otherwise later tests would read a used-up StringReader.
            TextReader keyboard = Console.In;
            TextWriter screen = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            try
            {
                // The exit code is 1 only when an exception that no handler marked handled ended
                // the run, so most tests pass 0.
                Assert.Equal(exitCode, App.Main());
            }
            finally
            {
                Console.SetIn(keyboard);
                Console.SetOut(screen);
            }
            return output.ToString();
        }
    }

    public class StartTests
    {
        [Fact]
        public void TheAppOpensOnMainPageAndListsItsButtons()
        {
            // With empty input the phone only starts the app, lists the page's named controls, and
            // closes it at the end of input.
            string screen = Phone.Run("", 0);

            PhoneApplicationFrame frame = ((App)Application.Current).RootFrame;
            Assert.Same(frame, Application.Current.RootVisual);
            Assert.IsType<MainPage>(frame.Content);
            // Start prints one "name: Button Content=..." line for each named button, so this
            // counts the page's buttons.
            Assert.Equal(21, Regex.Matches(screen, ": Button Content=").Count);
            Assert.Contains("txtNumeric: TextBox InputScope=\"Number\"", screen);
        }

        [Theory]
        [InlineData("txtDefault", 1)]
        [InlineData("txtURL", 1)]
        [InlineData("txtSearch", 1)]
        [InlineData("txtNumeric", 0)]
        public void TypingAWordAndEnterPrintsKeyEnterOnceWhereTheBoxHandlesIt(string box, int enters)
        {
            // Tap splits the line at its first space, so the box gets "hello 42" and then one
            // Enter KeyDown. The expected count says the first three boxes print "Key: Enter" once
            // and txtNumeric prints nothing.
            Assert.Equal(enters, Regex.Matches(Phone.Run(box + " hello 42\n", 0), "Key: Enter").Count);
        }

        [Fact]
        public void ANameNotOnThePageDoesNotEndTheApp()
        {
            // An unknown name only prints a line. The loop goes on, and btnHub's launcher line
            // shows that the app kept running.
            string screen = Phone.Run("noSuchButton\nbtnHub\n", 0);

            Assert.Contains("noSuchButton isn't on the page", screen);
            Assert.Contains("MarketplaceHubTask:", screen);
        }

        [Fact]
        public void AnUnhandledExceptionInAHandlerEndsTheAppWithANonZeroExitCode()
        {
            // GetTempFileName makes an empty file. It opens as a stream but holds no picture, and
            // the test expects this to end the run with 1 before btnHub is read.
            string notAPicture = Path.GetTempFileName();

            Assert.DoesNotContain("MarketplaceHubTask", Phone.Run("btnTakePhoto\n" + notAPicture + "\nbtnHub\n", 1));
        }
    }

    public class LauncherTests
    {
        [Theory]
        [InlineData("btnMakePhoneCall", "PhoneCallTask: PhoneNumber=\"+15555550123\" DisplayName=\"Sam Sample, Sample Company\"")]
        [InlineData("btnComposeSMS", "SmsComposeTask: To=\"+15555550123\" Body=\"This is a sample SMS message.\"")]
        [InlineData("btnComposeEmail", "EmailComposeTask: To=\"contact@sample.example\" Cc=\"sam@sample.example\" Subject=\"Testing email launcher\" Body=\"This is a sample e-mail message created by our test application\"")]
        [InlineData("btnLaunchBrowser", "WebBrowserTask: URL=\"http://www.sample.example\"")]
        [InlineData("btnLaunchSearch", "SearchTask: SearchQuery=\"Sample Company\"")]
        [InlineData("btnLaunchMediaplayer", "MediaPlayerLauncher: streams http://ecn.channel9.msdn.com/o9/ch9/6f27/2b943705-cc7c-46e0-adc3-9de901876f27/WP7Session1_2MB_ch9.wmv")]
        [InlineData("btnLaunchMP3", "MediaPlayerLauncher: plays {0}Music/test.mp3, 1273 bytes")]
        [InlineData("btnLaunchWMV", "MediaPlayerLauncher: plays {0}Video/Bear.wmv, 3825 bytes")]
        [InlineData("btnSavePhone", "SavePhoneNumberTask: PhoneNumber=\"+15555550123\"")]
        [InlineData("btnSaveEmail", "SaveEmailAddressTask: Email=\"contact@sample.example\"")]
        [InlineData("btnDetails", "MarketplaceDetailTask: ContentIdentifier=\"00000000-0000-0000-0000-000000000000\" ContentType=\"Applications\"")]
        [InlineData("btnHub", "MarketplaceHubTask: ContentType=\"Applications\"")]
        [InlineData("btnReview", "MarketplaceReviewTask: Title=\"Launchers and Choosers\"")]
        [InlineData("btnSearch", "MarketplaceSearchTask: SearchTerms=\"sample company tasks\" ContentType=\"Applications\"")]
        [InlineData("btnMusicSearch", "MarketplaceSearchTask: SearchTerms=\"feel my love\" ContentType=\"Music\"")]
        public void EachLauncherButtonShowsItsScreenWithThePagesValues(string button, string shown)
        {
            // {0} stands in for the install folder, because MediaPlayerLauncher prints the file's
            // full path. The "\n" pins the end of the line, so no extra values may follow.
            Assert.Contains(string.Format(shown, AppContext.BaseDirectory) + "\n", Phone.Run(button + "\n", 0));
        }
    }

    public class ChooserTests
    {
        [Theory]
        [InlineData("btnChoosePhone", "+15555550199", "+15555550199 phone number selected!", "selected!")]
        [InlineData("btnChooseEmail", "ana@sample.example", "ana@sample.example e-mail address selected!", "selected!")]
        [InlineData("btnSendSMS", "+15555550199", "SmsComposeTask: To=\"+15555550199\" Body=\"This is an SMS sent from our launchers and choosers application\"", "SmsComposeTask")]
        [InlineData("btnSendEmail", "ana@sample.example", "EmailComposeTask: To=\"ana@sample.example\" Subject=\"Aren't choosers and launchers great!!\" Body=\"This is a new email message from our launchers and choosers application.\"", "EmailComposeTask")]
        public void TheChosenAnswerReachesThePageAndBackHandsNoneBack(string button, string answer, string shown, string notOnBack)
        {
            // The first run answers the chooser. In the second, the empty line is Back
            // (TaskResult.Cancel), so nothing must reach the page.
            Assert.Contains(shown + "\n", Phone.Run(button + "\n" + answer + "\n", 0));
            Assert.DoesNotContain(notOnBack, Phone.Run(button + "\n\n", 0));
        }

        [Fact]
        public void ChoosePhotoShowsThePictureAndBackOrAFileThatCantBeOpenedLeavesIt()
        {
            string photo = Jpeg(320, 200);

            // Three picks: a photo, Back, and a path that can't be opened, for which
            // PhotoResult.Take sets Error. Only the first may show a picture.
            string screen = Phone.Run("btnChoosePhoto\n" + photo + "\nbtnChoosePhoto\n\nbtnChoosePhoto\n" + photo + ".gone\n", 0);

            Assert.Equal(new[] { "imgPicture shows 320x200" }, Shown(screen));
        }

        [Fact]
        public void TakePhotoShowsThePictureSavesIt400By240AndBackClearsIt()
        {
            // Delete a photo left by an earlier run so the check below reads the file this run
            // wrote.
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (store.FileExists("myphoto.jpg"))
                store.DeleteFile("myphoto.jpg");

            string screen = Phone.Run("btnTakePhoto\n" + Jpeg(640, 480) + "\nbtnTakePhoto\n\n", 0);

            // Unlike choosing, Back on the camera sets the image empty.
            Assert.Equal(new[] { "imgPicture shows 640x480", "imgPicture is empty" }, Shown(screen));
            using (SKCodec saved = SKCodec.Create(store.OpenFile("myphoto.jpg", FileMode.Open)))
            {
                Assert.Equal(SKEncodedImageFormat.Jpeg, saved.EncodedFormat);
                // The page saved the 640x480 picture scaled to 400 by 240, so the aspect ratio is
                // not kept.
                Assert.Equal(new SKSizeI(400, 240), saved.Info.Size);
            }
        }

        [Fact]
        public void APhotoTakenOrChosenWhileTheAppIsTombstonedReachesThePageMadeAnew()
        {
            // "tombstone" comes first, so after each task's screen ShowTask clears Choosers and
            // makes a new page. Each answer then goes to the chooser of that type which the new
            // page created.
            string screen = Phone.Run("tombstone\nbtnTakePhoto\n" + Jpeg(480, 640) + "\nbtnChoosePhoto\n" + Jpeg(200, 320) + "\n", 0);

            Assert.Equal(new[] { "imgPicture shows 480x640", "imgPicture shows 200x320" }, Shown(screen));
        }

        private static string[] Shown(string screen)
        {
            // Picks out the picture lines in the order printed, leaving all other output aside.
            return Regex.Matches(screen, @"imgPicture (shows \d+x\d+|is empty)").Cast<Match>().Select(match => match.Value).ToArray();
        }

        private static string Jpeg(int width, int height)
        {
            // The file is named by its size, so calls with the same size overwrite one file. Erase
            // fills every pixel before encoding.
            string path = Path.Combine(Path.GetTempPath(), width + "x" + height + ".jpg");
            using (SKBitmap bitmap = new SKBitmap(width, height))
            using (FileStream file = File.Create(path))
            {
                bitmap.Erase(SKColors.SteelBlue);
                bitmap.Encode(file, SKEncodedImageFormat.Jpeg, 90);
            }
            return path;
        }
    }
}
