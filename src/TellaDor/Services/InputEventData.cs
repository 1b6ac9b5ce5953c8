namespace TellaDor.Services
{
    /// <summary>
    /// A button of the cabin pressed or released, by its action id.
    /// </summary>
    public class InputEventData
    {
        private readonly int _actionId;

        public InputEventData(int actionId)
        {
            _actionId = actionId;
        }

        public int GetActionId()
        {
            return _actionId;
        }
    }
}
