namespace Dalveno.LightSwitch.Resources {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly-typed access to the script code templates.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class CodeTemplates {
        static ResourceManager resourceMan;
        static CultureInfo resourceCulture;

        internal CodeTemplates() {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    var manager = new ResourceManager("Dalveno.LightSwitch.Resources.CodeTemplates", typeof(CodeTemplates).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string _default {
            get { return ResourceManager.GetString("_default", resourceCulture); }
        }

        internal static string ChartScreen {
            get { return ResourceManager.GetString("ChartScreen", resourceCulture); }
        }

        internal static string EditableGridScreen {
            get { return ResourceManager.GetString("EditableGridScreen", resourceCulture); }
        }

        internal static string htmldate {
            get { return ResourceManager.GetString("htmldate", resourceCulture); }
        }

        internal static string htmldatetime {
            get { return ResourceManager.GetString("htmldatetime", resourceCulture); }
        }

        internal static string htmlnumber {
            get { return ResourceManager.GetString("htmlnumber", resourceCulture); }
        }

        internal static string htmlselect {
            get { return ResourceManager.GetString("htmlselect", resourceCulture); }
        }

        internal static string htmltext {
            get { return ResourceManager.GetString("htmltext", resourceCulture); }
        }

        internal static string jsonchart {
            get { return ResourceManager.GetString("jsonchart", resourceCulture); }
        }

        internal static string jsongrid {
            get { return ResourceManager.GetString("jsongrid", resourceCulture); }
        }

        internal static string OlapScreen {
            get { return ResourceManager.GetString("OlapScreen", resourceCulture); }
        }

        internal static string PagingGridScreen {
            get { return ResourceManager.GetString("PagingGridScreen", resourceCulture); }
        }

        internal static string preamble {
            get { return ResourceManager.GetString("preamble", resourceCulture); }
        }

        internal static string reference {
            get { return ResourceManager.GetString("reference", resourceCulture); }
        }

        internal static string render {
            get { return ResourceManager.GetString("render", resourceCulture); }
        }

        internal static string ScreenLauncher {
            get { return ResourceManager.GetString("ScreenLauncher", resourceCulture); }
        }

        internal static string ScrollingGridScreen {
            get { return ResourceManager.GetString("ScrollingGridScreen", resourceCulture); }
        }

        internal static string wijbarchart {
            get { return ResourceManager.GetString("wijbarchart", resourceCulture); }
        }

        internal static string wijcalendar {
            get { return ResourceManager.GetString("wijcalendar", resourceCulture); }
        }

        internal static string wijevcal {
            get { return ResourceManager.GetString("wijevcal", resourceCulture); }
        }

        internal static string wijgallery {
            get { return ResourceManager.GetString("wijgallery", resourceCulture); }
        }

        internal static string wijgrid {
            get { return ResourceManager.GetString("wijgrid", resourceCulture); }
        }

        internal static string wijlineargauge {
            get { return ResourceManager.GetString("wijlineargauge", resourceCulture); }
        }

        internal static string wijlinechart {
            get { return ResourceManager.GetString("wijlinechart", resourceCulture); }
        }

        internal static string wijpiechart {
            get { return ResourceManager.GetString("wijpiechart", resourceCulture); }
        }

        internal static string wijpiechartdetails {
            get { return ResourceManager.GetString("wijpiechartdetails", resourceCulture); }
        }

        internal static string wijradialgauge {
            get { return ResourceManager.GetString("wijradialgauge", resourceCulture); }
        }

        internal static string wijrating {
            get { return ResourceManager.GetString("wijrating", resourceCulture); }
        }

        internal static string wijscatterchart {
            get { return ResourceManager.GetString("wijscatterchart", resourceCulture); }
        }
    }
}
