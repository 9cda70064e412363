/*
 * Binds the generic complex property editor to StyleModel, adding nothing else.
 */
namespace Dalveno.ZALVONOR.Editors
{
    public class ChartStylePropertyEditor : ComplexPropertyEditor<StyleModel>
    {
    }
}
