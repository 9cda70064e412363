/*
 * Supplies a property-page editor that shows the license state as an icon and a hyperlink. The
 * exported provider creates a LicenseActivator for each entry. Its constructor builds an
 * EditCommand, which checks the license at once and stores Status and Installed. GetEditorTemplate
 * reads that stored state to choose the icon and tooltip. Context exposes the EditCommand, and the
 * template's hyperlink takes its command from the EditorContext binding. Running the command shows
 * the about box and then repeats the license check, which may also write an encoded date string
 * into the property value.
 */
using C1.Util.Licensing;
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Text;

namespace Dalveno.ZALVONOR.Editors
{
    /// <summary>
    /// MEF exports this provider for string-typed properties whose editor name matches the
    /// attribute.
    /// </summary>
    [PropertyValueEditorType("System.String")]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@LicenseActivator")]
    [Export(typeof(IPropertyValueEditorProvider))]
    class LicenseActivatorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new LicenseActivator(entry);
        }
    }

    class LicenseActivator : IPropertyValueEditor
    {
        private EditCommand _editCommand;

        public LicenseActivator(IPropertyEntry entry)
        {
            _editCommand = new EditCommand(entry);
        }

        /// <summary>
        /// The result reflects whatever the most recent CheckLicense call stored, either at
        /// construction or after the link was last used.
        /// </summary>
        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            switch (_editCommand.Status)
            {
                case LicenseStatus.Expired:
                // For Expired, the text depends on Installed: an installed license reads as a
                // license expiry, and an expired evaluation reads as the trial ending.
                return BuildLicenseDataTemplate("LicenseExpired.png", _editCommand.Installed ? "License has expired." : "Trial period has expired.");
                case LicenseStatus.Valid:
                return BuildLicenseDataTemplate("LicenseValid.png", "License is valid.");
                default:
                // Unlicensed, and any other status, fall through to the evaluation icon.
                return BuildLicenseDataTemplate("LicenseUnlicensed.png", "Evaluation version.");
            }
        }

        public object Context
        {
            get { return _editCommand; }
        }

        /// <summary>
        /// Builds the template as XAML text and parses it at run time. For example, with assembly
        /// name Foo and LicenseValid.png, the image source becomes
        /// /Foo;Component/Licensing/LicenseValid.png.
        /// </summary>
        private DataTemplate BuildLicenseDataTemplate(string imageFileName, string toolTip)
        {
            string assemlyName = this.GetType().Assembly.GetName().Name;

            StringBuilder sb = new StringBuilder();
            sb.Append("<DataTemplate>");
            sb.Append("<StackPanel Orientation=\"Horizontal\">");
            // toolTip is inserted without XML escaping, so the fixed texts passed in here must
            // stay free of quotes and angle brackets.
            sb.Append(String.Format("<Image Source=\"/{0};Component/Licensing/{1}\" ToolTipService.ToolTip=\"{2}\"/>", assemlyName, imageFileName, toolTip));
            sb.Append("<Label VerticalContentAlignment=\"Center\">");
            sb.Append("<Hyperlink ");
            sb.Append("Command=\"{Binding EditorContext}\" ");
            sb.Append("ToolTip=\"{Binding Entry.Description}\" ");
            sb.Append("IsEnabled=\"True\">");
            sb.Append("<Run ");
            sb.Append("Text=\"{Binding Entry.DisplayName, Mode=OneWay}\" ");
            sb.Append("FontFamily=\"{DynamicResource DesignTimeFontFamily}\" ");
            sb.Append("FontSize=\"{DynamicResource DesignTimeFontSize}\" ");
            sb.Append("/>");
            sb.Append("</Hyperlink>");
            sb.Append("</Label>");
            sb.Append("</StackPanel>");
            sb.Append("</DataTemplate>");

            // The markup declares no xmlns, so the namespaces must be registered in the
            // ParserContext; without them XamlReader.Load could not resolve DataTemplate,
            // StackPanel and the other elements.
            using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(sb.ToString())))
            {
                ParserContext context = new ParserContext();
                context.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
                context.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
                return (DataTemplate)XamlReader.Load(stream, context);
            }
        }

        #region class EditCommand
        /// <summary>
        /// Holds the property entry and the latest license result, and serves as the hyperlink's
        /// command.
        /// </summary>
        [LicenseProvider]
        internal class EditCommand : ICommand
        {
            private IPropertyEntry _entry;
            private LicenseStatus _status;
            private Boolean _installed;

            public EditCommand(IPropertyEntry entry)
            {
                _entry = entry;
                CheckLicense();
            }

            /// <summary>
            /// This re-evaluates the license and, for editor names not starting with "Dalveno",
            /// writes a date value into the property.
            /// </summary>
            public void CheckLicense()
            {
                // The as cast gives null when no installed license of this kind is found, and that
                // case takes the evaluation branch.
                ProductLicense lic = ProductLicense.GetInstalledLicense(typeof(EditCommand)) as ProductLicense;
                DateTime extValue;
                if (lic != null)
                {
                    _installed = true;
                    if (lic.IsExpired)
                    {
                        // The values written for expired and valid installed licenses differ by
                        // exactly one tick, so the stored string alone tells the two cases apart.
                        extValue = new DateTime((long)C1License.Value + 1);
                        Status = LicenseStatus.Expired;
                    }
                    else
                    {
                        extValue = new DateTime((long)C1License.Value);
                        Status = LicenseStatus.Valid;
                    }
                }
                else
                {
                    // With no installed license, the evaluation state comes from LicenseInfo; zero
                    // or negative days left forces Expired.
                    var li = new LicenseInfo(typeof(EditCommand), LicenseStatus.Unlicensed);
                    if (li.EvaluationDaysLeft <= 0)
                    {
                        li.LicenseStatus = LicenseStatus.Expired;
                    }
                    Status = li.IsExpired ? LicenseStatus.Expired : LicenseStatus.Unlicensed;
                    _installed = false;
                    if (li.IsExpired)
                    {
                        // An expired evaluation returns before anything is written, so the
                        // property value stays as it was.
                        return;
                    }
                    // During evaluation the stored date is the evaluation start; for example, with
                    // 5 days elapsed it is today's date minus 5 days.
                    extValue = DateTime.Today.AddDays(-li.EvaluationDaysElapsed);
                }
                // ToBinary packs the ticks and the DateTimeKind into one long, which is stored as
                // its decimal string.
                var value = extValue.ToBinary().ToString();
                // Only entries whose editor name does not begin with "Dalveno" receive the value;
                // Status and Installed are updated in every case that reaches this point.
                if (!_entry.PropertyValueEditorName.StartsWith("Dalveno"))
                {
                    this._entry.PropertyValue.Value = value;
                }
            }

            public IPropertyEntry Entry
            {
                get
                {
                    return _entry;
                }
            }

            public LicenseStatus Status
            {
                get
                {
                    return _status;
                }
                private set
                {
                    _status = value;
                }
            }

            public Boolean Installed
            {
                get
                {
                    return _installed;
                }
            }

            bool ICommand.CanExecute(object parameter)
            {
                return true;
            }

            /// <summary>
            /// CanExecute always returns true, so no change is ever signalled and these accessors
            /// ignore subscribers.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            /// <summary>
            /// The license is checked again after ShowAboutBox returns, which refreshes Status and
            /// Installed and may rewrite the property value.
            /// </summary>
            void ICommand.Execute(object parameter)
            {
                ProviderInfo.ShowAboutBox(this);
                CheckLicense();
            }
        }
        #endregion

    }
}
