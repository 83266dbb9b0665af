/*
 * Runs a turn-based duel between the player character and a chain of opponents as a state machine
 * driven by Update. Start makes the first entry of opponentsList the active opponent, queues the
 * rest inactive, and turns the player's fight skills into level numbers for the GUI. Update then
 * alternates Movement and Action phases: each phase waits for the GUI to report the player's
 * choice, pairs it with the opponent's choice, and resolves the pair through movePlayers or
 * actPlayers. When a fighter dies, PlayerDead either swaps in the next queued opponent or moves to
 * Winner, which animates the result text and, once, scores and sends a scene-load signal. Other
 * scripts reach the controller through the static Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FightingController : MonoBehaviour
{
    #region Serializable fields

    /// <summary>
    /// Start replaces this reference with the AbsCharacter component fetched by name from the same
    /// object, so the inspector value only needs to point at the right object.
    /// </summary>
    public AbsCharacter player;

    private GameState gameState;

    #region audio

    public AudioClip hitSound;
    public AudioClip blockedAttackSound;
    public AudioClip startRestingSound;
    public AudioClip startBlockingSound;
    public AudioClip startTauntingSound;
    public AudioClip lightAttackSound;
    public AudioClip heavyAttackSound;
    public AudioClip throwAttackSound;
    public AudioClip chargeAttackSound;
    public AudioClip opponentDiesSound;
    public AudioClip erikDiesSound;
    public AudioClip victorySound;

    #endregion

    /// <summary>
    /// Set at the end of Start to the queued count plus the active opponent; for example, three
    /// entries in opponentsList give 2 queued plus 1, so 3. The Winner state multiplies the
    /// player's remaining life by it when scoring.
    /// </summary>
    private int numTotalOpponents;

    /// <summary>
    /// Array order is fight order: element 0 becomes the active opponent and the others are
    /// dequeued in sequence as each one falls.
    /// </summary>
    public GameObject[] opponentsList = new GameObject[] { };

    /// <summary>
    /// Color takes components from 0 to 1, so the byte values are divided by 255; Awake applies the
    /// result to every TextMesh it finds.
    /// </summary>
    public Color textColor = new Color (139.0f / 255.0f, 69.0f / 255.0f, 19.0f / 255.0f, 1.0f);

    #endregion


    #region Non serialized fields

    private AbsCharacter _opponent;

    #region properties

    public AbsCharacter opponent
    {
        get { return _opponent; }
        set
        { 
            _opponent = value;
        }        
    }

    public static FightingController Instance { get; private set; }

    #endregion

    enum GameState
    {
        Start,
        PlayerDead,
        Movement,
        Action,
        Winner
    };

    public GameObject angryParticles;

    private GameObject deadOpponent;

    /// <summary>
    /// Holds waiting opponents, inactive and parked at the waiting position, until PlayerDead
    /// dequeues the next one.
    /// </summary>
    private Queue<GameObject> Opponents;

    private Move playerMove = null;
    private Move opponentMove = null;

    private FightingActionData playerAction = null;
    private FightingActionData opponentAction = null;

    private Dictionary<string, FightingActionData> playerActions = null;
    private Dictionary<string, FightingActionData> opponentActions = null;

    /// <summary>
    /// Filled in Start with the three movement constants keyed by name, so the names coming from
    /// the GUI and from opponent.getMove must match one of them or the lookup in Update throws.
    /// </summary>
    private Dictionary<string, Move> moves = null;

    private TextMesh fightText = null;

    private FightingGUI gui;

    private FightingGameGUIController mainGui;

    /// <summary>
    /// Holds Time.time from the frame both fighters were first seen idle in the Movement phase; 0
    /// means no idle period is being timed.
    /// </summary>
    private float time = 0;
    /// <summary>
    /// Limits the energy bonus to once per Movement phase; it is cleared only when an action has
    /// been resolved.
    /// </summary>
    private bool hasIncreased = false;
    /// <summary>
    /// Lets the first Movement frame grant the bonus and open the move buttons without the
    /// one-second idle wait.
    /// </summary>
    private bool firstRound = true;
    /// <summary>
    /// Set by WaitToDestroyObject after its delay, which makes Update start sinking deadOpponent.
    /// </summary>
    private bool opponentIsDead = false;

    /// <summary>
    /// Time the last move was resolved; Movement forces both fighters back to idle only when more
    /// than 30 seconds have passed since then.
    /// </summary>
    private float lastInitActionTime = 0.0f;

    #endregion

    /// <summary>
    /// Keeps a single live controller: a second copy destroys its own object and returns before
    /// touching Instance or the text colors.
    /// </summary>
    private void Awake()
    {
        // First we check of the instance for this singleton has been set.
        if (Instance != null && Instance != this)
        {
            // If the instance has already been assigned and is not this instance we destroy this instance.
            Destroy(gameObject);
            return;
        }
        // We assign the static instance variable.
        Instance = this;

        // Fix color of all text
        TextMesh[] texts = FindObjectsOfType(typeof(TextMesh)) as TextMesh[];
        foreach(TextMesh text in texts) 
        {
            text.color = textColor;
        }

    }

    void Start()
    {

        // The intro popup is chosen by scene name, and any other scene shows no popup.
        if (Application.loadedLevelName == "Fighting_Mini_Game_Training_Tjorvi")
        {
            HUDController.singleton.modal.notification.Show(
                    Local.STR["Fighting_Game_Popup_Header"],
                    Local.STR["Fighting_Game_Introduction"],
                    true);
        }
        else if (Application.loadedLevelName == "Fighting_Mini_Game_Village")
        {
            HUDController.singleton.modal.notification.Show(
                    Local.STR["Fighting_Game_Popup_Header"],
                    Local.STR["Fighting_Game_Second_Intro"],
                    true);
        }

        // reset opponent found
        opponentIsDead = false;

        // initialize queue
        Opponents = new Queue<GameObject> ();

        // insert and deactivatce remaining opponents
        addOpponents (opponentsList);

        // reset vars
        firstRound = true;
        hasIncreased = false;
        time = 0;

        // get fight text
        GameObject fightTextGameObject = GameObject.Find (Constants.Names.FightText);
        fightText = (TextMesh)fightTextGameObject.GetComponent (Constants.Names.TextMesh);
        fightText.text = Local.STR ["Fighting_Status_Start"];
        gameState = GameState.Start;

        // access player and get all necessary properties and info
        player = (AbsCharacter)player.GetComponent (Constants.Names.AbsCharacter);
        opponentActions = opponent.getKnownActions ();
        gui = GetComponent<FightingGUI> ();
        playerActions = player.getKnownActions ();
        // The stored axe count is a float and is rounded to the nearest whole number; a stored 2.6
        // gives 3 axes.
        setNumberOfAxesForPlayer ((int)Mathf.Round (InfoController.get.GetVariable<float>("AxeCount")));


        moves = new Dictionary<string, Move> ();
        moves.Add (Constants.Movements.MoveAway.Name, Constants.Movements.MoveAway);
        moves.Add (Constants.Movements.Pass.Name, Constants.Movements.Pass);
        moves.Add (Constants.Movements.MoveClose.Name, Constants.Movements.MoveClose);

        mainGui = (FightingGameGUIController)FindObjectOfType (typeof(FightingGameGUIController));

        // Each later check overrides the earlier one, so the highest owned tier wins: owning
        // Block3 gives 3 whether or not Block2 is owned.
        int quickLevel = 1;
        if (FightSkillsController.get.HasFightSkill(FightSkill.Light2))
            quickLevel = 2;

        int blockLevel = 1;
        if (FightSkillsController.get.HasFightSkill(FightSkill.Block2))
            blockLevel = 2;
        if (FightSkillsController.get.HasFightSkill(FightSkill.Block3))
            blockLevel = 3;

        int throwLevel = 1;
        if (FightSkillsController.get.HasFightSkill(FightSkill.Throw2))
            throwLevel = 2;

        int restLevel = 1;

        // Heavy, Charge and Taunt start at 0 when the base skill is missing, unlike the other
        // actions, which start at 1; owning Heavy2 or Charge2 still gives 2 without the base
        // skill.
        int heavyLevel = FightSkillsController.get.HasFightSkill(FightSkill.Heavy) ? 1 : 0;
        if (FightSkillsController.get.HasFightSkill(FightSkill.Heavy2))
            heavyLevel = 2;

        int chargeLevel = FightSkillsController.get.HasFightSkill(FightSkill.Charge) ? 1 : 0;
        if (FightSkillsController.get.HasFightSkill(FightSkill.Charge2))
            chargeLevel = 2;

        int tauntLevel = FightSkillsController.get.HasFightSkill(FightSkill.Taunt) ? 1 : 0;

        mainGui.Show(quickLevel,
                     heavyLevel,
                     throwLevel,
                     chargeLevel,
                     tauntLevel,
                     blockLevel,
                     restLevel);

        // The +1 counts the opponent already made active by addOpponents, which is not in the
        // queue.
        numTotalOpponents = Opponents.Count + 1;
    }

    /// <summary>
    /// Each frame first sinks any defeated opponent, then turns a death into the PlayerDead state,
    /// keeps living fighters animated, and finally runs the current state's step.
    /// </summary>
    void Update()
    {
        if (opponentIsDead)
        {
            // Sinks the body one unit per second until it is below y = -2, then destroys it and
            // clears the flags so the next defeat can reuse them.
            if (deadOpponent.transform.position.y > -2)
            {
                deadOpponent.transform.Translate(Vector3.down * Time.deltaTime);
            }
            else
            {
                Destroy(deadOpponent);
                opponentIsDead = false;
                deadOpponent = null;
            }
        }

        // all should be ready here

        if ((player.dead()) || (opponent.dead()))
        {
            // A death overrides whichever phase is running, but once PlayerDead or Winner is
            // reached the state is left alone so the ending logic is not restarted.
            if ((gameState != GameState.PlayerDead) && (gameState != GameState.Winner))
            {
                gameState = GameState.PlayerDead;
            }
        }
        else if ((gameState != GameState.Winner) && (gameState != GameState.PlayerDead))
        {
            // Restarts Idle when a clip has finished, because the Movement and Action phases only
            // advance when both fighters are playing Idle.
            if ((!player.animation.isPlaying) && (!player.dead()))
            {
                player.animation.Play(Constants.Animations.Idle);
            }
            if ((!opponent.animation.isPlaying) && (!opponent.dead()))
            {
                opponent.animation.Play(Constants.Animations.Idle);
            }
        }
        switch (gameState)
        {
            case GameState.Start:
                // The GUI stays locked while the fight text slides toward the camera along
                // negative z; once it passes CloseBoundary the fight begins.
                mainGui.dontAllowGui();
                if (fightText.transform.position.z > Constants.FightText.CloseBoundary)
                {
                    fightText.transform.Translate(-Vector3.forward * Time.deltaTime * Constants.FightText.MoveCloseSpeed);
                }
                else
                {
                    gameState = GameState.Movement;
                }
                
                break;
            case GameState.Movement:
                //increase initiative from energy after a second of nothing being done
                if ((player.animation.IsPlaying(Constants.Animations.Idle)) && (opponent.animation.IsPlaying(Constants.Animations.Idle)) && time == 0)
                {
                    time = Time.time;
                }
                else if ((!player.animation.IsPlaying(Constants.Animations.Idle)) || (!opponent.animation.IsPlaying(Constants.Animations.Idle)))
                {
                    time = 0;
                    if ((Time.time > lastInitActionTime + 30) || firstRound)
                    {
                        player.animation.Play(Constants.Animations.Idle);
                        player.isBlocking = false;
                        opponent.animation.Play(Constants.Animations.Idle);
                        opponent.isBlocking = false;
                    }
                }

                // Grants the energy bonus after one full second of both fighters idling, or at
                // once on the first round. At 80 or less a fighter gains 20; above 80 it is topped
                // up to its maximum, so with a maximum of 100 an energy of 90 gains 10.
                if ((((Time.time - time) >= 1) && (time != 0) && (!hasIncreased)) || firstRound)
                {
                    Debug.Log("Init MOVEMENT");

                    if (player.getEnergy() <= 80)
                    {
                        player.IncreaseEnergy(20);
                    }
                    else
                    {
                        player.IncreaseEnergy(player.getMaxEnergy() - player.getEnergy());
                    }
                    if (opponent.getEnergy() <= 80)
                    {
                        opponent.IncreaseEnergy(20);
                    }
                    else
                    {
                        opponent.IncreaseEnergy(opponent.getMaxEnergy() - opponent.getEnergy());
                    }
                    mainGui.allowOnlyMovements();
                    firstRound = false;
                    hasIncreased = true;
                    InfoController.get.SetVariable("QuestState", 67);
                }
                // An empty move state means the player has not chosen yet. The state is reset
                // right after reading so the same choice is not applied again on the next frame.
                if (!mainGui.getMoveState().Equals(string.Empty))
                {
                    Debug.Log("Do MOVEMENT");
                    mainGui.dontAllowGui();
                    playerMove = moves[mainGui.getMoveState()];
                    mainGui.resetMoveState();
                    opponentMove = moves[opponent.getMove()];
                    movePlayers(playerMove, opponentMove);
                    // The Action phase follows as soon as the move is resolved; its buttons only
                    // open once both movement animations have returned to Idle.
                    gameState = GameState.Action;
                    lastInitActionTime = Time.time;
                }
                break;
            case GameState.Action:
                if (player.animation.IsPlaying(Constants.Animations.Idle) && opponent.animation.IsPlaying(Constants.Animations.Idle))
                {
                    mainGui.allowOnlyActions();
                }
                // The action lookups throw if the GUI's or opponent's action name is not in the
                // matching known-actions table.
                if (!mainGui.getActionState().Equals(string.Empty))
                {
                    Debug.Log("Do ACTION");
                    mainGui.dontAllowGui();
                    playerAction = playerActions[mainGui.getActionState()];
                    mainGui.resetActionState();
                    opponentAction = opponentActions[opponent.getCurrentAction()];
                    actPlayers(playerAction, opponentAction);
                    // Resolving an action returns to Movement with the idle timer and bonus flag
                    // cleared, so the next bonus again needs a fresh second of idling.
                    gameState = GameState.Movement;
                    time = 0;
                    hasIncreased = false;
                }
                break;
            case GameState.PlayerDead:
                // With both fighters at zero life, both play Defeated at half speed and the result
                // is decided in Winner.
                if ((player.getLife() <= 0) && (opponent.getLife() <= 0))
                {
                    gui.HideMenu();
                    player.turnOffParticles();
                    player.activateSword();
                    opponent.turnOffParticles();
                    opponent.activateSword();
                    player.animation.PlayQueued(Constants.Animations.Defeated, QueueMode.PlayNow).speed = 0.5f;
                    opponent.animation.PlayQueued(Constants.Animations.Defeated, QueueMode.PlayNow).speed = 0.5f;
                    gameState = GameState.Winner;
                }
                else if (player.getLife() <= 0)
                {
                    gui.HideMenu();
                    player.turnOffParticles();
                    player.activateSword();
                    opponent.turnOffParticles();
                    opponent.activateSword();
                    player.animation.PlayQueued(Constants.Animations.Defeated, QueueMode.PlayNow).speed = 0.5f;
                    opponent.animation.PlayQueued(Constants.Animations.OpponentVictory).speed = 0.5f;
                    gameState = GameState.Winner;
                }
                else
                {
                    // Only the opponent is dead. With no one left in the queue the player wins;
                    // otherwise the next opponent is brought in.
                    opponent.animation.PlayQueued(Constants.Animations.Defeated, QueueMode.PlayNow).speed = 0.5f;
                    Instance.PlayOpponentDiesSound();
                    if (Opponents.Count < 1)
                    {
                        gui.HideMenu();
                        player.turnOffParticles();
                        player.activateSword();
                        opponent.turnOffParticles();
                        opponent.activateSword();
                        player.animation.PlayQueued(Constants.Animations.PlayerVictory).speed = 0.5f;
                        gameState = GameState.Winner;
                    }
                    else
                    {
                        // The fallen opponent is kept as deadOpponent and sinks once
                        // WaitToDestroyObject's delay ends. The new one is activated, its GUI bars
                        // are set to 80, and the opponent reference and action table switch to it.
                        // Both fighters step forward, the new one after its setup coroutine starts
                        // with ready cleared. Play then resumes in Movement.
                        mainGui.dontAllowGui();
                        GameObject newOpponent = Opponents.Dequeue();
                        deadOpponent = opponent.gameObject;
                        StartCoroutine(WaitToDestroyObject());
                        newOpponent.SetActive(true);
                        Debug.Log(newOpponent.gameObject.name);
                        mainGui.SetHealth(80, FightingSide.Right);
                        mainGui.SetStamina(80, FightingSide.Right);
                        opponent = (AbsCharacter)newOpponent.GetComponent(Constants.Names.AbsCharacter);
                        Debug.Log(opponent.gameObject.name);
                        opponentActions = opponent.getKnownActions();
                        player.setDesiredPosition(Constants.Positions.PlayerClose);
                        player.moveForwards();
                        opponent.ready = false;
                        StartCoroutine(opponent.DoSetup());
                        // The new opponent's skinned meshes are switched on explicitly so its
                        // model shows after leaving the queue.
                        SkinnedMeshRenderer[] enemygfx = opponent.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                        for(int i= 0; i < enemygfx.Length; i++)
                        {
                            enemygfx[i].enabled = true;
                        }
                        opponent.moveForwards();
                        gameState = GameState.Movement;
                    }
                }
                break;
            case GameState.Winner:
                // The result text depends on who is dead. won is true when only the opponent died,
                // or when both died with the queue empty; that case shows the draw text and still
                // counts as a win for the flags below.
                bool won = false;
                if ((player.dead()) && (!opponent.dead()))
                {
                    fightText.text = Local.STR ["Fighting_Status_OpponentWins"];
                }
                else if ((!player.dead()) && (opponent.dead()))
                {
                    fightText.text = Local.STR ["Fighting_Status_PlayerWins"];
                    won = true;
                }
                else if (Opponents.Count < 1)
                {
                    fightText.text = Local.STR ["Fighting_Status_Draw"];
                    won = true;
                }
                else
                {
                    fightText.text = Local.STR ["Fighting_Status_OpponentWins"];
                }
                // The text is held at the ending height every frame and slides away along positive
                // z; the ending is handled only once it passes FarBoundary.
                fightText.transform.position = new Vector3(fightText.transform.position.x, Constants.FightText.EndingHeight, fightText.transform.position.z);

                if (fightText.transform.position.z < Constants.FightText.FarBoundary)
                {
                    fightText.transform.Translate(Vector3.forward * Time.deltaTime * Constants.FightText.MoveFarSpeed);
                }
                else if (!handledEnding)
                {

                    // Scoring: a lost fight plays the player's death clip and adds nothing; a
                    // double death adds 30; a win plays the victory clip and adds 30 plus the
                    // rounded life bonus. For example, life 45 with 3 total opponents gives 135 /
                    // 10 = 13.5, which Mathf.Round makes 14, so 44 is added.
                    if (player.dead() && !opponent.dead())
                        PlayErikDiesSound();
                    else if (player.dead() && opponent.dead())
                        InfoController.get.ModifyVariable("Stat_Score", 30.0f);
                    else
                    {
                        PlayVictorySound();
                        int score = 30;
                        int lifeScore = (int)Mathf.Round(player.getLife() * numTotalOpponents/ 10.0f);
                        InfoController.get.ModifyVariable("Stat_Score", score + lifeScore);
                    }

                    gui.HideMenu();

                    #region Handle ending

                    // Win handling contd.                    
                    if (Application.loadedLevelName == "Fighting_Mini_Game_Training_Tjorvi")
                    {
                        MainController.get.SendSignal("s_Load_VillageFromTraining");
                        if (won)
                            InfoController.get.SetVariable("Fighting_BeatTjorvi");
                    }
                    if (Application.loadedLevelName == "Fighting_Mini_Game_Training_Olaf")
                    {
                        MainController.get.SendSignal("s_Load_EnglishBeachFromTraining");
                        if (won)
                            InfoController.get.SetVariable("Fighting_BeatOlaf");
                    }
                    if (Application.loadedLevelName == "Fighting_Mini_Game_Dannevirke")
                    {
                        MainController.get.SendSignal("s_Load_PrisonBreakFromFighting");
                        if (won)
                            InfoController.get.SetVariable("Fighting_BeatLothar");
                    }
                    if (Application.loadedLevelName == "Fighting_Mini_Game_Village")
                    {
                        MainController.get.SendSignal("s_Load_VillageFromFighting");
                        if (won)
                            InfoController.get.SetVariable("Fighting_BeatBjorn1");
                    }
                    // In this scene, a dead player gets a separate signal and no flag; otherwise
                    // the flag again depends on won.
                    if (Application.loadedLevelName == "Fighting_Mini_Game_Finale")
                    {
                        if (player.dead())
                            MainController.get.SendSignal("s_Load_Game_Fighting_Finale");
                        else
                        {
                            MainController.get.SendSignal("s_Load_VillageWinterFromFighting");
                            if (won)
                                InfoController.get.SetVariable("Fighting_BeatBjorn2");
                        }
                    }
                    // Winner runs every frame, so this flag keeps the score, sound and signals
                    // from being applied more than once.
                    handledEnding = true;
                    #endregion
                }

                break;
        }
    }

    private bool handledEnding = false;

    /// <summary>
    /// The action with the higher Init resolves first and the other follows after
    /// WaitForPlayerToAct's delay; equal Init resolves both at once. For example, a player Init of
    /// 3 against 2 lets the player act now and the opponent after the wait.
    /// </summary>
    private void actPlayers(FightingActionData playerAction, FightingActionData opponentAction)
    {
        Debug.Log("..act players..");
        if (playerAction.Init > opponentAction.Init)
        {
            Debug.Log("player acts first: " + playerAction.Name + ", opponent does " + opponentAction.Name + " after waiting for player to finish");
            player.applyAction(playerAction, opponentAction);
            StartCoroutine(WaitForPlayerToAct(true));
        }
        else if (playerAction.Init == opponentAction.Init)
        {
            Debug.Log("player does " + playerAction.Name + " and opponent does " + opponentAction.Name + " at the same time");
            player.applyAction(playerAction, opponentAction);
            opponent.applyAction(opponentAction, playerAction);
        }
        else
        {
            Debug.Log("opponent acts first: " + opponentAction.Name + ", player does " + playerAction.Name + " after waiting for opponent to finish");
            opponent.applyAction(opponentAction, playerAction);
            StartCoroutine(WaitForPlayerToAct(false));
        }
    }

    /// <summary>
    /// Reads the playerAction and opponentAction fields rather than arguments. It waits 1 second,
    /// or 3 seconds if either side throws. The delayed opponent action is skipped while
    /// deadOpponent is set, that is, after an opponent has just been replaced.
    /// </summary>
    IEnumerator WaitForPlayerToAct(bool waitForPlayerToFinish)
    {
        if (!playerAction.Name.Equals(Constants.Actions.Throw.Name) && !opponentAction.Name.Equals(Constants.Actions.Throw.Name))
            yield return new WaitForSeconds(1);
        else
            yield return new WaitForSeconds(3);
        if (waitForPlayerToFinish && deadOpponent == null)
            opponent.applyAction(opponentAction, playerAction);
        if (!waitForPlayerToFinish)
            player.applyAction(playerAction, opponentAction);
    }

    /// <summary>
    /// The 4-second delay gives the Defeated animation time to play before Update starts sinking
    /// the body.
    /// </summary>
    IEnumerator WaitToDestroyObject()
    {
        yield return new WaitForSeconds(4);
        opponentIsDead = true;

    }
    /// <summary>
    /// Both sides pick the same non-pass move: both apply it and both pay. One side passes: both
    /// fighters apply the other side's move and only the mover pays. Both pass, or they pick
    /// different moves: nobody moves but both still pay. For example, Move Close against Move Away
    /// moves no one and charges both costs.
    /// </summary>
    private void movePlayers(Move playerMove, Move opponentMove)
    {
        Debug.Log("..move players..");
        // Show move in text
        player.ShowMovementText(GetMovementString(playerMove));
        opponent.ShowMovementText(GetMovementString(opponentMove));

        if (!playerMove.Name.Equals(Constants.Movements.Pass.Name) && 
            playerMove.Name.Equals(opponentMove.Name))
        {
            player.applyMove(playerMove);
            opponent.applyMove(opponentMove);
            player.reduceEnergy(playerMove.Cost);
            opponent.reduceEnergy(opponentMove.Cost);
        }
        else if (playerMove.Name.Equals(Constants.Movements.Pass.Name) && 
                 !opponentMove.Name.Equals(Constants.Movements.Pass.Name))
        {
            player.applyMove(opponentMove);
            opponent.applyMove(opponentMove);
            opponent.reduceEnergy(opponentMove.Cost);
        }
        else if (!playerMove.Name.Equals(Constants.Movements.Pass.Name) && 
                 opponentMove.Name.Equals(Constants.Movements.Pass.Name))
        {
            player.applyMove(playerMove);
            opponent.applyMove(playerMove);
            player.reduceEnergy(playerMove.Cost);
        }
        else 
        {
            player.reduceEnergy(playerMove.Cost);
            opponent.reduceEnergy(opponentMove.Cost);
        }
        player.SetQuestState();

    }

    private string GetMovementString(Move move)
    {
        string moveString = "";
        // Compares against literal move names, so any name other than these two, including a
        // misspelled one, shows the pass text.
        if (move.Name == "Move Close")
            moveString = Local.STR["Fighting_MovementPhase_MoveTowards"];
        else if (move.Name == "Move Away")
            moveString = Local.STR["Fighting_MovementPhase_MoveAway"];
        else
            moveString = Local.STR["Fighting_MovementPhase_Pass"];
        return moveString;
    }

    /// <summary>
    /// Index 0 becomes the active opponent and is left as it is; every later entry is deactivated,
    /// parked at the waiting position and queued. Calling it again would replace the active
    /// opponent and append to the existing queue.
    /// </summary>
    public void addOpponents(GameObject[] opponents)
    {
        for (int i = 0; i < opponents.Length; i++)
        {
            if (i == 0)
            {
                opponent = (AbsCharacter)opponents[i].GetComponent(Constants.Names.AbsCharacter);
            }
            else
            {
                opponents[i].SetActive(false);
                opponents[i].transform.position = Constants.Positions.OpponentWaiting;
                Opponents.Enqueue(opponents[i]);
            }
        }
    }

    #region delegated functions

    /// <summary>
    /// These forward directly to the player, so they need the player reference set from Start
    /// onward.
    /// </summary>
    public void setNumberOfAxesForPlayer(int amount)
    {
        player.setNumberOfAxes(amount);
    }

    public void addActionToPlayer(string key, FightingActionData value)
    {
        player.addKnownAction(key, value);
    }

    public void removeActionFromPlayer(string key)
    {
        player.removeKnownAction(key);
    }

    public GameObject getPlayer()
    {
        return player.gameObject;
    }

    /// <summary>
    /// Returns null instead of throwing when no opponent has been assigned.
    /// </summary>
    public GameObject getOpponent()
    {
        if (opponent != null)      
            return opponent.gameObject;
        return null;
    }

    /// <summary>
    /// The returned queue comes straight from the player's export, so its order and contents are
    /// whatever that method produces.
    /// </summary>
    public Queue<KeyValuePair<string, FightingActionData>> exportActionsForPlayer()
    {
        return player.exportPlayerActions();
    }

    #endregion

    void OnGUI()
    {
    }

    #region AUDIO_HANDLING

    /// <summary>
    /// Each sound method plays its one inspector-assigned clip through the shared AudioController;
    /// fighters and the PlayerDead state call them through Instance.
    /// </summary>
    public void PlayHitSound()
    {
        AudioController.get.PlaySound(hitSound);
    }

    public void PlayBlockedAttackSound()
    {
        AudioController.get.PlaySound(blockedAttackSound);
    }

    public void PlayRestingSound()
    {
        AudioController.get.PlaySound(startRestingSound);
    }

    public void PlayBlockingSound()
    {
        AudioController.get.PlaySound(startBlockingSound);
    }

    public void PlayTauntingSound()
    {
        AudioController.get.PlaySound(startTauntingSound);
    }

    public void PlayLightAttackSound()
    {
        AudioController.get.PlaySound(lightAttackSound);
    }

    public void PlayHeavyAttackSound()
    {
        AudioController.get.PlaySound(heavyAttackSound);
    }

    public void PlayThrowAttackSound()
    {
        AudioController.get.PlaySound(throwAttackSound);
    }

    public void PlayChargeAttackSound()
    {
        AudioController.get.PlaySound(chargeAttackSound);
    }

    public void PlayOpponentDiesSound()
    {
        AudioController.get.PlaySound(opponentDiesSound);
    }

    public void PlayErikDiesSound()
    {
        AudioController.get.PlaySound(erikDiesSound);
    }

    public void PlayVictorySound()
    {
        AudioController.get.PlaySound(victorySound);
    }

    #endregion
}
