/*
 * Binds the generic complex property editor to SVGStyleModel, adding nothing else.
 */
namespace Dalveno.ZALVONOR.Editors
{
    public class ChartSVGStylePropertyEditor : ComplexPropertyEditor<SVGStyleModel>
    {
    }
}
