// Stand-in for the XAML parser of the Windows Phone 8 SDK: a plain loader for the markup that src/
// uses, run by Application.LoadComponent and PhoneApplicationFrame.Navigate.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Builds objects from XAML. Theme values ({StaticResource ...}) and attached properties
    /// (Owner.Property="...") are left unapplied, as on a phone with no theme.
    /// </summary>
    internal static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// The XAML that assembly embeds under path, or null when it has none there.
        /// </summary>
        internal static XElement Read(Assembly assembly, string path)
        {
            Stream stream = assembly.GetManifestResourceStream(path);
            return stream == null ? null : XElement.Load(stream);
        }

        /// <summary>
        /// Applies root to component, whose methods handle the events that the XAML names, and
        /// registers each x:Name for component's FindName.
        /// </summary>
        internal static void Load(object component, XElement root)
        {
            Dictionary<string, object> names = new Dictionary<string, object>();
            Apply(component, root, component, names);
            FrameworkElement element = component as FrameworkElement;
            if (element != null)
                element.Names = names;
        }

        private static void Apply(object target, XElement element, object component, Dictionary<string, object> names)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (attribute.IsNamespaceDeclaration || name.Contains(".") || attribute.Value.StartsWith("{"))
                    continue;
                EventInfo handled = type.GetEvent(name);
                PropertyInfo property = type.GetProperty(name);
                if (attribute.Name == X + "Name")
                {
                    names[attribute.Value] = target;
                    if (target is FrameworkElement)
                        ((FrameworkElement)target).Name = attribute.Value;
                }
                else if (attribute.Name.Namespace == X)
                    continue;
                else if (handled != null)
                    handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, component, attribute.Value));
                else if (property != null && property.PropertyType.IsAssignableFrom(typeof(string)))
                    property.SetValue(target, attribute.Value);
            }
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains("."))
                {
                    // A property element, such as Application.ApplicationLifetimeObjects: a list
                    // that takes the elements inside it.
                    foreach (XElement item in child.Elements())
                        ((IList)type.GetField(child.Name.LocalName.Split('.')[1]).GetValue(target)).Add(Create(item, component, names));
                }
                else if (target is Panel)
                    ((Panel)target).Children.Add((UIElement)Create(child, component, names));
                else
                    ((ContentControl)target).Content = Create(child, component, names);
            }
        }

        /// <summary>
        /// Creates the element's type: from System.Windows.Controls, then System.Windows, for the
        /// presentation namespace; from the namespace that a clr-namespace names.
        /// </summary>
        private static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            string space = element.Name.NamespaceName;
            string[] candidates = space.StartsWith("clr-namespace:") ? new[] { space.Substring(14).Split(';')[0] } : new[] { "System.Windows.Controls", "System.Windows" };
            foreach (string candidate in candidates)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(candidate + "." + element.Name.LocalName);
                    if (type != null)
                    {
                        object created = Activator.CreateInstance(type);
                        Apply(created, element, component, names);
                        return created;
                    }
                }
            }
            throw new InvalidOperationException("No type stands for the XAML element " + element.Name + ".");
        }
    }
}
