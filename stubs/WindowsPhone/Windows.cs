// Stand-in for the Silverlight part of the Windows Phone 8 SDK (System.Windows and the namespaces
// under it): only what src/ uses, as plain objects that the console phone (ConsolePhone.cs) drives.
// Nothing is rendered.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public readonly Interop.SilverlightHost Host = new Interop.SilverlightHost();

        public readonly IList ApplicationLifetimeObjects = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Applies the XAML that resourceLocator names ("/Assembly;component/Path.xaml") to component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            XamlLoader.Load(component, XamlLoader.Read(Assembly.Load(parts[0]), parts[1]));
        }

        /// <summary>
        /// Raises UnhandledException; true when a handler marked the exception handled.
        /// </summary>
        internal bool OnUnhandledException(Exception error)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs();
            if (UnhandledException != null)
                UnhandledException(this, e);
            return e.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class UIElement
    {
        public event EventHandler<KeyEventArgs> KeyDown;

        internal void OnKeyDown(KeyEventArgs e)
        {
            if (KeyDown != null)
                KeyDown(this, e);
        }
    }

    public class FrameworkElement : UIElement
    {
        /// <summary>
        /// The x:Names of the XAML loaded into this element, in the order they stand there.
        /// </summary>
        internal Dictionary<string, object> Names = new Dictionary<string, object>();

        public string Name { get; internal set; }

        public object FindName(string name)
        {
            object named;
            Names.TryGetValue(name, out named);
            return named;
        }
    }

    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            Console.WriteLine(messageBoxText);
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public readonly Settings Settings = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public readonly List<UIElement> Children = new List<UIElement>();
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; }

        /// <summary>
        /// The input scope's name, as the XAML gives it.
        /// </summary>
        public string InputScope { get; set; }
    }

    public class Image : FrameworkElement
    {
        private BitmapSource source;

        /// <summary>
        /// Setting it shows the picture's size in pixels on the console, or that the image is empty.
        /// </summary>
        public BitmapSource Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
                Console.WriteLine(Name + (value == null ? " is empty" : " shows " + value.Picture.Width + "x" + value.Picture.Height));
            }
        }
    }
}

namespace System.Windows.Input
{
    public enum Key
    {
        Enter = 3,
        D0 = 20, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 30, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Unknown = 255
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; private set; }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Here only so that the page's using of this namespace compiles; nothing animates.
    /// </summary>
    public class Storyboard
    {
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// A picture, decoded by SkiaSharp.
    /// </summary>
    public abstract class BitmapSource
    {
        internal SKBitmap Picture;

        public void SetSource(Stream streamSource)
        {
            Picture = SKBitmap.Decode(streamSource);
            if (Picture == null)
                throw new NotSupportedException("The stream holds no picture that can be decoded.");
        }
    }

    public class BitmapImage : BitmapSource
    {
    }

    public class WriteableBitmap : BitmapSource
    {
    }

    public static class Extensions
    {
        /// <summary>
        /// Scales the picture to targetWidth by targetHeight and writes it to targetStream as a JPEG
        /// of that quality; orientation is not applied.
        /// </summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using (SKBitmap scaled = bitmap.Picture.Resize(new SKImageInfo(targetWidth, targetHeight), SKSamplingOptions.Default))
            {
                scaled.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
            }
        }
    }
}
