/*
 * Drives the princess and witch actors through a freshly booted game and checks their state
 * machines, animations and damage reports. StartBattle resets the game, loads a level's data,
 * creates the condition objects, a damage-recording HUD and a shaking camera, then spawns the
 * actors under one parent and initialises them after a frame. Each test then sends taps, messages,
 * combos or item queues, advances time with Player.Step and Player.Run, and reads the current
 * state enum through the two properties. Every test ends by checking that the run logged no
 * errors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The princess and the witch in a battle level, spawned as the level's asset library
/// spawns them from Actors/Princess and Actors/Witch.</summary>
public class CharacterTests
{
    /// <summary>Records the damage messages the HUD gets.</summary>
    class HudProbe : GameBasePanel
    {
        /// <summary>
        /// Damage values in the order they arrive; tests compare whole sequences, so both count and
        /// order matter, e.g. one Attack1 followed by two Magic1 hits gives three entries.
        /// </summary>
        public readonly List<float> princessDamage = new List<float>(), witchDamage = new List<float>();
        /// <summary>
        /// Nothing in this class calls these two methods, so they are only reached by their exact
        /// names; a renamed message would leave the lists empty and fail the damage test.
        /// </summary>
        void OnPrinBloodDecreaseDir(float damage) { princessDamage.Add(damage); }
        void OnWitchBloodDecreaseDir(float damage) { witchDamage.Add(damage); }
    }

    /// <summary>
    /// Set by StartBattle; the witch stays null on any level other than "003", so WitchState would
    /// throw there.
    /// </summary>
    Princess princess;
    Witch witch;
    HudProbe hud;
    /// <summary>
    /// Kept so the damage test can check the shake by comparing the position with its start of (0,
    /// 0, -10).
    /// </summary>
    Transform battleCamera;

    /// <summary>A new player's level (003 is a battle): the level's settings, its battle camera and
    /// the two actors under one parent, linked once they have started.</summary>
    void StartBattle(string level = "003")
    {
        // Must come first: it sets the game's static fields back, which would undo anything
        // configured before it.
        GameRun.Start(GameRun.NewSaveFolder());
        TileGameManager.Instance.levelInfoData = ConfigContext.Instance.GetLevelInfoByID(level);
        // Reads the level type from the data assigned on the line above, so these two steps cannot
        // swap.
        new GameObject("ConditionConfig").AddComponent<ConditionConfig>().levelType = TileGameManager.Instance.levelInfoData.levelType;
        new GameObject("ConditionManager").AddComponent<ConditionManager>();
        hud = new GameObject("Hud").AddComponent<HudProbe>();
        GameObject camera = new GameObject("BattleCamera");
        // The tag is used exactly as spelled; the z of -10 is the rest position the shake check
        // returns to.
        camera.tag = "ButtomCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();
        battleCamera = camera.transform;

        Transform root = new GameObject("Actors").transform;
        princess = Spawn("Actors/Princess", root, -2f).GetComponent<Princess>();
        // Only "003" counts as a battle; "001", for example, spawns the princess alone.
        bool battle = level == "003";
        if (battle) witch = Spawn("Actors/Witch", root, 2f).GetComponent<Witch>();
        // One frame runs before Init, and the princess is initialised before the witch.
        Player.Step();
        princess.Init();
        if (battle) witch.Init();
    }

    /// <summary>
    /// Loads the prefab at path, instantiates it under root at (x, 0, 0) and points the Actor's
    /// root at the shared parent; the princess goes at x = -2 and the witch at x = 2.
    /// </summary>
    static Transform Spawn(string path, Transform root, float x)
    {
        Transform actor = GameObjectUtil.InstantiateObject(GameObjectUtil.LoadGameObject(path));
        actor.parent = root;
        actor.position = new Vector3(x, 0f, 0f);
        actor.GetComponent<Actor>().root = root;
        return actor;
    }

    /// <summary>
    /// Both properties read the state machines' current state name fields directly, so they reflect
    /// the state after the last frame run.
    /// </summary>
    StateEnum PrincessState { get { return princess._petStateMachine.currentStateName; } }
    WitchStateEnum WitchState { get { return witch._witchStateMachine.currentStateName; } }

    [Fact]
    public void TappingEachActorMakesItReactInTurnThenIdle()
    {
        StartBattle();
        // Idle is already shown right after StartBattle, before any time has passed.
        Assert.Contains("animation Idle", PlayerInput.Show());

        Assert.True(PlayerInput.Touch("PetCollider"));
        Player.Step();
        Assert.True(PlayerInput.Touch("EnemyCollider"));
        Player.Step();
        // The first tap on each actor puts both into PerfState; 0.5 + 1.5 = 2 s later both are
        // back in EmptyState.
        Assert.Equal(StateEnum.PerfState, PrincessState);
        Assert.Equal(WitchStateEnum.PerfState, WitchState);
        Player.Run(0.5f);
        string screen = PlayerInput.Show();
        Assert.Contains("[Princess]", screen);
        Assert.Contains("animation Perf", screen);

        Player.Run(1.5f);
        Assert.Equal(StateEnum.EmptyState, PrincessState);
        Assert.Equal(WitchStateEnum.EmptyState, WitchState);

        PlayerInput.Touch("PetCollider");
        Player.Step();
        PlayerInput.Touch("EnemyCollider");
        Player.Step();
        Player.Run(0.5f);
        // A second round of taps gives different reactions: TouchedState for the princess and
        // NoWayState for the witch.
        Assert.Equal(StateEnum.TouchedState, PrincessState);
        Assert.Equal(WitchStateEnum.NoWayState, WitchState);
        screen = PlayerInput.Show();
        Assert.Contains("animation Touched", screen);
        Assert.Contains("animation Noway", screen);

        // A tap on the princess's other collider (the one for levels without a witch) does nothing.
        Player.Run(1f);
        // In a battle the MiddleCollider tap leaves the princess in EmptyState.
        PlayerInput.Touch("MiddleCollider");
        Player.Step();
        Assert.Equal(StateEnum.EmptyState, PrincessState);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void OutsideBattleThePrincessFacesFrontAndReactsToHerMiddleCollider()
    {
        // Level "001" spawns no witch; PetCollider is ignored, while MiddleCollider gives Perf
        // with the _Front animation.
        StartBattle("001");
        Player.Run(0.5f);
        Assert.Contains("animation Idle_Front", PlayerInput.Show());
        PlayerInput.Touch("PetCollider");
        Player.Step();
        Assert.Equal(StateEnum.EmptyState, PrincessState);

        PlayerInput.Touch("MiddleCollider");
        Player.Run(0.5f);
        Assert.Equal(StateEnum.PerfState, PrincessState);
        Assert.Contains("animation Perf_Front", PlayerInput.Show());
        Player.Run(1.5f);
        // The second tap in turn shows off again outside battle.
        PlayerInput.Touch("MiddleCollider");
        Player.Run(0.5f);
        Assert.Contains("animation Perf_Front", PlayerInput.Show());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ACalmPrincessIsSurprisedByAComboAndTheWitchAnnoyedHalfASecondLater()
    {
        StartBattle();
        // Both combos start in the same frame: the princess is Surprised after one step, but the
        // witch only becomes Annoyed after 0.5 s.
        princess.Combo(2);
        witch.Combo(2);
        Player.Step();
        Assert.Equal(StateEnum.Surprise, PrincessState);
        Assert.Equal(WitchStateEnum.EmptyState, WitchState);
        Player.Run(0.5f);
        Assert.Equal(WitchStateEnum.AnnoyedState, WitchState);

        Player.Run(2f);
        // Attack messages sent before the combos win: 0.6 s later both actors are still in the
        // attack and hit states rather than a combo reaction.
        princess.SendMessage("Attack2");
        witch.SendMessage("HitByAttack2");
        princess.Combo(2);
        witch.Combo(2);
        Player.Run(0.6f);
        Assert.Equal(StateEnum.Attack2, PrincessState);
        Assert.Equal(WitchStateEnum.HitByAttack2, WitchState);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void IdleActorsMakeTheirFirstIdleMoveAfterFiveSeconds()
    {
        StartBattle();
        // Still idle at 4.8 s but not at 5.1 s, so the first idle move falls between the two
        // times.
        Player.Run(4.8f);
        Assert.Equal(StateEnum.EmptyState, PrincessState);
        Assert.Equal(WitchStateEnum.EmptyState, WitchState);

        Player.Run(0.3f);
        Assert.NotEqual(StateEnum.EmptyState, PrincessState);
        Assert.NotEqual(WitchStateEnum.EmptyState, WitchState);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ANewSequenceReplacesTheRunningStateUnlessItIgnoresInterrupts()
    {
        StartBattle();
        // Attack1 arrives 0.2 s into Perf and replaces it; it is still running 0.9 s after it
        // started and has ended by 1.4 s.
        princess.Perf();
        Player.Run(0.2f);
        princess.SendMessage("Attack1");
        Player.Run(0.5f);
        Assert.Equal(StateEnum.Attack1, PrincessState);
        Assert.Contains("animation Attack1", PlayerInput.Show());
        // The replaced Perf's end does not cut the attack short; the attack's own end leads to idle.
        Player.Run(0.4f);
        Assert.Equal(StateEnum.Attack1, PrincessState);
        Player.Run(0.5f);
        Assert.Equal(StateEnum.EmptyState, PrincessState);

        // Perf and OnWin sent after Lose do not displace it: 3 s later the witch is still in
        // LoseState.
        witch.Lose();
        witch.Perf();
        witch.OnWin();
        Player.Run(3f);
        Assert.Equal(WitchStateEnum.LoseState, WitchState);
        Assert.Contains("animation Lose", PlayerInput.Show());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AttacksAndMagicReportTheDamageOfTheDamageConfig()
    {
        StartBattle();
        DamageData damage = ConfigContext.Instance.configFiles.Damage;
        // Pins the configured Attack1 damage so the HUD checks below compare against a known
        // value.
        Assert.Equal(10f, damage.Princess_Attack1Damage);

        // The princess attacks: the witch is hit, the camera shakes, the HUD gets the damage.
        princess.SendMessage("Attack1");
        witch.SendMessage("HitByAttack1");
        // Damage reaches the HUD in the first frame, the camera has moved by the second frame, and
        // it is back at rest within 1 s.
        Player.Step();
        Assert.Equal(new[] { damage.Princess_Attack1Damage }, hud.witchDamage);
        Player.Step();
        Assert.NotEqual(new Vector3(0f, 0f, -10f), battleCamera.position);
        Player.Run(1f);
        Assert.Equal(new Vector3(0f, 0f, -10f), battleCamera.position);
        Player.Run(1f);

        // A cake casts the princess's first magic at the witch; a second cake during the cast
        // does not restart it, but the witch takes both.
        princess.itemTypeSequence.Enqueue(ItemTypeEnum.Cake);
        witch.itemTypeSequence.Enqueue(ItemTypeEnum.Cake);
        princess.Play();
        witch.Play();
        // Captures the cast state object so the second cake can be checked with Assert.Same, which
        // tests identity and not just an equal state name.
        PrincessBaseState cast = princess._petStateMachine.currentState;
        Player.Run(0.3f);
        princess.itemTypeSequence.Enqueue(ItemTypeEnum.Cake);
        witch.itemTypeSequence.Enqueue(ItemTypeEnum.Cake);
        princess.Play();
        witch.Play();
        Player.Step();
        Assert.Same(cast, princess._petStateMachine.currentState);
        Assert.Equal(WitchStateEnum.HitByMagic1, WitchState);
        // One Attack1 plus two Magic1 entries: the witch takes the second cake's damage even
        // though the princess's cast was not restarted.
        Assert.Equal(new[] { damage.Princess_Attack1Damage, damage.Princess_Magic1Damage, damage.Princess_Magic1Damage }, hud.witchDamage);
        Player.Run(2f);

        // The witch's first magic: the princess waits for the cast, then is hit.
        princess.magic1 = true;
        witch.SendMessage("Attack1");
        princess.SendMessage("CanBeHit1");
        Player.Run(0.2f);
        Assert.Equal(WitchStateEnum.Magic1State, WitchState);
        Assert.Equal(StateEnum.Hit1, PrincessState);
        Assert.Equal(new[] { damage.Witch_Magic1Damage }, hud.princessDamage);
        Assert.False(princess.magic1);
        Assert.Empty(Player.Errors);
    }
}
