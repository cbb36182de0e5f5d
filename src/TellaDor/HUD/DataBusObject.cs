/*
 * Immutable pair of key and new value that DataBus passes to each subscriber.
 */
namespace TellaDor.HUD
{
    public class DataBusObject
    {
        public DataBusObject(DataBusKey id, object value)
        {
            Id = id;
            Value = value;
        }

        public DataBusKey Id { get; }
        public object Value { get; }
    }
}
