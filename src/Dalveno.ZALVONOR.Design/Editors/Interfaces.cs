/*
 * Declares the emptiness check JsonHelper consults and a value-change callback signature.
 */
namespace Dalveno.ZALVONOR.Editors
{
    public interface IJsonEmptiable
    {
        bool IsEmpty();
    }

    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs args);
}
