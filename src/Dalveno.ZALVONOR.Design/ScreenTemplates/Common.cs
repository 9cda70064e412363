/*
 * Helpers that screen templates use to build LightSwitch screen-model pieces through the template
 * host. CreateTapHandler and CreateControlPropertySource each return a ControlPropertySource that
 * pairs a control property path with an expression tree. AddCommand combines both helpers with an
 * icon source supplied by the caller, adds a command item, and adds a screen method of the same
 * name. SetScreenType writes the root content item's screen type directly.
 */
using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
using Microsoft.LightSwitch.Model;
using Microsoft.LightSwitch.Model.Storage;

namespace Dalveno.ZALVONOR.ScreenTemplates
{
    public static class Common
    {
        /// <summary>
        /// The tap property calls the screen method addressed as ScreenName/Methods[commandName];
        /// for example, screen Home and command AddItem give Home/Methods[AddItem].
        /// </summary>
        public static ControlPropertySource CreateTapHandler(IScreenTemplateHost host, string commandName)
        {
            ControlPropertySource propertyValueSource = new ControlPropertySource();
            propertyValueSource.Property = "Microsoft.LightSwitch.MobileWeb:RootControl/Properties[Tap]";
            var expr = 
                host.CreateCallExpression(string.Format("{0}/Methods[{1}]", host.ScreenName, commandName));
            propertyValueSource.Source = new ScreenExpressionTree
            { 
                Body = host.CreateChainExpression(expr)
            };

            return propertyValueSource;
        }

        public static ControlPropertySource CreateControlPropertySource(
            IScreenTemplateHost host, string propertyPath, string typeName, string value)
        {
            ControlPropertySource p = new ControlPropertySource();
            p.Property = propertyPath;
            // typeName must resolve to a global model item that is an IDataType, and value is
            // turned into a constant of that type, such as True for Microsoft.LightSwitch:Boolean.
            var type = (IDataType)host.FindGlobalModelItem(typeName);

            var expr = host.CreateConstantExpression(type, value);
            p.Source = new ScreenExpressionTree { Body = expr };

            return p;
        }

        public static void SetScreenType(IScreenTemplateHost host, string value)
        {
            host.SetControlPropertyValue(host.RootContentItem, "Microsoft.LightSwitch.MobileWeb:Screen", "ScreenType", value);
        }

        /// <summary>
        /// The command is named commandName, carries a display name and three property sources, and
        /// is appended to rowsLayout.CommandItems. A screen method with the same name is added so
        /// the tap handler's call has a target. icon is added exactly as given.
        /// </summary>
        public static void AddCommand(IScreenTemplateHost host, ContentItem rowsLayout,
                                        string displayName, string commandName, bool hiddenIfDisabled, ControlPropertySource icon)
        {
            var displayNameAttribute = new DisplayName { Value = displayName };
            var rootCommand = new ContentItem
            {
                Name = commandName,
                Attributes = { displayNameAttribute },
                Kind = ContentItemKind.Command
            };
            var tapHandler = CreateTapHandler(host, commandName);
            var hiddenIfDisabledSource =
                CreateControlPropertySource(host, "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[HiddenIfDisabled]", "Microsoft.LightSwitch:Boolean",
                                            hiddenIfDisabled ? "True" : "False");

            rootCommand.PropertySources.Add(tapHandler);
            rootCommand.PropertySources.Add(hiddenIfDisabledSource);
            rootCommand.PropertySources.Add(icon);

            rowsLayout.CommandItems.Add(rootCommand);
            host.AddScreenMethod(commandName);
        }
    }
}
