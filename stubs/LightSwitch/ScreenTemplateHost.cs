// Stand-in for the LightSwitch screen designer in its role as a screen template's host: an
// in-memory screen, made from the names its caller gives (screen, collection, entity type, fields,
// query parameters), that records what a template builds: the content item tree, the views, data
// sources and control property values of the items, the screen methods and properties, and the
// code-behind lines.
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Microsoft.LightSwitch.Model;
using Microsoft.LightSwitch.Model.Storage;

namespace Microsoft.LightSwitch.Designers.ScreenTemplates.Model
{
    public class ScreenTemplateHost : IScreenTemplateHost
    {
        /// <summary>The built-in types that the templates name.</summary>
        static readonly string[] BuiltInTypes = { "Microsoft.LightSwitch:String", "Microsoft.LightSwitch:Boolean" };

        readonly string _entityType;
        readonly List<string> _fields;

        /// <summary>
        /// A screen whose primary data source is the collection property <paramref name="collection"/>
        /// of <paramref name="entityType"/> items with the given fields, queried with the given
        /// parameters; a null collection gives a screen without a primary data source.
        /// </summary>
        public ScreenTemplateHost(string screenName, string collection = null, string entityType = null,
            IEnumerable<string> fields = null, IEnumerable<string> queryParameters = null)
        {
            ScreenName = screenName;
            RootContentItem = new ContentItem { Name = screenName, Kind = ContentItemKind.Screen };
            ScreenLayoutContentItem = AddContentItem(RootContentItem, "Tabs", ContentItemKind.Group);
            ScreenDialogPagesContentItem = AddContentItem(RootContentItem, "Popups", ContentItemKind.Group);
            if (collection != null)
            {
                _entityType = entityType;
                _fields = (fields ?? Enumerable.Empty<string>()).ToList();
                PrimaryDataSourceProperty = new ScreenCollectionProperty { Name = collection };
                var parameters = (queryParameters ?? Enumerable.Empty<string>())
                    .Select(p => (ScreenPropertyBase)new ScreenProperty { Name = p, PropertyType = "Microsoft.LightSwitch:String" })
                    .ToList();
                PrimaryDataSourceParameterProperties = parameters;
                Screen.Properties.Add(PrimaryDataSourceProperty);
                Screen.Properties.AddRange(parameters);
            }
        }

        public string ScreenName { get; }
        public Screen Screen { get; } = new Screen();
        public ContentItem RootContentItem { get; }
        public ContentItem ScreenLayoutContentItem { get; }
        public ContentItem ScreenDialogPagesContentItem { get; }
        public ScreenPropertyBase PrimaryDataSourceProperty { get; }
        public IEnumerable<ScreenPropertyBase> PrimaryDataSourceParameterProperties { get; }
        public CodeLanguage ScreenCodeBehindLanguage { get; set; } = CodeLanguage.JScript;

        /// <summary>The screen property that each data-bound item shows.</summary>
        public Dictionary<ContentItem, ScreenPropertyBase> DataSources { get; } = new Dictionary<ContentItem, ScreenPropertyBase>();
        /// <summary>The control that shows each item whose view was set.</summary>
        public Dictionary<ContentItem, string> Views { get; } = new Dictionary<ContentItem, string>();
        /// <summary>For each item, its control property values by "control/Properties[name]".</summary>
        public Dictionary<ContentItem, Dictionary<string, string>> ControlPropertyValues { get; } = new Dictionary<ContentItem, Dictionary<string, string>>();
        public List<string> ScreenMethods { get; } = new List<string>();
        public List<string> CodeBehind { get; } = new List<string>();

        public ContentItem AddContentItem(ContentItem parent, string name, ContentItemKind kind)
        {
            var item = new ContentItem { Name = name, Kind = kind };
            parent.ChildContentItems.Add(item);
            return item;
        }

        public ContentItem AddContentItem(ContentItem parent, string name, ScreenPropertyBase dataSource)
        {
            var item = AddContentItem(parent, name, dataSource is ScreenCollectionProperty ? ContentItemKind.Collection : ContentItemKind.Value);
            DataSources[item] = dataSource;
            return item;
        }

        /// <summary>
        /// The name with what is not legal in a name taken out and the first number appended that no
        /// content item of the screen has: "FlexGrid" gives "FlexGrid1", or "FlexGrid2" when that is taken.
        /// </summary>
        public string MakeUniqueLegalNameForContentItem(string name)
        {
            var legal = new string(name.Where(c => char.IsLetterOrDigit(c) || c == '_').ToArray());
            var taken = new HashSet<string>(AllItems(RootContentItem).Select(i => i.Name));
            var number = 1;
            while (taken.Contains(legal + number))
            {
                number++;
            }
            return legal + number;
        }

        public void SetContentItemView(ContentItem contentItem, string viewId)
        {
            Views[contentItem] = viewId;
        }

        public void SetControlPropertyValue(ContentItem contentItem, string controlId, string propertyName, string value)
        {
            Dictionary<string, string> values;
            if (!ControlPropertyValues.TryGetValue(contentItem, out values))
            {
                ControlPropertyValues[contentItem] = values = new Dictionary<string, string>();
            }
            values[controlId + "/Properties[" + propertyName + "]"] = value;
        }

        /// <summary>
        /// Under an item bound to a collection: one child for its rows, whose DataType is the entity
        /// type, with one child per field. Other items have nothing to expand.
        /// </summary>
        public void ExpandContentItem(ContentItem contentItem)
        {
            ScreenPropertyBase dataSource;
            if (DataSources.TryGetValue(contentItem, out dataSource) && dataSource is ScreenCollectionProperty)
            {
                var rows = AddContentItem(contentItem, _entityType, ContentItemKind.Details);
                rows.DataType = _entityType;
                foreach (var field in _fields)
                {
                    AddContentItem(rows, field, ContentItemKind.Value);
                }
            }
        }

        /// <summary>The in-memory tree is complete as it is built: nothing is left to resolve.</summary>
        public void ResolveContentItems()
        {
        }

        public void AddScreenCodeBehind(string code)
        {
            CodeBehind.Add(code);
        }

        public void AddScreenMethod(string name)
        {
            ScreenMethods.Add(name);
        }

        public void AddScreenProperty(string typeName, string name)
        {
            Screen.Properties.Add(new ScreenProperty { Name = name, PropertyType = typeName });
        }

        /// <summary>A built-in data type by its id, such as "Microsoft.LightSwitch:String"; null for other ids.</summary>
        public object FindGlobalModelItem(string id)
        {
            return BuiltInTypes.Contains(id) ? new BuiltInType(id) : null;
        }

        public CallExpression CreateCallExpression(string member)
        {
            return new CallExpression { Member = member };
        }

        public ChainExpression CreateChainExpression(Expression link)
        {
            var chain = new ChainExpression();
            chain.Links.Add(link);
            return chain;
        }

        public ArgumentExpression CreateArgumentExpression(string name)
        {
            return new ArgumentExpression { Name = name };
        }

        public ConstantExpression CreateConstantExpression(IDataType type, string value)
        {
            return new ConstantExpression { ResultType = type.Id, Value = value };
        }

        static IEnumerable<ContentItem> AllItems(ContentItem item)
        {
            return new[] { item }.Concat(item.ChildContentItems.Concat(item.CommandItems).SelectMany(AllItems));
        }

        class BuiltInType : IDataType
        {
            public BuiltInType(string id)
            {
                Id = id;
            }

            public string Id { get; }

            public string Name
            {
                get { return Id.Substring(Id.IndexOf(':') + 1); }
            }

            public IEnumerable<IDataTypePropertyDefinition> Properties
            {
                get { return Enumerable.Empty<IDataTypePropertyDefinition>(); }
            }
        }
    }
}
