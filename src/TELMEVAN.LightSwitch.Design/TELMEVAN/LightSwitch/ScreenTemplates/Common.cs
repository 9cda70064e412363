/*
 * Shared helpers for screen templates and script generation. They build model pieces through the
 * designer's IScreenTemplateHost: command content items, Tap handlers that call a screen method or
 * showDialog with a dialog name, constant-valued control properties and the screen type. They also
 * produce the preamble that WidgetHookControl writes into new script files.
 */
using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
using Microsoft.LightSwitch.Model;
using Microsoft.LightSwitch.Model.Storage;
using System;
using System.Reflection;
using TELMEVAN.LightSwitch.Resources;
using Dalveno.LightSwitch.Studio;

namespace TELMEVAN.LightSwitch.ScreenTemplates
{
    static class Common
    {
        /// <summary>
        /// Formats the assembly version into the preamble template as {0}.
        /// </summary>
        static internal string GetPreamble() {
            return string.Format(CodeTemplates.preamble, VersionInfo.AssemblyVersion);
        }

        /// <summary>
        /// Builds a command content item that is not yet attached; the caller still has to place it
        /// under a parent.
        /// </summary>
        static internal ContentItem CreateCommand(string name, string displayName)
        {
            var contentItem = new ContentItem();
            var dn = new DisplayName();
            dn.Value = displayName;
            contentItem.Name = name;
            contentItem.Attributes.Add(dn);
            contentItem.Kind = ContentItemKind.Command;
            return contentItem;
        }

        static internal ControlPropertySource CreateTapHandler(IScreenTemplateHost host, string commandName)
        {
            var source = new ControlPropertySource();
            // Binds the root control's Tap property to an expression tree whose chain holds one
            // call to the named method of the current screen, e.g. MyScreen/Methods[save].
            source.Property = "Microsoft.LightSwitch.MobileWeb:RootControl/Properties[Tap]";
            var call = host.CreateCallExpression($"{host.ScreenName}/Methods[{commandName}]");
            source.Source = new ScreenExpressionTree
            {
                Body = host.CreateChainExpression(call)
            };
            return source;
        }

        static internal ControlPropertySource CreateDialogTapHandler(IScreenTemplateHost host, string dialogName)
        {
            var source = new ControlPropertySource();
            source.Property = "Microsoft.LightSwitch.MobileWeb:RootControl/Properties[Tap]";
            // Same Tap binding, but the call targets the screen's showDialog method, with the
            // dialog name passed as a String constant argument named dialogName.
            var call = host.CreateCallExpression($"{host.ScreenName}/Methods[showDialog]");
            var arg1 = host.CreateArgumentExpression("dialogName");
            arg1.Value = new ConstantExpression { ResultType = ":String", Value = dialogName };
            call.Arguments.Add(arg1);
            source.Source = new ScreenExpressionTree
            {
                Body = host.CreateChainExpression(call)
            };
            return source;
        }

        static internal ControlPropertySource CreateControlPropertySource(IScreenTemplateHost host, string propertyPath, string typeName, string value)
        {
            var source = new ControlPropertySource();
            source.Property = propertyPath;
            // typeName is a global model id, and the item found must be an IDataType or the cast
            // throws.
            var type = (IDataType)host.FindGlobalModelItem(typeName);
            source.Source = new ScreenExpressionTree
            {
                Body = host.CreateConstantExpression(type, value)
            };
            return source;
        }

        static internal void SetScreenType(IScreenTemplateHost host, string value)
        {
            // Writes value as the ScreenType property of the root content item's MobileWeb Screen
            // control.
            host.SetControlPropertyValue(host.RootContentItem, "Microsoft.LightSwitch.MobileWeb:Screen", "ScreenType", value);
        }
    }
}
