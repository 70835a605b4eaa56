// Stand-in for DevExpress.Xpf.Core: DXWindow (a plain WPF Window), Theme and ThemeManager (themes are registered by name and recorded on the element; no theme resources are loaded).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
    }

    public class Theme
    {
        static readonly Dictionary<string, Theme> _registered = new Dictionary<string, Theme>();

        public Theme(string name, string fullName, string category)
        {
            Name = name;
            FullName = fullName;
            Category = category;
        }

        public string Name { get; }
        public string FullName { get; }
        public string Category { get; }
        public string AssemblyName { get; set; }

        public static void RegisterTheme(Theme theme)
        {
            lock (_registered)
                _registered[theme.Name] = theme;
        }
    }

    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Only the theme's name is stored, and descendants inherit it through the property's
        /// Inherits option; DevExpress's SetTheme also applies that theme's styles to its controls,
        /// which nothing here does.
        /// </summary>
        public static void SetTheme(DependencyObject element, Theme theme)
        {
            element.SetValue(ThemeNameProperty, theme?.Name);
        }
    }
}
