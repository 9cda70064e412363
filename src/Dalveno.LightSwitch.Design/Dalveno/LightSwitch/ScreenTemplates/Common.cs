namespace Dalveno.LightSwitch.ScreenTemplates {
    using System;
    using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
    using Microsoft.LightSwitch.Model;
    using Microsoft.LightSwitch.Model.Storage;
    using Dalveno.LightSwitch.Resources;
    using Dalveno.LightSwitch.Studio;


    /// <summary>
    /// This class contains several static methods that are used in the various screen templates.
    /// </summary>
    static class Common {
        /// <summary>
        /// Get preamble text for current version from resources, with version info
        /// filled in.
        /// </summary>
        internal static string GetPreamble() {
            // The preamble resource uses a {0} placeholder that receives the assembly version, and
            // both the templates and the Edit Code path write it at the top of new scripts.
            return string.Format(CodeTemplates.preamble, VersionInfo.AssemblyVersion);
        }

        /// <summary>
        /// Helper function for creating a legal unique command with a specific display name.
        /// </summary>
        /// <param name="name">The unique command name.</param> 
        /// <param name="displayName">The command display name.</param>
        /// <returns>A new command content item.</returns>
        internal static ContentItem CreateCommand(string name, string displayName) {
            // The name is set as given and the display name is added as an attribute, so the
            // caller is responsible for making the name unique.
            ContentItem newCommand = new ContentItem();
            DisplayName itemDisplayName = new DisplayName { Value = displayName };
            newCommand.Name = name;
            newCommand.Attributes.Add(itemDisplayName);
            newCommand.Kind = ContentItemKind.Command;

            return newCommand;
        }

        /// <summary>
        /// Helper function for creating a tap event handler for a root control. 
        /// This should only be called when you are creating a command in your screen that handles a tap event,
        /// and sets up the event that is triggered when the tapped.
        /// </summary>
        /// <param name="host">The current screen template host.</param> 
        /// <param name="commandName">Name of the command.</param>
        /// <returns>A wrapped handle to the control property.</returns>
        internal static ControlPropertySource CreateTapHandler(IScreenTemplateHost host, string commandName) {
            // The tap property of the root control is bound to a call of
            // ScreenName/Methods[commandName], so the command must already exist on the screen.
            return new ControlPropertySource {
                Property = "Microsoft.LightSwitch.MobileWeb:RootControl/Properties[Tap]",
                Source = new ScreenExpressionTree {
                    Body = host.CreateChainExpression(host.CreateCallExpression(string.Format("{0}/Methods[{1}]", host.ScreenName, commandName)))
                }
            };
        }

        /// <summary>
        /// Builds a tap handler that calls the screen's showDialog method with the dialog name as a
        /// constant string argument.
        /// </summary>
        internal static ControlPropertySource CreateDialogTapHandler(IScreenTemplateHost host, string dialogName) {
            CallExpression showDialogExpression = host.CreateCallExpression(string.Format("{0}/Methods[showDialog]", host.ScreenName));
            ArgumentExpression dialogNameArgument = host.CreateArgumentExpression("dialogName");
            dialogNameArgument.Value = new ConstantExpression { ResultType = ":String", Value = dialogName };
            showDialogExpression.Arguments.Add(dialogNameArgument);

            return new ControlPropertySource {
                    Property = "Microsoft.LightSwitch.MobileWeb:RootControl/Properties[Tap]",
                    Source = new ScreenExpressionTree {
                        Body = host.CreateChainExpression(showDialogExpression)
                    }
                };
        }

        /// <summary>
        /// Helper function for creating the expression tree to pass to a Control's property. 
        /// </summary>
        /// <param name="host">The current screen template host.</param> 
        /// <param name="propertyPath">Name of the command.</param>
        /// <param name="typeName">The type of the property value.</param>
        /// <param name="value">The value of the property.</param>
        /// <returns>A wrapped handle to the control property.</returns>
        internal static ControlPropertySource CreateControlPropertySource(IScreenTemplateHost host, string propertyPath, string typeName, string value) {

            ControlPropertySource controlPropertySource = new ControlPropertySource();
            controlPropertySource.Property = propertyPath;

            // typeName must name a global model item that is an IDataType; any other item makes
            // this cast throw.
            var dataType = (IDataType)host.FindGlobalModelItem(typeName);
            Expression constValueExpr = host.CreateConstantExpression(dataType, value);

            controlPropertySource.Source = new ScreenExpressionTree {
                Body = constValueExpr
            };

            return controlPropertySource;
        }

        internal static void SetScreenType(IScreenTemplateHost host, string value) {
            // The ScreenType is set on the root content item through the MobileWeb Screen control;
            // both templates pass "Browse".
            host.SetControlPropertyValue(host.RootContentItem, "Microsoft.LightSwitch.MobileWeb:Screen", "ScreenType", value);
        }
    }
}
