// Stand-in for the Microsoft.Phone part of the Windows Phone 8 SDK, but for the tasks (Tasks.cs):
// only what src/ uses, driven by the console phone (ConsolePhone.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace Microsoft.Phone
{
    public static class PictureDecoder
    {
        public static WriteableBitmap DecodeJpeg(Stream source)
        {
            WriteableBitmap bitmap = new WriteableBitmap();
            bitmap.SetSource(source);
            return bitmap;
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
    }

    public class PhoneApplicationFrame : ContentControl
    {
        /// <summary>
        /// The frame made last, which the console phone navigates to the start page.
        /// </summary>
        internal static PhoneApplicationFrame Made;

        public PhoneApplicationFrame()
        {
            Made = this;
        }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Shows the page whose XAML the app embeds at source; a page that isn't there raises
        /// NavigationFailed, and throws when no handler marked that handled.
        /// </summary>
        public void Navigate(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            XElement page = XamlLoader.Read(app, source.OriginalString.TrimStart('/'));
            if (page == null)
            {
                NavigationFailedEventArgs failed = new NavigationFailedEventArgs();
                if (NavigationFailed != null)
                    NavigationFailed(this, failed);
                if (!failed.Handled)
                    throw new InvalidOperationException("The app has no page " + source + ".");
                return;
            }
            Content = Activator.CreateInstance(app.GetType(page.Attribute(XamlLoader.X + "Class").Value));
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs());
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ClosingEventArgs> Closing;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        internal void OnLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        internal void OnClosing()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
        }

        /// <summary>
        /// Set by the console phone's "tombstone" line: from then on each task's screen tombstones
        /// the app, and its page is made anew on return.
        /// </summary>
        internal bool Tombstones;

        /// <summary>
        /// The chooser of each type made last since the page was made, which a tombstoned app's
        /// answer goes to.
        /// </summary>
        internal readonly Dictionary<Type, object> Choosers = new Dictionary<Type, object>();

        /// <summary>
        /// Shows a task's screen: the app is deactivated while the screen is up, then activated again.
        /// </summary>
        internal void ShowTask(Action screen)
        {
            if (Deactivated != null)
                Deactivated(this, new DeactivatedEventArgs());
            screen();
            if (Tombstones)
            {
                Choosers.Clear();
                PhoneApplicationFrame.Made.Content = Activator.CreateInstance(PhoneApplicationFrame.Made.Content.GetType());
            }
            if (Activated != null)
                Activated(this, new ActivatedEventArgs());
        }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    /// <summary>
    /// Numbered as .NET numbers the types of a machine's interfaces.
    /// </summary>
    public enum NetworkInterfaceType
    {
        None = 0,
        Ethernet = 6
    }

    public static class NetworkInterface
    {
        /// <summary>
        /// The type of this machine's first interface that is up, loopback aside.
        /// </summary>
        public static NetworkInterfaceType NetworkInterfaceType
        {
            get
            {
                foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                        return (NetworkInterfaceType)(int)nic.NetworkInterfaceType;
                }
                return NetworkInterfaceType.None;
            }
        }
    }
}
