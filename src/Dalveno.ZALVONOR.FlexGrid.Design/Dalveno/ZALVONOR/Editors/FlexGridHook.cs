using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;

namespace Dalveno.ZALVONOR.Editors
{
    // Implementation of IPropertyValueEditor that uses a custom DataTemplate that is defined in a .xaml resource file.
    internal class FlexGridHook : IPropertyValueEditor
    {
        public object Context
        {
            // Returning null means the template gets no extra context object beyond the property
            // entry the designer already binds.
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            // The pack URI is built from the module file name, so renaming the assembly file keeps
            // it working. For example "Dalveno.ZALVONOR.FlexGrid.Design.dll" becomes
            // "Dalveno.ZALVONOR.FlexGrid.Design;component/Editors/EditorTemplates.xaml".
            string thisAssemblyName = Assembly.GetExecutingAssembly().ManifestModule.Name;
            string editorTemplatesName = thisAssemblyName.Replace(".dll", ";component/Editors/EditorTemplates.xaml");
            ResourceDictionary resources = new ResourceDictionary { Source = new Uri(editorTemplatesName, UriKind.Relative) };
            // The key must match an x:Key in EditorTemplates.xaml, otherwise the cast receives
            // null.
            return (DataTemplate)resources["FlexGridHookTemplate"];
        }
    }

    // Implementation of IPropertyValueEditorProvider that returns a custom PropertyValueEditor for the
    // FlexGridHook property
    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@FlexGridHook")]
    [PropertyValueEditorType("System.String")]
    internal class FlexGridHookProvider : IPropertyValueEditorProvider
    {
        /// <summary>
        /// A new editor is returned on each call, and every editor loads the resource dictionary
        /// again.
        /// </summary>
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new FlexGridHook();
        }
    }

    public class FlexGridHookControl : Control
    {
        /// <summary>
        /// The doubled braces are format escapes. {0} and {1} are filled in by
        /// WidgetHookHelper.Init, and the script produced has no paging hooks.
        /// </summary>
        private const string DefaultScript = "myapp.{0}.{1}_render = function (element, contentItem) {{\r\n    var grid = new c1.zalvonor.FlexGrid($(element), contentItem);\r\n    var collectionView = new c1.zalvonor.LightSwitchCollectionView(contentItem);\r\n    grid.wjControl.itemsSource = collectionView;\r\n}};";

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // base.OnInitialized runs first so the control is initialized before the helper works
            // on it.
            WidgetHookHelper.Init(this, DefaultScript);
        }
    }

    // Implementation of IPropertyValueEditor that uses a custom DataTemplate that is defined in a .xaml resource file.
    internal class GroupDescriptionsEditor : IPropertyValueEditor
    {
        public object Context
        {
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            string thisAssemblyName = Assembly.GetExecutingAssembly().ManifestModule.Name;
            string editorTemplatesName = thisAssemblyName.Replace(".dll", ";component/Editors/EditorTemplates.xaml");
            ResourceDictionary resources = new ResourceDictionary { Source = new Uri(editorTemplatesName, UriKind.Relative) };
            // This uses the same resource file as FlexGridHook, so both keys must stay in that one
            // dictionary.
            return (DataTemplate)resources["GroupDescriptionsEditorTemplate"];
        }
    }

    // Implementation of IPropertyValueEditorProvider that returns a custom PropertyValueEditor for the
    // GroupDescriptions property
    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@GroupDescriptionsEditor")]
    [PropertyValueEditorType("System.String")]
    internal class GroupDescriptionsEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new GroupDescriptionsEditor();
        }
    }
}
