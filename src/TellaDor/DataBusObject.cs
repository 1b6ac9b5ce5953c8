namespace TellaDor
{
    /// <summary>
    /// A value written on the data bus under its key.
    /// </summary>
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
