/*
 * Builds LightSwitch screen-template model pieces through an IScreenTemplateHost: property sources
 * bound to a constant or to a screen-method call, the root item's screen type, and commands.
 * AddCommand combines these. It gives each new command a display name, a tap handler calling the
 * screen method of the same name, a HiddenIfDisabled constant and the caller's icon source, and
 * then registers that method on the host.
 */
using System;
using Microsoft.LightSwitch.Model;
using Microsoft.LightSwitch.Model.Storage;
using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;


namespace Dalveno.ZALVONOR.ScreenTemplates
{	
	internal static class Common
	{
		internal static ControlPropertySource CreateTapHandler(IScreenTemplateHost host, string commandName)
		{
			// and tap handler
			var tap = new ControlPropertySource();
			tap.Property = "Microsoft.LightSwitch.MobileWeb:RootControl/Properties[Tap]";
			// The call path is the screen name, then Methods and the command name; for example,
			// screen Browse and command AddItem give Browse/Methods[AddItem].
			CallExpression cmdExpr = host.CreateCallExpression(string.Format("{0}/Methods[{1}]", host.ScreenName, commandName));
			tap.Source = new ScreenExpressionTree { Body = host.CreateChainExpression(cmdExpr) };
			return tap;
		}
		
        internal static ControlPropertySource CreateControlPropertySource(IScreenTemplateHost host, string propertyPath, string typeName, string value)
		{
			var src = new ControlPropertySource();
			src.Property = propertyPath;
			// The type name is looked up as a global model item and cast to IDataType before it
			// types the constant.
			Expression constant = host.CreateConstantExpression(
				(IDataType)host.FindGlobalModelItem(typeName), value);
			src.Source = new ScreenExpressionTree { Body = constant };
			return src;
		}

        // Set screen type
        internal static void SetScreenType(IScreenTemplateHost host, string value)
		{
			// Sets the ScreenType property of the root content item.
			host.SetControlPropertyValue(host.RootContentItem, "Microsoft.LightSwitch.MobileWeb:Screen",
				"ScreenType", value);
		}
		
		//Adds a new command...
        internal static void AddCommand(IScreenTemplateHost host, ContentItem rowsLayout, string displayName, string commandName,
            bool hiddenIfDisabled, ControlPropertySource icon)
		{
			var displayNameAttr = new DisplayName();
			displayNameAttr.Value = displayName;

			var command = new ContentItem();
			command.Name = commandName;
			command.Attributes.Add(displayNameAttr);
			command.Kind = ContentItemKind.Command;
			ControlPropertySource tap = CreateTapHandler(host, commandName);
            ControlPropertySource hiddenIfDisabledSource = CreateControlPropertySource(host, "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[HiddenIfDisabled]",
				"Microsoft.LightSwitch:Boolean", (hiddenIfDisabled ? "True" : "False"));
			
			command.PropertySources.Add(tap);
			command.PropertySources.Add(hiddenIfDisabledSource);
			// The three sources go onto the command before the command joins the layout, and the
			// screen method is added last.
			command.PropertySources.Add(icon);
			
			rowsLayout.CommandItems.Add(command);
			host.AddScreenMethod(commandName);
		}
	}
}
