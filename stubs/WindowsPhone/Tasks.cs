// Stand-in for the launchers and choosers of the Windows Phone 8 SDK (Microsoft.Phone.Tasks): a
// launcher prints the screen it opens with the values the page set; a chooser asks on the console
// and hands the answer back.
using System;
using System.IO;
using System.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Tasks
{
    /// <summary>
    /// What the launchers share here: Show() opens the task's screen, one line on the console.
    /// </summary>
    public abstract class Launcher
    {
        public void Show()
        {
            PhoneApplicationService.Current.ShowTask(delegate { Console.WriteLine(GetType().Name + ":" + Describe()); });
        }

        /// <summary>
        /// Every value that the page set on the task.
        /// </summary>
        internal virtual string Describe()
        {
            return ConsolePhone.Values(this, GetType().GetProperties().Select(property => property.Name).ToArray());
        }
    }

    public class PhoneCallTask : Launcher
    {
        public string PhoneNumber { get; set; }

        public string DisplayName { get; set; }
    }

    public class SmsComposeTask : Launcher
    {
        public string To { get; set; }

        public string Body { get; set; }
    }

    public class EmailComposeTask : Launcher
    {
        public string To { get; set; }

        public string Cc { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }
    }

    public class WebBrowserTask : Launcher
    {
        public string URL { get; set; }
    }

    public class SearchTask : Launcher
    {
        public string SearchQuery { get; set; }
    }

    public class SavePhoneNumberTask : Launcher
    {
        public string PhoneNumber { get; set; }
    }

    public class SaveEmailAddressTask : Launcher
    {
        public string Email { get; set; }
    }

    public enum MarketplaceContentType
    {
        Applications,
        Music
    }

    public class MarketplaceDetailTask : Launcher
    {
        public string ContentIdentifier { get; set; }

        public MarketplaceContentType ContentType { get; set; }
    }

    public class MarketplaceHubTask : Launcher
    {
        public MarketplaceContentType ContentType { get; set; }
    }

    public class MarketplaceSearchTask : Launcher
    {
        public string SearchTerms { get; set; }

        public MarketplaceContentType ContentType { get; set; }
    }

    /// <summary>
    /// Opens the review screen of this app, by the Title in its WMAppManifest.xml.
    /// </summary>
    public class MarketplaceReviewTask : Launcher
    {
        internal override string Describe()
        {
            return " Title=\"" + ConsolePhone.Manifest().Attribute("Title").Value + "\"";
        }
    }

    public enum MediaLocationType
    {
        Install
    }

    /// <summary>
    /// Plays Media: an absolute URI is streamed (nothing is downloaded here); a relative one is a file
    /// of the app's install folder.
    /// </summary>
    public class MediaPlayerLauncher : Launcher
    {
        public Uri Media { get; set; }

        public MediaLocationType Location { get; set; }

        internal override string Describe()
        {
            if (Media.IsAbsoluteUri)
                return " streams " + Media;
            FileInfo file = new FileInfo(Path.Combine(AppContext.BaseDirectory, Media.OriginalString));
            return file.Exists ? " plays " + file.FullName + ", " + file.Length + " bytes" : " finds no file " + file.FullName;
        }
    }

    public enum TaskResult
    {
        None,
        OK,
        Cancel
    }

    public abstract class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }

        public Exception Error { get; internal set; }

        /// <summary>
        /// Takes what the user answered.
        /// </summary>
        internal abstract void Take(string answer);
    }

    public class PhoneNumberResult : TaskEventArgs
    {
        public string PhoneNumber { get; private set; }

        internal override void Take(string answer)
        {
            PhoneNumber = answer;
        }
    }

    public class EmailResult : TaskEventArgs
    {
        public string Email { get; private set; }

        internal override void Take(string answer)
        {
            Email = answer;
        }
    }

    public class PhotoResult : TaskEventArgs
    {
        public Stream ChosenPhoto { get; private set; }

        /// <summary>
        /// Opens the picture at the path answered; one that can't be opened sets Error instead.
        /// </summary>
        internal override void Take(string answer)
        {
            try
            {
                ChosenPhoto = File.OpenRead(answer);
            }
            catch (Exception error)
            {
                Error = error;
                TaskResult = TaskResult.None;
            }
        }
    }

    /// <summary>
    /// Show() asks the user on the console and reads the answer from the next line of standard input;
    /// an empty line is the Back key. Completed then hands the answer back.
    /// </summary>
    public abstract class ChooserBase<TTaskEventArgs> where TTaskEventArgs : TaskEventArgs, new()
    {
        private readonly string asked;

        internal ChooserBase(string asked)
        {
            this.asked = asked;
            PhoneApplicationService.Current.Choosers[GetType()] = this;
        }

        public event EventHandler<TTaskEventArgs> Completed;

        public void Show()
        {
            TTaskEventArgs result = new TTaskEventArgs();
            PhoneApplicationService.Current.ShowTask(delegate
            {
                Console.WriteLine(GetType().Name + ": type " + asked + ", or an empty line for Back");
                string answer = Console.ReadLine();
                result.TaskResult = string.IsNullOrEmpty(answer) ? TaskResult.Cancel : TaskResult.OK;
                if (result.TaskResult == TaskResult.OK)
                    result.Take(answer);
            });
            // A tombstoned app's answer goes to the chooser of this type that its new page made.
            object chooser = this;
            if (PhoneApplicationService.Current.Tombstones)
                PhoneApplicationService.Current.Choosers.TryGetValue(GetType(), out chooser);
            ChooserBase<TTaskEventArgs> completed = (ChooserBase<TTaskEventArgs>)chooser;
            if (completed != null && completed.Completed != null)
                completed.Completed(completed, result);
        }
    }

    public class PhoneNumberChooserTask : ChooserBase<PhoneNumberResult>
    {
        public PhoneNumberChooserTask() : base("a phone number")
        {
        }
    }

    public class EmailAddressChooserTask : ChooserBase<EmailResult>
    {
        public EmailAddressChooserTask() : base("an e-mail address")
        {
        }
    }

    public class PhotoChooserTask : ChooserBase<PhotoResult>
    {
        public PhotoChooserTask() : base("the path of a JPEG photo")
        {
        }
    }

    /// <summary>
    /// The camera "takes" the JPEG whose path the user types.
    /// </summary>
    public class CameraCaptureTask : ChooserBase<PhotoResult>
    {
        public CameraCaptureTask() : base("the path of the JPEG that the camera takes")
        {
        }
    }
}
