// Stands in for the UniTwitchEngine store asset's chat user: the viewer a chat message came from,
// handed on by its chat component (PT_TwitchChat).
namespace UniTwitchEngine
{
    public class User
    {
        public string chatName;
    }
}
