namespace Anikin.Views {
    using System;

    using Microsoft.Maui.Controls;

    public class MainDataTemplateSelector : DataTemplateSelector {
        public DataTemplate DataTemplate { get; set; }
        public DataTemplate WindowsDataTemplate { get; set; }

        /// <summary>
        /// Ignores the item and container: returns WindowsDataTemplate only when it is set and the
        /// app runs on Windows, otherwise DataTemplate, even if null.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => WindowsDataTemplate != null && OperatingSystem.IsWindows() ? WindowsDataTemplate : DataTemplate;
    }
}
