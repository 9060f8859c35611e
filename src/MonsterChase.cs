/*
 * Drives a NavMesh monster that patrols between random nodes, chases the player on sight, and
 * stops to search at hide nodes. Each frame, Update gives the NavMeshAgent the current goal and
 * speed, then PlayerCheck decides sight, MoveSpeedSet switches walk, run and idle animation and
 * sound, and Chase runs the chase timer. The trigger callbacks share goal, oldNode and the hide
 * flags with these steps: reaching a goal picks a new node, and entering a hide node arms the
 * search. The kill and hide-attack methods stop the monster and pass control to the camera, player
 * and UI singletons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
using MFPP;

public class MonsterChase : MonoBehaviour {

    /// <summary>
    /// Static handle set in Awake; the last instance to wake replaces it.
    /// </summary>
    public static MonsterChase Ins;
    public Transform player;
    public Transform[] points;
    public Transform[] miniNodeQ1;
    public Transform[] miniNodeQ2;
    public Transform[] miniNodeQ3;
    public Transform[] miniNodeQ4;
    public Transform goal;
    public bool isOnMiniNav;
    /// <summary>
    /// index is the node just drawn by PickNode and oldIndex is the last one accepted; a draw equal
    /// to oldIndex is rejected.
    /// </summary>
    public int index;
    public int oldIndex;
    public bool onNode;
    public bool PlayerSight;
    public float speed;
    public bool chaseOn;
    private bool playerDeath;
    public bool deathDist;
    /// <summary>
    /// The last patrol node picked. PlayerHiding and HideCheckReset send the monster back to it.
    /// </summary>
    public Transform oldNode;
    bool isWalking;
    /// <summary>
    /// hideProximity and canHideCheck are true only from entering a hide node, with the player
    /// within 8 at that moment, until leaving it; hideMove is that node.
    /// </summary>
    public bool hideProximity;
    public GameObject headBone;
    public AudioSource[] monsterSound;
    public bool monsterShown;
    public GameObject pill;
    public GameObject monsterAnim;
    public int nodeset;
    bool canNotSeePlayer;
    NavMeshHit navHit;
    public bool looking;
    /// <summary>
    /// Seconds of chase left. PlayerCheck refills it to 10 on each frame of sight, and Chase counts
    /// it down.
    /// </summary>
    public float chaseTime = 10;
    bool hideDeath;
    public bool canHideCheck;
    bool playExternalSound;
    Transform hideMove;
    bool hideAch;

    bool running;
    bool walking;
    bool idling;

    bool chaseTriggered;
    /// <summary>
    /// Latch so that KillCheck's death sequence runs only once.
    /// </summary>
    bool kCheck;

    private void Awake()
    {
        Ins = this;
    }

    // Use this for initialization
    void Start () {
        // nodeset chooses the patrol array: 0 for points and 1 to 4 for the miniNode arrays. Any
        // other value leaves goal as it was.
        nodeset = DataManager.Ins.nodeSet;
        speed = 3.5f;

        PickNode(nodeset);
        isWalking = true;
        monsterAnim.GetComponent<Animator>().SetTrigger("Walk");
        if (StaticDataManager.Ins.bigHead)
        {
            SetBigHead();
        }
    }

    /// <summary>
    /// PlayerCheck later hides the pill while the player is in sight and shows it again once sight
    /// is lost, but only while monsterShown is true.
    /// </summary>
    public void ChangeMat(bool trigger)
    {
        pill.SetActive(trigger);
        monsterShown = trigger;
    }

    public void PlayerHiding()
    {
        // Falls back to the last patrol node unless the monster is at a hide node, where it keeps
        // its current goal.
        if (goal != oldNode && !hideProximity)
        {
            goal = oldNode;
        }
        PlayerSight = false;
        InteractController.Ins.monsterCanSee = false;
    }

    /// <summary>
    /// Needs monsterSound to hold at least three sources, because all three get pitch 2.
    /// </summary>
    public void SetBigHead()
    {
        transform.localScale = new Vector3(.8f, .8f, .8f);
        headBone.transform.localScale = new Vector3(2.85f, 2.85f, 2.85f);
        monsterSound[0].pitch = 2;
        monsterSound[1].pitch = 2;
        monsterSound[2].pitch = 2;
    }
    public void Chase()
    {
        // The extra chase sound plays once per chase, and only while the player can see the
        // monster and is alive. Integer Random.Range excludes the max, so the clip index is 5, 6
        // or 7.
        if(!playExternalSound)
        {
            if (PlayerBehavior.Ins.canSeeMonster)
            {
                if(!playerDeath)
                {
                    AudioManager.Ins.PlaySound(6, Random.Range(5, 8), 5, false);
                    soundPlay("Running");
                    playExternalSound = true;
                }
            }
        }
        // When the timer reaches zero or just below it, Round gives 0 and the chase ends. For
        // example, 0.01 minus a 0.016 frame is -0.006, which rounds to 0, so the timer resets to
        // 10 and a new patrol node is picked.
        if (chaseTime > 0)
        {
            chaseTime -= Time.deltaTime;
        }
        else if(Mathf.Round(chaseTime) == 0)
        {
            chaseOn = false;
            chaseTime = 10;
            PickNode(nodeset);
            playExternalSound = false;
        }
    }
    /// <summary>
    /// Picks a random node differing from the last index, or the only node of a one-node set. An
    /// empty set makes Range return 0 and fail on index.
    /// </summary>
    public void PickNode(int set)
    {
        // A rejected draw calls PickNode again with the nodeset field, not the set argument.
        switch(set)
        {
            case 0:
                index = Random.Range(0, points.Length);
                if (index != oldIndex || points.Length == 1)
                {
                    goal = points[index];
                    oldNode = points[index];
                    oldIndex = index;
                    onNode = true;
                }
                else
                {
                    PickNode(nodeset);
                }
                break;
            case 1:
                index = Random.Range(0, miniNodeQ1.Length);
                if (index != oldIndex || miniNodeQ1.Length == 1)
                {
                    goal = miniNodeQ1[index];
                    oldNode = miniNodeQ1[index];
                    oldIndex = index;
                    onNode = true;
                }
                else
                {
                    PickNode(nodeset);
                }
                break;
            case 2:
                index = Random.Range(0, miniNodeQ2.Length);
                if (index != oldIndex || miniNodeQ2.Length == 1)
                {
                    goal = miniNodeQ2[index];
                    oldNode = miniNodeQ2[index];
                    oldIndex = index;
                    onNode = true;
                }
                else
                {
                    PickNode(nodeset);
                }
                break;
            case 3:
                index = Random.Range(0, miniNodeQ3.Length);
                if (index != oldIndex || miniNodeQ3.Length == 1)
                {
                    goal = miniNodeQ3[index];
                    oldNode = miniNodeQ3[index];
                    oldIndex = index;
                    onNode = true;
                }
                else
                {
                    PickNode(nodeset);
                }
                break;
            case 4:
                index = Random.Range(0, miniNodeQ4.Length);
                if (index != oldIndex || miniNodeQ4.Length == 1)
                {
                    goal = miniNodeQ4[index];
                    oldNode = miniNodeQ4[index];
                    oldIndex = index;
                    onNode = true;
                }
                else
                {
                    PickNode(nodeset);
                }
                break;
        }
    }

    void PlayerCheck()
    {
        // NavMesh.Raycast returns true when the NavMesh path in a straight line to the player is
        // blocked, so true means no line of sight. The debug line is red when blocked and green
        // when clear.
        canNotSeePlayer = NavMesh.Raycast(transform.position, player.position, out navHit, -1);
        Debug.DrawLine(transform.position, player.position, canNotSeePlayer ? Color.red : Color.green);
        // Sight also requires that the player is not hiding and is within 3 units in height; a
        // player 4 units higher is never seen.
        if (!canNotSeePlayer && !DataManager.Ins.isHiding && Mathf.Abs(transform.position.y - player.position.y) < 3)
        {
            PlayerSight = true;
            InteractController.Ins.monsterCanSee = true;
            if (!chaseOn)
            {
                // seen counts chase starts, not frames of sight, because it rises only when
                // chaseOn changes from false to true.
                chaseOn = true;
                DataManager.Ins.seen++;
            }
            if (chaseOn)
            {
                // This sets chaseTime to exactly 10 (for example, 6.2 + 3.8 = 10), so a chase
                // lasts 10 seconds after sight is last held.
                chaseTime += (10 - chaseTime);
            }
            if (monsterShown)
            {
                pill.SetActive(false);
            }
        }
        else
        {
            PlayerSight = false;
            InteractController.Ins.monsterCanSee = false;
            if(monsterShown)
            {
                pill.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Kills only while PlayerCheck reports sight and the player is not hiding. The agent is zeroed
    /// and stopped, then PreDeath gets 1 if the player can see the monster and 2 otherwise.
    /// </summary>
    public void KillCheck()
    {
        if(PlayerSight)
        {
            if (!DataManager.Ins.isHiding)
            {
                if(!playerDeath)
                {
                    if (!kCheck)
                    {
                        playerDeath = true;
                        PlayerBehavior.Ins.monsterDeath();
                        speed = 0;
                        gameObject.GetComponent<NavMeshAgent>().velocity = Vector3.zero;
                        gameObject.GetComponent<NavMeshAgent>().isStopped = true;
                        if (PlayerBehavior.Ins.canSeeMonster)
                        {
                            CamManager.Ins.PreDeath(1);
                        }
                        else if(!PlayerBehavior.Ins.canSeeMonster)
                        {
                            CamManager.Ins.PreDeath(2);
                        }
                        kCheck = true;
                    }
                }
            }

        }
        
    }

    /// <summary>
    /// Keys other than 1 and 2 only call OpenForAttack. Both variants freeze the player and camera
    /// and set HideKill, and 0.2 s later they parent the game camera to CamHelper and report the
    /// death to the UI.
    /// </summary>
    IEnumerator HideAttackTimer(int key)
    {
        HideSystemController.Ins.OpenForAttack();
        if (key == 1)
        {
            AudioManager.Ins.PlaySound(8, 10, 5, false);
            yield return new WaitForSeconds(.5f);
            player.GetComponent<Player>().pauseChar = true;
            DataManager.Ins.camIsLocked = true;
            monsterAnim.GetComponent<Animator>().SetInteger("HideKill", 1);
            PlayerBehavior.Ins.HideDeath(1);
            AudioManager.Ins.PlaySound(8, 10, 5, false);
            yield return new WaitForSeconds(.2f);
            CamManager.Ins.gameCam.transform.parent = CamManager.Ins.CamHelper;
            CamManager.Ins.hideKill = true;
            DataManager.Ins.HideDie = true;
            PlayerBehavior.Ins.HideDeath(2);
            InGameUiHandler.Ins.Death(5, 4);

        }
        else if (key == 2)
        {
            yield return new WaitForSeconds(.6f);
            player.GetComponent<Player>().pauseChar = true;
            DataManager.Ins.camIsLocked = true;
            monsterAnim.GetComponent<Animator>().SetInteger("HideKill", 2);
            PlayerBehavior.Ins.HideDeath(1);
            AudioManager.Ins.PlaySound(8, 11, 5, false);
            yield return new WaitForSeconds(.2f);
            CamManager.Ins.gameCam.transform.parent = CamManager.Ins.CamHelper;
            CamManager.Ins.hideKill = true;
            DataManager.Ins.HideDie = true;
            PlayerBehavior.Ins.HideDeath(2);
            InGameUiHandler.Ins.Death(4, 4);

        }
        
    }


    /// <summary>
    /// StartCoroutine does not run on an inactive object, so the monster must be active when this
    /// is called.
    /// </summary>
    public void HideAttack(int key)
    {
        StartCoroutine(HideAttackTimer(key));
    }

    /// <summary>
    /// Only anim 1 is handled. Unlike KillCheck, this neither stops the agent nor sets playerDeath.
    /// </summary>
    public void Attack(int anim)
    {
        if (anim == 1)
        {
            monsterAnim.GetComponent<Animator>().SetInteger("Attack", 1);
            AudioManager.Ins.PlaySound(8, 8, 5, false);
            InGameUiHandler.Ins.Death(3f, 4); 
        }
    }

    public void JumpScare(int anim)
    {
        if (anim == 1)
        {
            monsterAnim.GetComponent<Animator>().SetInteger("Jump", 1);
            AudioManager.Ins.PlaySound(8, 9, 5, false);
            InGameUiHandler.Ins.Death(2.5f, 4);
        }
    }

    /// <summary>
    /// Plays one of three looping clips by name; any other key plays nothing.
    /// </summary>
    void soundPlay(string key)
    {
        switch(key)
        {
            case "Walking":
                AudioManager.Ins.PlaySound(8, 2, 5, true);
                break;
            case "Running":
                AudioManager.Ins.PlaySound(8, 1, 5, true);
                break;
            case "Idle":
                AudioManager.Ins.PlaySound(8, 0, 5, true);
                break;
        }
    }


    void MoveSpeedSet()
    {
        // Running starts once per entry, because the running flag blocks repeats until the walking
        // branch clears it. Lerp with t = 1 returns the target, so speed becomes 9 at once.
        if(PlayerBehavior.Ins.inPuzzleRoom || chaseOn) // if player is in the large puzzle room or if the chase alert has been triggered
        {
            if(!running)
            {
                isWalking = false;
                speed = Mathf.Lerp(speed, 9, 1);
                 //play audio
                soundPlay("Running");
                monsterAnim.GetComponent<Animator>().SetTrigger("Run");
                monsterAnim.GetComponent<Animator>().ResetTrigger("Walk");
                monsterAnim.GetComponent<Animator>().ResetTrigger("Idle");
                running = true;
                walking = false;
                looking = false;
                
            }
            
        }
        // Walking resumes only when there is no puzzle room, sight, chase or hide check, and the
        // walking flag stops the triggers and sound from firing every frame.
        if(!PlayerBehavior.Ins.inPuzzleRoom && !PlayerSight && !chaseOn && !canHideCheck && !walking)
        {
            isWalking = true;
            //normal speed is 3.5
            speed = Mathf.Lerp(speed, 3.5f, 1);
            //play normal walk audio with slight pitch
            soundPlay("Walking");
            monsterAnim.GetComponent<Animator>().SetTrigger("Walk");
            monsterAnim.GetComponent<Animator>().ResetTrigger("Idle");
            monsterAnim.GetComponent<Animator>().ResetTrigger("Run");
            walking = true;
            running = false;
            looking = false;
            
        }
        if (!PlayerBehavior.Ins.inPuzzleRoom && DataManager.Ins.isHiding && canHideCheck) // if player is hiding
        {
            // This clip, index 3 or 4, is requested on every frame the branch holds, while the
            // idle setup below runs only once per looking cycle.
            AudioManager.Ins.PlaySound(6, Random.Range(3, 5), 5, false);
            if (!looking)
            {
                isWalking = false;
                speed = 0;
                gameObject.GetComponent<NavMeshAgent>().velocity = Vector3.zero;
                gameObject.GetComponent<NavMeshAgent>().isStopped = true;
                //stop at node and play an idle sound
                soundPlay("Idle");
                monsterAnim.GetComponent<Animator>().SetTrigger("Idle");
                monsterAnim.GetComponent<Animator>().ResetTrigger("Walk");
                monsterAnim.GetComponent<Animator>().ResetTrigger("Run");
                // Over one second the monster turns to the hide node's yaw and slides to its x and
                // z at its own height. The agent stays stopped until HideCheckReset.
                transform.DORotate(new Vector3(0, hideMove.transform.eulerAngles.y, 0), 1);
                transform.DOMove(new Vector3(hideMove.transform.position.x, transform.position.y, hideMove.transform.position.z), 1);
                //mesh look to camera for a moment
                looking = true;
            }

        }
    
    }

    /// <summary>
    /// Undoes the hide-node idle: goal returns to oldNode, the agent restarts with a small forward
    /// velocity, and the walk animation, sound and flags are restored.
    /// </summary>
    public void HideCheckReset()
    {
        goal = oldNode;
        gameObject.GetComponent<NavMeshAgent>().velocity = Vector3.forward;
        gameObject.GetComponent<NavMeshAgent>().isStopped = false;
        isWalking = true;
        //normal speed is 3.5
        speed = Mathf.Lerp(speed, 3.5f, 1);
        //play normal walk audio with slight pitch
        soundPlay("Walking");
        monsterAnim.GetComponent<Animator>().SetTrigger("Walk");
        monsterAnim.GetComponent<Animator>().ResetTrigger("Idle");
        monsterAnim.GetComponent<Animator>().ResetTrigger("Run");
        walking = true;
        running = false;
        looking = false;
    }

    void OnTriggerEnter(Collider collide)
    {
        // A new node is picked only when the player is out of sight; during sight, Update
        // overwrites goal with the player.
        if(!PlayerSight)
        {
            if (collide.transform == goal)
            {
                PickNode(nodeset);
            }
        }

        // Both hide node names are handled alike, and the search arms only if
        // PlayerBehavior.Ins.dist is at most 8 on entry.
        if(collide.gameObject.name == "HideAnimNode" && collide.gameObject.tag == "monsterOnly")
        {
            if(PlayerBehavior.Ins.dist <= 8)
            {
                hideProximity = true;
                canHideCheck = true;
                hideMove = collide.transform;
            }
        }
        if (collide.gameObject.name == "HideAnimNode1" && collide.gameObject.tag == "monsterOnly")
        {
            if (PlayerBehavior.Ins.dist <= 8)
            {
                hideProximity = true;
                canHideCheck = true;
                hideMove = collide.transform;
            }
        }
    }

    void OnTriggerExit(Collider collide)
    {
        if (collide.gameObject.name == "HideAnimNode" && collide.gameObject.tag == "monsterOnly")
        {
            hideProximity = false;
            canHideCheck = false;
            hideMove = null;
            // HideSpot is set once, when the monster leaves a hide node while the player is still
            // hiding within 8.
            if (!hideAch)
            {
                if(DataManager.Ins.isHiding)
                {
                    if(PlayerBehavior.Ins.dist <= 8)
                    {
                        hideAch = true;
                        DataManager.Ins.HideSpot = true;
                    }
                }
            }

        }
        if (collide.gameObject.name == "HideAnimNode1" && collide.gameObject.tag == "monsterOnly")
        {
            hideProximity = false;
            canHideCheck = false;
            hideMove = null;
            if (!hideAch)
            {
                if (DataManager.Ins.isHiding)
                {
                    if (PlayerBehavior.Ins.dist <= 8)
                    {
                        hideAch = true;
                        DataManager.Ins.HideSpot = true;
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update () {
        // The agent receives goal and speed before this frame's checks, so the changes made below
        // take effect on the next frame.
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        agent.destination = goal.position;
        agent.speed = speed;
        PlayerCheck();
        MoveSpeedSet();
        if(chaseOn)
        {
            Chase();
        }
        if (PlayerSight) // Sets player to the goal (go to player) 
        {
            goal = player;
            if(!playerDeath)
            {
                if (isWalking)
                {
                    // On the first frame of sight while walking, the animation switches to Run;
                    // later frames just keep speed at 9.
                    speed = Mathf.Lerp(speed, 9, 1);

                    monsterAnim.GetComponent<Animator>().SetTrigger("Run");
                    monsterAnim.GetComponent<Animator>().ResetTrigger("Walk");
                    monsterAnim.GetComponent<Animator>().ResetTrigger("Idle");
                    isWalking = false;
                }
                else
                {
                    speed = 9;                    
                }
            }

            
            onNode = false;
        }
        if(DataManager.Ins.isHiding)
        {
            PlayerHiding();
        }
    }
}
