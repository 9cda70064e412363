// Stand-in for the LightSwitch screen model (Microsoft.LightSwitch.Model.Storage): content items,
// screen properties, control property sources and screen expressions, as a screen template builds
// them. Only the members that the parts call; ToString shows an expression as a reader would write it.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.LightSwitch.Model.Storage
{
    public abstract class ModelAttribute
    {
    }

    public class DisplayName : ModelAttribute
    {
        public string Value { get; set; }
    }

    public abstract class ModelItem
    {
        public List<ModelAttribute> Attributes { get; } = new List<ModelAttribute>();
    }

    public abstract class NamedChildItem : ModelItem
    {
        public string Name { get; set; }
    }

    public enum ContentItemKind
    {
        Screen,
        Group,
        Tab,
        Details,
        Value,
        Collection,
        LocalCollection,
        Command,
        BoxedCell,
        HtmlAndCommandsCell,
    }

    /// <summary>One node of a screen's layout tree.</summary>
    public class ContentItem : NamedChildItem
    {
        public ContentItemKind Kind { get; set; }
        /// <summary>The name of the item's data type, such as the entity type of a collection's rows.</summary>
        public string DataType { get; set; }
        public bool IsHidden { get; set; }
        public List<ContentItem> ChildContentItems { get; } = new List<ContentItem>();
        public List<ContentItem> CommandItems { get; } = new List<ContentItem>();
        public List<ControlPropertySource> PropertySources { get; } = new List<ControlPropertySource>();
    }

    public abstract class ScreenPropertyBase : NamedChildItem
    {
    }

    /// <summary>A screen property of a simple type, such as a query parameter.</summary>
    public class ScreenProperty : ScreenPropertyBase
    {
        public string PropertyType { get; set; }
    }

    /// <summary>A screen property that holds the results of a query.</summary>
    public class ScreenCollectionProperty : ScreenPropertyBase
    {
        public int PageSize { get; set; }
        public bool DisablePaging { get; set; }
    }

    public class Screen
    {
        public List<ScreenPropertyBase> Properties { get; } = new List<ScreenPropertyBase>();
    }

    /// <summary>A control property of a content item whose value is an expression.</summary>
    public class ControlPropertySource
    {
        public string Property { get; set; }
        public ScreenExpressionTree Source { get; set; }

        public override string ToString()
        {
            return Property + " = " + Source;
        }
    }

    public class ScreenExpressionTree
    {
        public Expression Body { get; set; }

        public override string ToString()
        {
            return Body == null ? "" : Body.ToString();
        }
    }

    public abstract class Expression
    {
    }

    public class ConstantExpression : Expression
    {
        public string ResultType { get; set; }
        public string Value { get; set; }

        public override string ToString()
        {
            return "\"" + Value + "\"";
        }
    }

    /// <summary>A call of a screen member, such as "Screen1/Methods[AddNew]".</summary>
    public class CallExpression : Expression
    {
        public string Member { get; set; }
        public List<ArgumentExpression> Arguments { get; } = new List<ArgumentExpression>();

        public override string ToString()
        {
            return Member + "(" + string.Join(", ", Arguments) + ")";
        }
    }

    public class ArgumentExpression : Expression
    {
        public string Name { get; set; }
        public Expression Value { get; set; }

        public override string ToString()
        {
            return Name + ": " + Value;
        }
    }

    public class ChainExpression : Expression
    {
        public List<Expression> Links { get; } = new List<Expression>();

        public override string ToString()
        {
            return string.Join(".", Links.Select(l => l.ToString()));
        }
    }
}
