using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J16 keys and locks, then the Lock behaviours and Key methods it rests on.</summary>
public class KeyLockTests
{
    /// <summary>The player at the origin on a floor (top at y 0) that runs along +x, and a TimeBar.</summary>
    internal static SceneBuilder FloorWithTimeBar(string saves = null)
    {
        SceneBuilder scene = Play.Floor(size: new Vector3(60f, 1f, 20f), saves: saves, shift: new Vector3(10f, 0f, 0f));
        SceneBuilder.NewRenderer("TimeBar").gameObject.AddComponent<TimeBar>();
        return scene;
    }

    /// <summary>A door tile beside the path (z 6) with a Lock, by default one that vanishes.</summary>
    static Lock AddLock(SceneBuilder scene, float x, Lock.UnlockBehaviour behaviour = Lock.UnlockBehaviour.Vanish, int requiredKeys = 1)
    {
        Lock door = scene.AddTile(new Vector3(x, 1f, 6f), new Vector3(1f, 2f, 1f)).gameObject.AddComponent<Lock>();
        door.unlockBehaviour = behaviour;
        door.requiredKeys = requiredKeys;
        return door;
    }

    /// <summary>A flat key box on the path at x (the player walks through it).</summary>
    internal static Key AddKey(Lock door, float x, KeyActivationMethod method = KeyActivationMethod.touch, int index = 0)
    {
        return AddKey<Key>(door, x, method, index);
    }

    static T AddKey<T>(Lock door, float x, KeyActivationMethod method = KeyActivationMethod.touch, int index = 0) where T : Key
    {
        T key = FlatBox("Key", x).AddComponent<T>();
        key.locking = door;
        key.activationMethod = method;
        key.index = index;
        return key;
    }

    /// <summary>A flat box on the path at x (not solid), with a box CollisionObject.</summary>
    static GameObject FlatBox(string name, float x)
    {
        return Play.CollisionBox(name, new Vector3(x, 0.2f, 0f), new Vector3(1f, 0.4f, 1f));
    }

    /// <summary>The sign of required floppies or nonos: two external digits and both symbols.</summary>
    internal static Billboard AddBillboard(SceneBuilder scene)
    {
        Billboard sign = SceneBuilder.NewObject("Billboard").AddComponent<Billboard>();
        sign.floppySymbol = SceneBuilder.NewRenderer("FloppySymbol", sign.transform);
        sign.nonoSymbol = SceneBuilder.NewRenderer("NonoSymbol", sign.transform);
        sign.digits = new overlay[2];
        for (int i = 0; i < 2; i++)
        {
            sign.digits[i] = SceneBuilder.NewRenderer("SignDigit" + i, sign.transform).gameObject.AddComponent<overlay>();
            sign.digits[i].symbols = scene.digits;
            sign.digits[i].type = SymbolType.external;
            sign.digits[i].digit = i;
        }
        return sign;
    }

    static bool Closed(Lock door)
    {
        return door.GetComponent<CollisionObject>().isActive && door.GetComponent<Renderer>().enabled;
    }

    /// <summary>Jumps on the spot and stomps once near the top.</summary>
    internal static void JumpAndStomp()
    {
        Input.SetButton("a", true);
        StandIn.RunFrames(12);
        Input.SetButton("a", false);
        Play.Press("b");
        StandIn.RunFrames(6);
    }

    [Fact]
    public void J16_KeysOpenLocksByTouchStompAndTimeAndReplayFromTheSave()
    {
        SceneBuilder scene = FloorWithTimeBar();
        Lock door = AddLock(scene, 0f);
        Key saved = AddKey(door, 2f, KeyActivationMethod.touch, 7);
        GameObject dune = SceneBuilder.NewObject("Dune");
        dune.AddComponent<KillByKey>().index = 7;
        Lock twoKeys = AddLock(scene, 3f, requiredKeys: 2);
        Key first = AddKey(twoKeys, 5f);
        Key stomp = AddKey(twoKeys, 8f, KeyActivationMethod.stomp);
        Lock timed = AddLock(scene, 6f);
        timed.timed = true;
        timed.timerLimit = 30;
        Key timedKey = AddKey(timed, 11f);
        Lock floppyDoor = AddLock(scene, 9f);
        Key floppyKey = AddKey(floppyDoor, 16f);
        floppyKey.requiredFloppies = 3;
        Billboard sign = AddBillboard(scene);
        string saves = Application.persistentDataPath;
        StandIn.RunFrames(10);
        scene.player.moveset.stomp = true;
        GameManager.instance.setFloppyInSave(0, 0, true);
        Assert.True(Closed(door) && dune.activeSelf);

        // Walking through the first three keys, standing on the stomp key without stomping.
        Play.Axis("sx", 1f, 27);
        Assert.False(saved.active);
        Assert.False(Closed(door));
        Assert.False(door.GetComponent<Tile>().enabled);
        Assert.False(dune.activeSelf);
        Assert.True(GameManager.savedata[0, 117]);
        Assert.False(first.active);
        Assert.True(stomp.active);
        Assert.True(Closed(twoKeys));
        JumpAndStomp();
        Assert.False(stomp.active);
        Assert.False(Closed(twoKeys));

        // The timed lock opens on its key and closes after 30 frames, re-arming the key.
        Play.Axis("sx", 1f, 20);
        Assert.False(Closed(timed));
        StandIn.RunFrames(20);
        Assert.True(Closed(timed));
        Assert.True(timedKey.active);

        // One floppy of three: the sign shows 3 with the floppy symbol and the key stays.
        Play.Axis("sx", 1f, 7);
        StandIn.RunFrame();
        Assert.True(floppyKey.active && Closed(floppyDoor));
        Assert.True(sign.enabled && sign.floppySymbol.enabled && !sign.nonoSymbol.enabled);
        Assert.Same(scene.digits[3], Play.Shown(sign.digits[0]));
        Play.NothingThrew();

        // The switch is written 120 frames later; a new scene replays the key as unlocked.
        StandIn.RunFrames(125);
        Play.WrittenSlot(saves, 1);
        scene = FloorWithTimeBar(saves);
        door = AddLock(scene, 0f);
        saved = AddKey(door, 20f, KeyActivationMethod.touch, 7);
        StandIn.RunFrames(5);
        Assert.False(saved.active);
        Assert.False(Closed(door));
        Play.NothingThrew();
    }

    /// <summary>A lock at the origin's side with a touch key at x 2: before, after the walk through the key.</summary>
    static Lock Open(Lock.UnlockBehaviour behaviour, Action<Lock> setup, Action<Lock> before)
    {
        SceneBuilder scene = FloorWithTimeBar();
        Lock door = AddLock(scene, 0f, behaviour);
        AddKey(door, 2f);
        setup(door);
        StandIn.RunFrames(10);
        before(door);
        Play.Axis("sx", 1f, 8);
        StandIn.RunFrames(15);
        Assert.True(door.activated);
        Play.NothingThrew();
        return door;
    }

    [Fact]
    public void LockBehavioursAppearMoveUpTurnActiveInactiveAndForTime()
    {
        Lock appear = Open(Lock.UnlockBehaviour.Appear, l => l.GetComponent<CollisionObject>().isActive = false,
            l => Assert.False(l.GetComponent<Renderer>().enabled));
        Assert.True(Closed(appear));   // now shown and solid
        Lock up = Open(Lock.UnlockBehaviour.MoveUp, l => { l.relativeUpDownPositions = true; l.UpPosition = new Vector3(0f, 3f, 0f); },
            l => Assert.Equal(1f, l.transform.position.y, 3));
        Assert.Equal(4f, up.transform.position.y, 3);
        Lock active = Open(Lock.UnlockBehaviour.TurnActive, l => l.GetComponent<Tile>().active = false,
            l => Assert.False(l.GetComponent<Tile>().active));
        Assert.True(active.GetComponent<Tile>().active);
        Lock inactive = Open(Lock.UnlockBehaviour.TurnInactive, l => { }, l => Assert.True(l.GetComponent<Tile>().active));
        Assert.False(inactive.GetComponent<Tile>().active);
        // Two keys on its one slot: active for their 2 x 30 frames (used some 18 frames ago), then off again.
        Lock forTime = Open(Lock.UnlockBehaviour.turnActiveForTime, l => { l.activeframes = 30; l.GetComponent<Tile>().active = false; AddKey(l, 2f); },
            l => Assert.False(l.GetComponent<Tile>().active));
        StandIn.RunFrames(40);
        Assert.True(forTime.GetComponent<Tile>().active);
        StandIn.RunFrames(5);
        Assert.False(forTime.GetComponent<Tile>().active);
    }

    [Fact]
    public void LockMovedToItsResetPositionClosesAtOnceAndReArmsItsKey()
    {
        SceneBuilder scene = FloorWithTimeBar();
        Lock door = AddLock(scene, 0f, Lock.UnlockBehaviour.MoveToResetPosition);
        door.resetPosition = new Vector3(-3f, 1f, 9f);
        Key key = AddKey(door, 2f);
        StandIn.RunFrames(10);
        Play.Axis("sx", 1f, 14);
        StandIn.RunFrames(5);
        Assert.Equal(door.resetPosition, door.transform.position);
        Assert.Equal(door.resetPosition, door.GetComponent<Tile>().rotationMidPoint);
        Assert.False(door.activated);
        Assert.True(key.active);
        Play.NothingThrew();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OrderedKeysUnlockTheirTargetOnlyInTheRightOrder(bool rightOrder)
    {
        SceneBuilder scene = FloorWithTimeBar();
        Lock target = AddLock(scene, 4f);
        Key targetKey = AddKey(target, 40f, KeyActivationMethod.kill);
        // requiredKeys comes from keyOrder, whatever the inspector says.
        Lock ordered = AddLock(scene, 0f, Lock.UnlockBehaviour.OrderedKeys, 0);
        Key a = AddKey(ordered, 2f), b = AddKey(ordered, 4f);
        // A third key of the lock that stays when used, reached while both slots are full, is turned away.
        Key late = AddKey(ordered, 5f);
        late.vanishOnUnlock = false;
        ordered.keyOrder = rightOrder ? new[] { a, b } : new[] { b, a };
        ordered.keyToActivate = targetKey;
        ordered.visualRepresentationOfKeyOrder = new[] { SceneBuilder.NewObject("Mark0"), SceneBuilder.NewObject("Mark1") };
        StandIn.RunFrames(10);
        Play.Axis("sx", 1f, 20);
        Assert.Equal(rightOrder, target.activated);
        Assert.True(ordered.visualRepresentationOfKeyOrder[1].activeSelf);
        Assert.False(late.active);
        StandIn.RunFrames(20);
        // Right: the markers go out; wrong: the keys are re-armed for another try.
        Assert.False(ordered.visualRepresentationOfKeyOrder[1].activeSelf);
        Assert.Equal(!rightOrder, a.active && b.active);
        Play.NothingThrew();
    }

    [Fact]
    public void KeyMethodsSynchroPlatesSensorsAnyInputAndEnoughFloppies()
    {
        SceneBuilder scene = FloorWithTimeBar();
        // Keys off the path unless they are touched: a synchro key follows the touch key at x 2.
        Lock pair = AddLock(scene, 0f, requiredKeys: 2);
        Key touched = AddKey(pair, 2f);
        Key synchro = AddKey(pair, 40f, KeyActivationMethod.synchro);
        synchro.synchroKey = touched;
        OnOffPlate plate = Play.Box("Plate", new Vector3(4f, 0.05f, 0f), new Vector3(1f, 0.1f, 1f)).AddComponent<OnOffPlate>();
        plate.ticksound = plate.gameObject.AddComponent<AudioSource>();
        Key plates = AddKey(AddLock(scene, 2f), 40f, KeyActivationMethod.onoffplates);
        plates.onOffPlates = new[] { plate };
        Tile sensorTile = scene.AddTile(new Vector3(6f, -0.5f, 0f), new Vector3(1f, 1f, 2f));
        sensorTile.gameObject.AddComponent<OneTimeTouchSensor>().ticksound = plate.ticksound;
        Key sensors = AddKey(AddLock(scene, 4f), 40f, KeyActivationMethod.onetimetouchsensors);
        Key anyInput = AddKey(AddLock(scene, 6f), 40f, KeyActivationMethod.anyinput);
        Key floppies = AddKey(AddLock(scene, 8f), 8f);
        floppies.requiredFloppies = 1;
        StandIn.RunFrames(10);
        GameManager.instance.setFloppyInSave(0, 0, true);
        Key[] keys = { touched, synchro, plates, sensors, anyInput, floppies };
        Assert.All(keys, k => Assert.True(k.active));

        Play.Axis("sx", 1f, 30);
        Assert.All(keys, k => Assert.False(k.active));
        Assert.All(keys, k => Assert.True(k.locking.activated));
        Assert.False(plate.enabled);
        Assert.False(sensorTile.enabled);
        Play.NothingThrew();
    }

    [Fact]
    public void KeyHelpersShareChainSequenceReArmAndResetKeys()
    {
        SceneBuilder scene = FloorWithTimeBar();
        // x 2: one key for two locks that blocks another key once used. A scene's Lock has its
        // serialised (hidden) key list, empty.
        Lock a = AddLock(scene, 0f), b = AddLock(scene, 1f);
        a.myKeys = new List<Key>();
        b.myKeys = new List<Key>();
        KeyMultiLock multi = AddKey<KeyMultiLock>(a, 2f), blocked = AddKey<KeyMultiLock>(a, 40f);
        multi.lockings = new[] { a, b };
        blocked.lockings = new[] { a };
        multi.keysToBlock = new[] { blocked };
        // x 4 and 6: a chain of two keys for one lock; the marker shows where the next key is.
        Lock chain = AddLock(scene, 2f, requiredKeys: 2);
        KeyAdministrator marker = Play.Box("Marker", Vector3.zero, Vector3.one).AddComponent<KeyAdministrator>();
        marker.keylist = new List<Key> { AddKey(chain, 4f), AddKey(chain, 6f) };
        // x 8: a key whose lock starts a sequence that unlocks two far keys 10 frames apart.
        Lock starter = AddLock(scene, 3f, Lock.UnlockBehaviour.SequencedKeyManager);
        AddKey(starter, 8f);
        SequencedKeyManager sequence = SceneBuilder.NewObject("Sequence").AddComponent<SequencedKeyManager>();
        starter.sequencedKeyManager = sequence;
        Lock first = AddLock(scene, 4f), second = AddLock(scene, 5f);
        sequence.keys = new[] { AddKey(first, 40f, KeyActivationMethod.kill), AddKey(second, 40f, KeyActivationMethod.kill) };
        sequence.keys[1].keySequenceFrame = 10;
        // x 10: a key for two locks that the button at x 12 re-arms.
        Lock rearmed = AddLock(scene, 6f), alsoRearmed = AddLock(scene, 7f);
        rearmed.myKeys = new List<Key>();
        alsoRearmed.myKeys = new List<Key>();
        KeyDeactivator button = FlatBox("Button", 12f).AddComponent<KeyDeactivator>();
        KeyMultiLock rearmedKey = AddKey<KeyMultiLock>(rearmed, 10f);
        rearmedKey.lockings = new[] { rearmed, alsoRearmed };
        button.key = rearmedKey;
        // x 14: a key whose lock at x 16 turns into a reset button for a stomp.
        Lock reset = FlatBox("ResetButton", 16f).AddComponent<Lock>();
        reset.unlockBehaviour = Lock.UnlockBehaviour.activateKeyReseter;
        reset.requiredKeys = 1;
        reset.gameObject.AddComponent<KeyReseter>();
        Key resetKey = AddKey(reset, 14f);
        StandIn.RunFrames(10);
        scene.player.moveset.stomp = true;
        Assert.False(marker.keylist[1].active);
        Assert.Equal(marker.keylist[1].transform.position, marker.transform.position);
        Assert.False(button.GetComponent<Renderer>().enabled || reset.GetComponent<Renderer>().enabled);

        Play.Axis("sx", 1f, 10);
        Assert.True(a.activated && b.activated);
        Assert.False(blocked.enabled);
        Play.Axis("sx", 1f, 10);
        Assert.True(chain.activated);
        Assert.False(marker.GetComponent<Renderer>().enabled);
        Play.Axis("sx", 1f, 7);
        Assert.True(first.activated);
        Assert.False(second.activated);
        StandIn.RunFrames(10);
        Assert.True(second.activated);
        Assert.False(sequence.enabled);

        // The button, shown once its key is used, re-arms it after 60 frames; the key is away 60 frames.
        Play.Axis("sx", 1f, 13);
        Assert.True(rearmed.activated && alsoRearmed.activated && button.GetComponent<Renderer>().enabled);
        StandIn.RunFrames(60);
        Assert.False(rearmed.activated || alsoRearmed.activated);
        Assert.True(button.key.active);
        Assert.False(button.key.gameObject.activeSelf);
        StandIn.RunFrames(60);
        Assert.True(button.key.gameObject.activeSelf);

        // The reset button shows once its key is used; a stomp on it closes its lock and re-arms the key.
        Play.Axis("sx", 1f, 13);
        Assert.True(reset.activated && reset.GetComponent<Renderer>().enabled && !resetKey.active);
        JumpAndStomp();
        Assert.False(reset.activated || reset.GetComponent<Renderer>().enabled);
        Assert.True(resetKey.active);
        Play.NothingThrew();
    }
}
