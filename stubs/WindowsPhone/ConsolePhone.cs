// Stand-in for the phone that runs the app (the host's part), on the console: it starts the app,
// shows its page, and turns each line of standard input into a tap or typing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone
{
    public static class ConsolePhone
    {
        /// <summary>
        /// Launches app on the start page of its WMAppManifest.xml, then reads standard input a line
        /// at a time: a button's name taps it; "textBoxName text" types text into that box and
        /// presses Enter; "tombstone" tombstones the app at each task from then on. The end of input
        /// is the user leaving the app. Returns the exit code, 1 when an exception that no
        /// UnhandledException handler marked handled ended the app.
        /// </summary>
        public static int Run(Application app)
        {
            // Debug output shows on the console, as in a debugger's output window.
            TraceListener debugOutput = new TextWriterTraceListener(Console.Out);
            Trace.Listeners.Add(debugOutput);
            try
            {
                if (!Handle(app, Start))
                    return 1;
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (!Handle(app, delegate { Tap(line); }))
                        return 1;
                }
                return Handle(app, PhoneApplicationService.Current.OnClosing) ? 0 : 1;
            }
            finally
            {
                Trace.Listeners.Remove(debugOutput);
            }
        }

        /// <summary>
        /// The App element of WMAppManifest.xml in the app's install folder.
        /// </summary>
        internal static XElement Manifest()
        {
            XElement deployment = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
            return deployment.Element(deployment.Name.Namespace + "App");
        }

        /// <summary>
        /// Each of the named properties that target has and that is set, as Name="value".
        /// </summary>
        internal static string Values(object target, params string[] names)
        {
            string values = "";
            foreach (string name in names)
            {
                PropertyInfo property = target.GetType().GetProperty(name);
                object value = property == null ? null : property.GetValue(target);
                if (value != null)
                    values += " " + name + "=\"" + value + "\"";
            }
            return values;
        }

        private static FrameworkElement Page()
        {
            return (FrameworkElement)PhoneApplicationFrame.Made.Content;
        }

        private static void Start()
        {
            PhoneApplicationService.Current.OnLaunching();
            XElement app = Manifest();
            string page = app.Descendants().First(task => task.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
            PhoneApplicationFrame.Made.Navigate(new Uri("/" + page, UriKind.Relative));
            Console.WriteLine(app.Attribute("Title").Value + ": " + page);
            foreach (KeyValuePair<string, object> named in Page().Names)
            {
                Console.WriteLine(named.Key + ": " + named.Value.GetType().Name + Values(named.Value, "Content", "Text", "InputScope"));
            }
        }

        private static void Tap(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 2);
            object control = Page().FindName(parts[0]);
            if (control is Button)
                ((Button)control).OnClick();
            else if (control is TextBox)
                Type((TextBox)control, parts.Length > 1 ? parts[1] : "");
            else if (line == "tombstone")
                PhoneApplicationService.Current.Tombstones = true;
            else
                Console.WriteLine(parts[0] + (control == null ? " isn't on the page" : " can't be tapped"));
        }

        /// <summary>
        /// A KeyDown for each character, letters and digits as their Key, others as Key.Unknown;
        /// then Enter.
        /// </summary>
        private static void Type(TextBox box, string text)
        {
            foreach (char typed in text)
            {
                Key key;
                if (!char.IsLetterOrDigit(typed) || !Enum.TryParse((char.IsDigit(typed) ? "D" : "") + char.ToUpperInvariant(typed), out key))
                    key = Key.Unknown;
                box.OnKeyDown(new KeyEventArgs(key));
                box.Text += typed;
            }
            box.OnKeyDown(new KeyEventArgs(Key.Enter));
        }

        /// <summary>
        /// Runs action; an exception from it raises Application.UnhandledException and, when no
        /// handler marked it handled, ends the app: false.
        /// </summary>
        private static bool Handle(Application app, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception error)
            {
                if (app.OnUnhandledException(error))
                    return true;
                Console.Error.WriteLine("The app ended on an unhandled exception: " + error);
                return false;
            }
        }
    }
}
