/*
 * Runs timed Twitch chat polls during play and applies the winning outcome to the flashlight, the
 * collar timer, the player or the monster. Update counts a timer down and starts the Poll
 * coroutine. Poll picks a random poll, sets the two keywords on the PT_TwitchChat component on the
 * same GameObject, keeps chat open for 30 seconds and then compares choice1 and choice2.
 * TakeAction maps pollType and the winner to an effect, usually a coroutine from the actions
 * region that changes a value and writes a fixed default back after a delay. ResetPoll then clears
 * the votes. Nothing runs unless Twitch was connected when Start ran.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class TwitchInGame : MonoBehaviour
{
    /// <summary>
    /// Vote counts for poll1 and poll2. This class only reads them when the poll closes and zeroes
    /// them in ResetPoll.
    /// </summary>
    public int choice1,choice2;
    /// <summary>
    /// Chat message built by TakeAction and sent when it finishes; every branch that resolves a
    /// poll overwrites it.
    /// </summary>
    string answer;
    /// <summary>
    /// winner is 1, 2 or 3 (tie) after a poll and 0 after ResetPoll. pollType is 1 to 13; Poll sets
    /// it and TakeAction reads it to pick the effect.
    /// </summary>
    int winner, pollType;
    /// <summary>
    /// Only Start sets this, so polling stays off for the whole scene if Twitch was not connected
    /// at that moment.
    /// </summary>
    bool isrunning;
    /// <summary>
    /// Seconds left until the next poll, counted down in Update.
    /// </summary>
    float timervalue;
    /// <summary>
    /// Base delay in seconds; each later wait is drawn from restartvalue to restartvalue + 300.
    /// </summary>
    public float restartvalue;
    // Start is called before the first frame update
    void Start()
    {
        // The first poll comes twitchTimerValue seconds after the scene starts; later polls use
        // the randomized range in Update.
        if (StaticDataManager.Ins.twitchConnected)
        {
            DataManager.Ins.connected = true;
            isrunning = true;
            restartvalue = StaticDataManager.Ins.twitchTimerValue;
            timervalue = StaticDataManager.Ins.twitchTimerValue;
        }
    }

    /// <summary>
    /// Posts an announcement, chooses and posts one poll, keeps chat open 30 seconds, then tallies
    /// and calls TakeAction. A full run takes about 33 seconds.
    /// </summary>
    IEnumerator Poll() 
    {
        GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("The Subject - Poll starting!");
        // Integer Random.Range excludes the upper bound, so choice is 1 to 13 and the default
        // branch is never reached.
        int choice = Random.Range(1, 14);
        yield return new WaitForSeconds(2f);
        // Several cases swap in another poll when theirs cannot apply. Without the flashlight,
        // cases 1 and 3 become types 12 and 13. Monster cases 5, 7, 8 and 9 need a non-casual game
        // with the monster out, and otherwise become 10, 10, 13 and 12. Case 11 becomes type 6
        // once _ivoted is set. For example, choice 7 in casual play posts the startle poll with
        // pollType 10.
        switch (choice) 
        {
            default:
                break;
            case 1:
                //check to see if the player has the flashlight
                if (DataManager.Ins._hasFlashLight)
                {
                    pollType = 1;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should the flashlight become red or be drained to 10% power? - !red or !drain");
                    // poll1 and poll2 hold the two chat keywords for the current poll; ResetPoll
                    // sets them back to null.
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!red";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!drain";
                }
                else 
                {
                    pollType = 12;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we launch a navigation helper? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                break;
            case 2:
                pollType = 2;
                GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should the compliance collar be drained to 2 minutes or fully charged? - !drain or !charge");
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!drain";
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!charge";
                break; 
            case 3:
                if (DataManager.Ins._hasFlashLight)
                {
                    pollType = 3;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should the flashlight be re-charged to 100% ? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                else {
                    pollType = 13;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we hinder the subject's ability to look? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                break;
            case 4:
                pollType = 4;
                GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should the subject move faster or slower for 1 minute? - !fast or !slow");
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!fast";
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!slow";
                break;
            case 5:
                if (!DataManager.Ins.casualPlay && DataManager.Ins.monsterOut)
                {
                    pollType = 5;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should the experiment be told where the subject is? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                else
                {
                    pollType = 10;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we startle the subject? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                break;
            case 6:
                pollType = 6;
                GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we impare the subject's vision or hearing for a period of time? - !vision or !hearing");
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!vision";
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!hearing";

                break;
            case 7:
                if (!DataManager.Ins.casualPlay && DataManager.Ins.monsterOut)
                {
                    pollType = 7;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Make the experiment silent for 5 minutes? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                else
                {
                    pollType = 10;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we startle the subject? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                break;
            case 8:
                if (!DataManager.Ins.casualPlay && DataManager.Ins.monsterOut)
                {
                    pollType = 8;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should the experiment move faster or slower? - !fast or !slow");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!fast";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!slow";
                }
                else
                {
                    pollType = 13;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we hinder the subject's ability to look? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                break;
            case 9:
                if (!DataManager.Ins.casualPlay && DataManager.Ins.monsterOut)
                {
                    pollType = 9;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Reveal the experiment's location for 30 seconds? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                else
                {
                    pollType = 12;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we launch a navigation helper? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                break;
            case 10:
                pollType = 10;
                GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we startle the subject? - !yes or !no");
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                break;
            case 11:
                if (!DataManager.Ins._ivoted)
                {
                    pollType = 11;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should the subject recieve the voting achievement? - !yes or !no");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                }
                else 
                {
                    pollType = 6;
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we impare the subject's vision or hearing for a period of time? - !vision or !hearing");
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!vision";
                    GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!hearing";
                }
                break;
            case 12:
                pollType = 12;
                GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we launch a navigation helper? - !yes or !no");
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                break;
            case 13:
                pollType = 13;
                GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("Should we hinder the subject's ability to look? - !yes or !no");
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = "!yes";
                GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = "!no";
                break;
        }

        // acceptChat is true only for this 30 second window and is turned off before the tally.
        GetComponent<UniTwitchEngine.PT_TwitchChat>().acceptChat = true;
        yield return new WaitForSeconds(30);
        GetComponent<UniTwitchEngine.PT_TwitchChat>().acceptChat = false;
        GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("The poll is closed!");
        yield return new WaitForSeconds(1f);
        // Ties give winner 3, and so does a poll with no votes at 0 to 0. TakeAction reports
        // winner 3 as a tie and applies no effect.
        if (choice1 > choice2)
        {
            winner = 1;
        }
        else if (choice2 > choice1)
        {
            winner = 2;
        }
        else if (choice1 == choice2) {
            winner = 3;
        }
        TakeAction(winner);
    }
    /// <summary>
    /// Only posts a chat message; the polling timer keeps running.
    /// </summary>
    public void Playerdied()
    {
        GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage("The Subject has died.");
    }
    /// <summary>
    /// Applies the effect for the current pollType and pollWinner, sets answer and calls ResetPoll
    /// in every resolved branch. The tie is handled after the switch, and the message is sent in
    /// every case.
    /// </summary>
    void TakeAction(int pollWinner) 
    {
        switch (pollType) 
        {
            //Poll Type 1 - flashlight or drain power
            case 1:
                if (pollWinner == 1)
                {
                    answer = "Flashlight's color will change to red With "+choice1+"votes.";
                    // This is the color the poll announces as red; a win on the recharge poll
                    // (type 3) sets the light to a different color.
                    PlayerBehavior.Ins.flashLight.GetComponent<Light>().color = new Color(0.8396226f, 0.06730492f, 0.1289003f);
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    // The recharge poll sets 600 as 100%, so 60 is the 10% level. Power at or
                    // above 60 is set to 60. Below 60 the flashlight is emptied and disabled: for
                    // example, 45 becomes 0 with canTurnOnFlashlight false.
                    if (DataManager.Ins.flashlightPower < 60)
                    {
                        answer = "Flashlight power is already below 10%. Draining to 0%.";
                        PlayerBehavior.Ins.flashLight.GetComponent<Light>().enabled = false;
                        AudioManager.Ins.PlaySound(4, 13, 0, false);
                        PlayerBehavior.Ins.canTurnOnFlashlight = false;
                        DataManager.Ins.flashlightPower = 0;
                        DataManager.Ins.flashlightOn = false;
                    }
                    else
                    {
                        answer = "Flashlight power will be set to 10%! With " + choice2 + "votes.";
                        DataManager.Ins.flashlightPower = 60f;
                        AudioManager.Ins.PlaySound(0, 5, 0, false);
                    }
                    ResetPoll();
                }
                break;
            // Poll type 2 - Compliance collar timer, 2 minutes or full time
            case 2:
                //set the compliance collar timer to 2 minutes
                if (pollWinner == 1)
                {
                    answer = "The compliance collar timer will be re-calibrated to 2 minutes! With "+choice1+"votes.";
                    // timerValue is in seconds here: 120 matches the two minutes announced.
                    PlayerBehavior.Ins.timerValue = 120;
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "The compliance collar will be re-calibrated to full time! With "+choice2+"votes.";
                    // Full time comes from ResetCounter, not from a value set here.
                    PlayerBehavior.Ins.ResetCounter();
                    ResetPoll();
                }
                break;
            // poll type 3 - Charge the flashlight or don't 
            case 3:
                if (pollWinner == 1)
                {
                    answer = "The flashlight will be charged! With "+choice1+"votes.";
                    AudioManager.Ins.PlaySound(4, 15, 0, false);
                    // Sets power back to 600, lets the light be turned on again after a drain to
                    // 0, and counts the recharge.
                    DataManager.Ins.flashlightPower = 600;
                    PlayerBehavior.Ins.flashLight.GetComponent<Light>().color = new Color(0.7058824f, 0.9268966f, 1f);
                    PlayerBehavior.Ins.canTurnOnFlashlight = true;
                    DataManager.Ins.recharges++;
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "The flashlight will not be charged! With "+choice2+"votes.";
                    ResetPoll();
                }
                break;
            //Poll type 4 - speed up player movement or slow the player down
            case 4:
                // player speed up for 1 minute
                if (pollWinner == 1)
                {
                    answer = "Speed increased! With "+choice1+"votes.";
                    // The coroutine holds the speed for 60 seconds; ResetPoll runs at once because
                    // the effect continues on its own.
                    StartCoroutine(PlayerSpeedChange(1));
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "speed decreased! With "+choice2+"votes.";
                    StartCoroutine(PlayerSpeedChange(2)); ResetPoll();
                }
                break;
            //Poll type 5 - tell the monster where the player is
            case 5:
                if (pollWinner == 1)
                {
                    answer = "The monster knows the subject's current location! With "+choice1+"votes.";
                    //the monster knows where the player is for one minute
                    StartCoroutine("PlayerLocation");
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "The monster will not be told the subject's current location! With "+choice2+"votes.";
                    ResetPoll();
                }
                break;
            //Poll Type 6 - impair sight or hearing
            case 6:
                if (pollWinner == 1)
                {
                    answer = "The subject's vision will be compromised. With "+choice1+"votes.";
                    StartCoroutine(PlayerAction(1));
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "The subject's hearing will be compromised. With "+choice2+"votes.";
                    StartCoroutine(PlayerAction(2));
                    ResetPoll();
                }
                break;
            //Poll type 7 - monster goes silent
            case 7:
                if (pollWinner == 1)
                {
                    answer = "The monster is now silent. With "+choice1+"votes.";
                    // MonsterActions keys: 1 silences the monster, 2 and 3 change its speed, 4
                    // reveals it.
                    StartCoroutine(MonsterActions(1));
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "Nothing will change. With "+choice2+"votes.";
                    ResetPoll();
                }
                break;
            //Poll type 8 - Monster go fast or slow
            case 8:
                if (pollWinner == 1)
                {
                    answer = "The monster is now faster. With "+choice1+"votes.";
                    StartCoroutine(MonsterActions(2));
                    ResetPoll();
                }
                else if (pollWinner == 2){
                    answer = "The monster is now slower. With "+choice2+"votes.";
                    StartCoroutine(MonsterActions(3));
                    ResetPoll();
                }
                break;
            //Poll Type 9 - Monster Location reveal for half of a minute
            case 9:
                if (pollWinner == 1)
                {
                    answer = "Revealing the monster. With "+choice1+"votes.";
                    StartCoroutine(MonsterActions(4));
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "The monster will stay hidden. With "+choice2+"votes.";
                    ResetPoll();
                }
                break;
            //poll type 10 - Jumpscare and noises
            case 10:
                if (pollWinner == 1)
                {
                    answer = "A random event will happen. With "+choice1+"votes.";
                    // The event comes inside CreepyThing after a random 15 to 59 second delay, not
                    // at once.
                    StartCoroutine(CreepyThing(1));
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "Nothing will happen. With "+choice2+"votes.";
                    ResetPoll();
                }
                break;
            //poll type 11 - Achievement Unlock
            case 11:
                if (pollWinner == 1)
                {
                    answer = "Achievement granted! With "+choice1+"votes.";
                    DataManager.Ins.Ivoted = true;
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "Not achieved. With "+choice2+"votes.";
                    ResetPoll();
                }
                break;
            //poll type 12 - navigation helper, give indication to where nodes are 
            case 12:
                if (pollWinner == 1)
                {
                    answer = "Launching Nav helper! With "+choice1+"votes.";
                    StartCoroutine(PlayerAction(3));
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "Nav helper will not be launched. With "+choice2+"votes.";
                    ResetPoll();
                }
                break;
            //poll type 13 - control inversion
            case 13:
                if (pollWinner == 1)
                {
                    answer = "The subject's controls will now be inverted! With "+choice1+"votes.";
                    // PlayerAction key 4 inverts mouse look for 60 seconds, after a 4.3 second
                    // lead-in of sounds.
                    StartCoroutine(PlayerAction(4));
                    ResetPoll();
                }
                else if (pollWinner == 2)
                {
                    answer = "The subject's abilities will remain the same. With "+choice2+"votes.";
                    ResetPoll();
                }
                break;
        }
        // Checked after the switch, so a tie resolves the same way whatever pollType was chosen.
        if (pollWinner == 3)
            {
                answer = "The vote is a tie! The Subject is safe...";
                ResetPoll();
            }
        // answer always holds a value here: each pollType from 1 to 13 covers winners 1 and 2, and
        // the tie is covered above.
        GetComponent<UniTwitchEngine.PT_TwitchChat>().SubmitMessage(answer);
    }

    /// <summary>
    /// Clears the entered collection on PT_TwitchChat, zeroes both vote counts and removes the
    /// keywords, so the next poll starts empty.
    /// </summary>
    void ResetPoll() 
    {
        GetComponent<UniTwitchEngine.PT_TwitchChat>().entered.Clear();
        winner = 0;
        choice1 = 0; choice2 = 0;
        GetComponent<UniTwitchEngine.PT_TwitchChat>().poll1 = null;
        GetComponent<UniTwitchEngine.PT_TwitchChat>().poll2 = null;
    }

    //the different actions that can result from a poll

    #region actions

    IEnumerator PlayerSpeedChange(int key) 
    {
        // Key 1 gives speed 8 and key 2 gives speed 2. Any other key leaves speed alone but still
        // waits and then sets 5.
        switch (key)
        {
            default:
                break;
            case 1:
                PlayerBehavior.Ins.GetComponent<MFPP.Player>().Movement.Speed = 8;
                break;
            case 2:
                PlayerBehavior.Ins.GetComponent<MFPP.Player>().Movement.Speed = 2;
                break;
        }
        yield return new WaitForSeconds(60);
        // Writes the fixed value 5, not the speed in effect before. If two changes overlap, the
        // first to end sets 5 while the second is still running.
        PlayerBehavior.Ins.GetComponent<MFPP.Player>().Movement.Speed = 5;
    }
    IEnumerator PlayerLocation() 
    {
        // For 60 seconds the monster heads for the player at speed 5, then goes back to speed 3.5
        // with oldNode as its goal.
        MonsterChase.Ins.goal = MonsterChase.Ins.player;
        MonsterChase.Ins.speed = 5;
        yield return new WaitForSeconds(60);
        MonsterChase.Ins.speed = 3.5f;
        MonsterChase.Ins.goal = MonsterChase.Ins.oldNode;
    }
    IEnumerator PlayerAction(int key) 
    {
        // Keys 1, 2 and 4 play the same two sounds 3.3 seconds apart, then wait one more second
        // before the effect starts.
        switch (key)
        {
            default:
                break;
            case 1:
                AudioManager.Ins.PlaySound(16, 12, 2, false);
                yield return new WaitForSeconds(3.3f);
                AudioManager.Ins.PlaySound(16, 5, 2, false);
                yield return new WaitForSeconds(1f);
                // DOTween animates the field of view to 130 over 10 seconds and holds it for 80
                // seconds. It then eases back to the fixed value 60 over 5 seconds.
                Camera.main.DOFieldOfView(130, 10);
                yield return new WaitForSeconds(80);
                Camera.main.DOFieldOfView(60, 5);

                break;
            case 2:
                AudioManager.Ins.PlaySound(16, 12, 2, false);
                yield return new WaitForSeconds(3.3f);
                AudioManager.Ins.PlaySound(16, 5, 2, false);
                yield return new WaitForSeconds(1f);
                // The sound started here with true is stopped 130 seconds later by StopSound with
                // the same first three values.
                AudioManager.Ins.PlaySound(16, 6, 2, true);
                AudioSource[] monsterSound = PlayerBehavior.Ins.monster.GetComponent<MonsterChase>().monsterSound;
                // Monster sounds drop to 0.2 volume and are later set to 1, not to their earlier
                // volume; the array needs at least three entries.
                monsterSound[0].volume = 0.2f;
                monsterSound[1].volume = 0.2f;
                monsterSound[2].volume = 0.2f;
                yield return new WaitForSeconds(130);
                AudioManager.Ins.StopSound(16, 6, 2);
                monsterSound[0].volume = 1;
                monsterSound[1].volume = 1;
                monsterSound[2].volume = 1;
                break;
            case 3:
                // The nav helper runs for 15 seconds, then stops and a closing sound plays.
                PlayerBehavior.Ins.NavHelper();
                yield return new WaitForSeconds(15);
                PlayerBehavior.Ins.HelperStop();
                AudioManager.Ins.PlaySound(16, 21, 7, false);
                break;
            case 4:
                AudioManager.Ins.PlaySound(16, 12, 2, false);
                yield return new WaitForSeconds(3.3f);
                AudioManager.Ins.PlaySound(16, 5, 2, false);
                yield return new WaitForSeconds(1f);
                // Negating the stored mSense inverts both axes; after 60 seconds the positive
                // value is written back.
                PlayerBehavior.Ins.GetComponent<MFPP.Player>().Controls.MouseSensitivityX = -StaticDataManager.Ins.mSense;
                PlayerBehavior.Ins.GetComponent<MFPP.Player>().Controls.MouseSensitivityY = -StaticDataManager.Ins.mSense;
                yield return new WaitForSeconds(60);
                PlayerBehavior.Ins.GetComponent<MFPP.Player>().Controls.MouseSensitivityX = StaticDataManager.Ins.mSense;
                PlayerBehavior.Ins.GetComponent<MFPP.Player>().Controls.MouseSensitivityY = StaticDataManager.Ins.mSense;
                break;
        }
    }
    /// <summary>
    /// Each timed case writes back fixed values: volume 1, speed 3.5 or ChangeMat(false). Cases 1
    /// to 3 last 300 seconds, the five minutes the polls announce; case 4 lasts 30 seconds.
    /// </summary>
    IEnumerator MonsterActions(int key) 
    {
        switch (key)
        {
            default:
                break;
            case 1:
                MonsterChase.Ins.monsterSound[0].volume = 0;
                MonsterChase.Ins.monsterSound[1].volume = 0;
                MonsterChase.Ins.monsterSound[2].volume = 0;
                yield return new WaitForSeconds(300);
                MonsterChase.Ins.monsterSound[0].volume = 1;
                MonsterChase.Ins.monsterSound[1].volume = 1;
                MonsterChase.Ins.monsterSound[2].volume = 1;
                break;
            case 2:
                MonsterChase.Ins.speed = 6f;
                yield return new WaitForSeconds(300);
                MonsterChase.Ins.speed = 3.5f;
                break;
            case 3:
                MonsterChase.Ins.speed = 2f;
                yield return new WaitForSeconds(300);
                MonsterChase.Ins.speed = 3.5f;
                break;
            case 4:
                MonsterChase.Ins.ChangeMat(true);
                yield return new WaitForSeconds(30);
                MonsterChase.Ins.ChangeMat(false);
                break;
        }
    }

    IEnumerator CreepyThing(int key) 
    {
        // Integer Random.Range gives a delay of 15 to 59 seconds before anything happens.
        yield return new WaitForSeconds(Random.Range(15, 60));
        if (key == 1)
        { 
            // choice is 1 to 7. Cases 3 and 7 are the same turn-around scare, so it has 2 in 7
            // odds.
            int choice = Random.Range(1,8);
            switch (choice)
            {
                case 1:
                    AudioManager.Ins.PlaySound(15, 0, 2, false);
                    yield return new WaitForSeconds(1.5f);
                    break;
                case 2:
                    AudioManager.Ins.PlaySound(15, 2, 2, false);
                    yield return new WaitForSeconds(1.5f);
                    break; 
                case 3:
                    PlayerBehavior.Ins.GetComponent<MFPP.Player>().pauseChar = true;
                    CamManager.Ins.jumpturn = true;
                    AudioManager.Ins.PlaySound(15, 19, 2, false);
                    // DoReset gets the current yaw plus 180 degrees, half a turn from the current
                    // facing, while pauseChar holds the character for 0.7 seconds.
                    PlayerBehavior.Ins.GetComponent<MFPP.Player>().DoReset(0, PlayerBehavior.Ins.transform.eulerAngles.y + 180);
                    yield return new WaitForSeconds(0.7f);
                    PlayerBehavior.Ins.GetComponent<MFPP.Player>().pauseChar = false; break;
                case 4:
                    AudioManager.Ins.PlaySound(15, 6, 5, false);
                    break;
                case 5:
                    AudioManager.Ins.PlaySound(15, 20, 5, false);
                    break;
                case 6:
                    AudioManager.Ins.PlaySound(15, 21, 5, false);
                    break;
                case 7:
                    PlayerBehavior.Ins.GetComponent<MFPP.Player>().pauseChar = true;
                    CamManager.Ins.jumpturn = true;
                    AudioManager.Ins.PlaySound(15, 19, 2, false);
                    PlayerBehavior.Ins.GetComponent<MFPP.Player>().DoReset(0, PlayerBehavior.Ins.transform.eulerAngles.y + 180);
                    yield return new WaitForSeconds(0.7f);
                    PlayerBehavior.Ins.GetComponent<MFPP.Player>().pauseChar = false;
                    break;
            }

        }
    }

    #endregion

    /// <summary>
    /// While polling is on, the timer counts down. Mathf.Round gives 0 once the timer is 0.5 or
    /// less, so a poll starts up to half a second before zero. For example, with restartvalue 300
    /// the next poll comes 300 to 600 seconds later.
    /// </summary>
    private void Update()
    {
        if (isrunning)
        {
            if (timervalue > 0)
            {
                timervalue -= Time.deltaTime;
            }
            if (Mathf.Round(timervalue) == 0)
            {
                // The timer is redrawn in the same frame that Poll is started, so each countdown
                // starts Poll once.
                StartCoroutine("Poll");
                // Float Random.Range includes both ends.
                timervalue = Random.Range(restartvalue, restartvalue + 300) ;
            }
        }
    }
}
