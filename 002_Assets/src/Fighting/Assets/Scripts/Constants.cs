/*
 * Holds the fight's shared tuning and lookup values as static fields grouped in nested static
 * classes: move and action stats, stage positions, animation names, tags, object names and
 * on-screen texts. FightingActionData is the read-only record each action entry is built from.
 * Upgraded actions reuse the base action's Name, which is how ActionPanel matches a base action to
 * its skill-gated replacement and shows the replacement's numbers.
 */
using UnityEngine;

public static class Constants {

    public static class Movements
    {
        /// <summary>
        /// MoveClose and MoveAway are built with the same second argument, -50, while Pass uses 0.
        /// </summary>
        public static Move MoveClose = new Move("Move Close", -50);
        public static Move MoveAway = new Move("Move Away", -50);
        public static Move Pass = new Move("Pass", 0);
    }

    public static class Actions
    {
        /// <summary>
        /// Arguments follow the constructor order name, cost, damage, init, blockAmount, life,
        /// mustBeClose. So Quick has a cost of -25, a damage of -16 and an init of 8; cost and
        /// damage are stored as negative amounts.
        /// </summary>
        public static FightingActionData Quick = new FightingActionData("Quick", -25, -16, 8, 0, 0, true);
        public static FightingActionData Heavy = new FightingActionData("Heavy", -50, -40, 4, 0, 0, true);
        public static FightingActionData Throw = new FightingActionData("Throw", -40, -25, 6, 0, 0, false);
        public static FightingActionData Charge = new FightingActionData("Charge", -55, -40, 3, 0, 0, false);
        /// <summary>
        /// Taunt, Block and Rest pass null for the closeness flag, Quick and Heavy pass true, and
        /// Throw and Charge pass false. Only the Block entries set a block amount, and only Rest
        /// sets life.
        /// </summary>
        public static FightingActionData Taunt = new FightingActionData("Taunt", -15, 0, 6, 0, 0, null);
        public static FightingActionData Block = new FightingActionData("Block", -15, 0, 7, 35, 0, null);
        public static FightingActionData Rest = new FightingActionData("Rest", 0, 0, 1, 0, 3, null);


        // FightSkill improvements
        public static FightingActionData Quick2 = new FightingActionData("Quick", -20, -16, 8, 0, 0, true);
        /// <summary>
        /// Each upgrade keeps its base Name and changes only some numbers. Quick2 lowers cost from
        /// -25 to -20, while Heavy2, Throw2 and Charge2 deepen damage (-40 to -45, -25 to -30, -40
        /// to -48). Block2 and Block3 lower cost to -12 and -10 and raise block amount from 35 to
        /// 40 and 45.
        /// </summary>
        public static FightingActionData Heavy2 = new FightingActionData("Heavy", -50, -45, 4, 0, 0, true);
        public static FightingActionData Throw2 = new FightingActionData("Throw", -40, -30, 6, 0, 0, false);
        public static FightingActionData Block2 = new FightingActionData("Block", -12, 0, 7, 40, 0, null);
        public static FightingActionData Block3 = new FightingActionData("Block", -10, 0, 7, 45, 0, null);

        public static FightingActionData Charge2 = new FightingActionData("Charge", -55, -48, 3, 0, 0, false);

    }

    public static class Positions
    {
        /// <summary>
        /// Player and opponent spots mirror each other across x = 0: close at x ±1, away at x ±2,
        /// and the waiting opponent far off at x 10. All of them share y -1 and z 3.
        /// </summary>
        public static Vector3 PlayerClose = new Vector3(-1, -1, 3);
        public static Vector3 OpponentClose = new Vector3(1, -1, 3);
        public static Vector3 PlayerAway = new Vector3(-2, -1, 3);
        public static Vector3 OpponentAway = new Vector3(2, -1, 3);
        public static Vector3 OpponentWaiting = new Vector3(10, -1, 3);
    }

    public static class Animations
    {
        public static string WalkForward = "Fighting_WalkForward";
        public static string WalkBackwards = "Fighting_WalkBackward";
        public static string Idle = "Fighting_Idle";
        public static string Quick = "Fighting_LightAttack1";
        public static string Heavy = "Fighting_HeavyAttack1";
        public static string Throw = "Fighting_RangeAttack";
        public static string BlockIn = "Fighting_ParryIn";
        public static string BlockOut = "Fighting_ParryOut";
        public static string BlockImpact = "Fighting_ParryImpact";
        public static string BlockIdle = "Fighting_ParryIdle";
        public static string Taunt = "Fighting_Taunt";
        public static string ChargeAttack = "Fighting_RunChargeAttack";
        public static string ChargeRun = "Fighting_RunCharge";
        public static string Defeated = "Fighting_Defeated";
        public static string PlayerVictory = "Fighting_Victory";
        public static string OpponentVictory = "Fighting_VictoryReversed";
        public static string LightImpact = "Fighting_LightImpact";
        public static string Heavyimpact = "Fighting_HeavyImpact";
        public static string Rest = "Fighting_Rest";

    }

    public static class LocalAxePositions
    {
        public static Vector3 PlayerAxe = new Vector3(0.1331423f, 1.469065e-07f, -0.08015894f);
        public static Vector3 OpponentAxe = new Vector3(0.147009f, -0.03276751f, -0.04066537f);
    }

    public static class LocalAxeEulerAngles
    {
        /// <summary>
        /// Both axes get the same local rotation, (0, 90, 180), while their local positions differ.
        /// </summary>
        public static Vector3 PlayerAxe = new Vector3(0, 90, 180);
        public static Vector3 OpponentAxe = new Vector3(0, 90, 180);
    }

    public static class Tags
    {
        /// <summary>
        /// These strings must match tags defined in the Unity project, since Unity rejects tags
        /// that are not defined there.
        /// </summary>
        public static string Player = "Player";
        public static string Opponent = "Opponent";
        public static string PlayerHand = "PlayerHand";
        public static string OpponentHand = "OpponentHand";
    }

    public static class DefaultResolution
    {
        public static float width = 1260;
        public static float height = 699;
    }

    public static class WinnerTexts
    {
        /// <summary>
        /// Danish on-screen texts. PlayerVictory repeats the name "Spiller 1" inside its string, so
        /// it has to be kept in step by hand with PlayerNames.Player.
        /// </summary>
        public static string ComputerVictory = "Computeren VINDER!";
        public static string PlayerVictory = "Spiller 1 VINDER!";
        public static string Draw = "UAFGJORT!";
    }

    public static class PlayerNames
    {
        public static string Player = "Spiller 1";
        public static string OlafTheSly = "Olaf the Sly";
        public static string OlafTheSlyV2 = "Olaf the Sly v2";
        public static string GermanWarrior = "German Warrior";
        public static string GermanWarrior2 = "German Warrior 2";
        public static string Computer = "Computeren";
    }

    public static class GuiColors
    {
        /// <summary>
        /// White at 0.3 alpha, so anything given this colour stays faintly visible rather than
        /// fully hidden.
        /// </summary>
        public static Color Invisible = new Color(1, 1, 1, 0.3f);
    }

    public static class FightText
    {
        public static float CloseBoundary = -5;
        public static float FarBoundary = 15;
        public static float EndingHeight = 5;
        public static float MoveCloseSpeed = 50;
        public static float MoveFarSpeed = 20;
    }

    public static class Names
    {
        public static string AbsCharacter = "AbsCharacter";
        public static string InfoText = "InfoText";
        public static string TextMesh = "TextMesh";
        public static string FightText = "FightText";
        public static string Particles = "Particles";
        public static string ParticleRotater = "ParticleRotater";
        public static string Axe_1Hand = "Axe_1Hand";
        public static string Sword = "Sword";
    }

    public static class InfoText
    {
        public static string BlockFailed = "Blokering fejlede";
    }

    public static class DamageText
    {
        public static string Blocked = "Blokeret";
        public static string missed = "Ramte forbi";
    }

}

/// <summary>
/// Immutable after construction: the fields are private and exposed only through getters, so the
/// shared Constants.Actions instances can be handed to many callers without copying.
/// </summary>
public class FightingActionData
{
    string _name;
    float _damage;
    float _blockAmount;
    float _cost;
    float _init;
    float _life;
    /// <summary>
    /// Nullable so an action can be marked as needing closeness (true), not needing it (false), or
    /// left unset (null), as Taunt, Block and Rest are.
    /// </summary>
    bool? _requiredToBeClose;

    /// <summary>
    /// The parameter order differs from the field order, with cost before damage. Both are floats,
    /// so swapping them at a call site silently swaps the two stats.
    /// </summary>
    public FightingActionData(string name, float cost, float damage, float init, float blockAmount, float life, bool? requireToBeClose)
    {
        _name = name;
        _cost = cost;
        _damage = damage;
        _init = init;
        _blockAmount = blockAmount;
        _life = life;
        _requiredToBeClose = requireToBeClose;
    }

    public string Name { get { return _name; } }
    public float Damage { get { return _damage; } }
    public float BlockAmount { get { return _blockAmount; } }
    public float Cost{ get { return _cost; } }
    public float Init { get { return _init; } }
    public float Life { get { return _life; } }
    /// <summary>
    /// Exposes the stored closeness flag under a different name than the constructor parameter; a
    /// null value is returned unchanged.
    /// </summary>
    public bool? MustBeClose { get { return _requiredToBeClose; } }

}
