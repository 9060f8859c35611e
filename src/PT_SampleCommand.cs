/*
 * Listens for Twitch chat messages and runs the first configured command whose text matches
 * exactly, sending help, join or move to the chat or gameplay singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using UniTwitchEngine;

public enum CommandAction
{
    Help,
    Join,
    Move
}

public class PT_SampleCommand : MonoBehaviour
{
    public static PT_SampleCommand instance;

    [Header("Values")]
    public List<ChatCommand> chatCommands = new List<ChatCommand>();

    private void Awake()
    {
        instance = this;    
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static event from calling a
    /// disabled or destroyed component.
    /// </summary>
    private void OnEnable()
    {
        PT_TwitchChat.ON_MESSAGE += OnChatMessage;
    }

    private void OnDisable()
    {
        PT_TwitchChat.ON_MESSAGE -= OnChatMessage;        
    }

    private void OnChatMessage(User user, string message)
    {
        foreach(var chatCommand in chatCommands)
        {
            // The match is exact and case-sensitive, so a message with extra words never matches.
            if(message == chatCommand.command)
            {
                InitializeCommand(user, message, chatCommand.commandAction);
                break;
            }
        }
    }

    private void InitializeCommand(User user, string command, CommandAction commandAction)
    {
        // For a command text like me.move.up, splitting on dots gives me, move and up, and Move
        // passes the third piece.
        string[] messages = command.Split('.');

        switch(commandAction)
        {
            case CommandAction.Help:
                //This is how you respond to chat from twitch
                PT_TwitchChat.instance.SubmitMessage("@" + user.chatName + " Request - me.help, me.join, me.move.(direction)");
            break;

            case CommandAction.Join:
                PT_SampleGameplay.instance.PlayerJoin(user);
            break;

            case CommandAction.Move:
                PT_SampleGameplay.instance.PlayerMove(user, messages[2]);
            break;
        }
    }

}
