// Stands in for the UniTwitchEngine store asset's chat command entry, as PT_SampleCommand lists
// them in the inspector: the exact text and the action it runs.
namespace UniTwitchEngine
{
    [System.Serializable]
    public class ChatCommand
    {
        public string command;
        public CommandAction commandAction;
    }
}
