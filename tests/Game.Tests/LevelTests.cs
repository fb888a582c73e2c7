using System.Collections.Generic;
using Poly2Tri;
using UnityEngine;
using Xunit;
using static SceneBuilders;

public class LevelTests : TestWorld
{
    [Fact]
    public void P2TTriangulatesAPolygonIntoTrianglesCoveringItsArea()
    {
        // The outline is a 4 by 4 square with a peak at (2, 6). Its area is 16 + 4 = 20, and five
        // corners give 5 - 2 = 3 triangles.
        Polygon square = new Polygon(new List<PolygonPoint>
        {
            new PolygonPoint(0, 0), new PolygonPoint(4, 0), new PolygonPoint(4, 4), new PolygonPoint(2, 6), new PolygonPoint(0, 4),
        });

        P2T.Triangulate(square);

        Assert.Equal(3, square.Triangles.Count);
        double area = 0;
        foreach (DelaunayTriangle t in square.Triangles)
        {
            TriangulationPoint a = t.Points[0], b = t.Points[1], c = t.Points[2];
            // Half the absolute cross product of two edges is the triangle's area.
            area += System.Math.Abs((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y)) / 2;
        }
        Assert.Equal(20, area, 6);
    }

    [Fact]
    public void DestructibleSwapsToTheMostDamagedMeshItsHealthReachesThenIsDestroyed()
    {
        GameObject intact = new GameObject("Intact"), damaged = new GameObject("Damaged"), wreck = new GameObject("Wreck");
        // The crate starts at 100 health. 50 damage takes it to 50, at or below the 60 damaged
        // stage, so only the damaged mesh shows. The next 50 reaches 0, which shows the wreck and
        // calls the destroyed delegate once.
        DestructibleMeshSwap crate = Destructible("Crate", Vector3.zero, intact, damaged, wreck);
        int destroyed = 0;
        crate.SetMeshDestroyedDelegate(true, () => destroyed++, () => { });

        crate.ApplyDamage(0, 50f, Vector3.zero, Vector3.up, false);
        Assert.Equal(50f, crate.CurrentHealth);
        Assert.False(intact.activeSelf);
        Assert.True(damaged.activeSelf);
        Assert.False(wreck.activeSelf);

        crate.ApplyDamage(0, 50f, Vector3.zero, Vector3.up, false);
        Assert.True(crate.IsDestroyed);
        Assert.True(wreck.activeSelf);
        Assert.Equal(1, destroyed);
    }

    [Fact]
    public void AnExplodingDestructibleHurtsWhatIsNearByDistanceAndSparesWhatIsFar()
    {
        GameObject blast = Inactive("Blast");
        // The blast radius is 10. At 2 units the blast destroys, at 8 units it takes 20 health,
        // and at 30 units it does nothing.
        blast.AddComponent<SphereCollider>().radius = 10f;
        DestructibleExplosion explosion = blast.AddComponent<DestructibleExplosion>();
        blast.SetActive(true);
        DestructibleMeshSwap barrel = Destructible("Barrel", Vector3.zero, new GameObject("B0"), new GameObject("B1"), new GameObject("B2"), explosion);
        DestructibleMeshSwap near = Destructible("Near", new Vector3(2f, 0f, 0f), new GameObject("N0"), new GameObject("N1"), new GameObject("N2"));
        DestructibleMeshSwap mid = Destructible("Mid", new Vector3(8f, 0f, 0f), new GameObject("M0"), new GameObject("M1"), new GameObject("M2"));
        DestructibleMeshSwap far = Destructible("Far", new Vector3(30f, 0f, 0f), new GameObject("F0"), new GameObject("F1"), new GameObject("F2"));

        barrel.ApplyDamage(0, 100f, Vector3.zero, Vector3.up, true);

        Assert.True(near.IsDestroyed);
        Assert.Equal(100f - 20f, mid.CurrentHealth, 3);
        Assert.Equal(100f, far.CurrentHealth);
    }

    [Fact]
    public void SubStagesRunInOrderAndTheStageCompletesAndTicksWhenAllHave()
    {
        GameObject a = new GameObject("A"), b = new GameObject("B");
        a.SetActive(false);
        b.SetActive(false);
        StageRunActions first = RunActionsStage("First", a);
        StageRunActions second = RunActionsStage("Second", b);
        Objective_HUD_Item hud = HudItem();
        GameObject stageObject = Inactive("Stage");
        StageWithSubStages stage = stageObject.AddComponent<StageWithSubStages>();
        stage.m_hudItem = hud;
        stage.m_objectiveText = "objective";
        stage.m_activateStages = true;
        stage.m_subStages = new List<StageBase> { first, second };
        int completed = 0;
        stage.m_onCompleted += i => completed++;
        // The sub stages are switched on before their parent. The first runs at once and enables
        // A, while B stays off until the first completes after its 0.1 s delay. Completion then
        // fires once and the HUD tick shows.
        first.gameObject.SetActive(true);
        second.gameObject.SetActive(true);
        stageObject.SetActive(true);

        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        Assert.True(StepUntil(() => completed == 1, 200));
        Assert.True(b.activeSelf);
        Assert.True(hud.m_tick.gameObject.activeSelf);
    }

    [Fact]
    public void StageConditionRunsItsActionsOnceAllStagesCompleteInAnyOrder()
    {
        StageListenToInputMessage aim = ListenStage("Aim", Enums.InputMessageID.LockOnToTarget);
        StageListenToInputMessage melee = ListenStage("Melee", Enums.InputMessageID.MeleeAttack);
        GameObject door = new GameObject("Door");
        door.SetActive(false);
        GameObject conditionObject = Inactive("Condition");
        conditionObject.AddComponent<ActionEnableObject>().m_object = door;
        conditionObject.AddComponent<ActionStageCondition>().m_stages = new List<StageBase> { aim, melee };
        conditionObject.SetActive(true);
        EngineHost.Step();

        // A second MeleeAttack does not count twice. The door opens only once both stages are
        // complete, in whichever order they finished.
        GameInput.SendMessage(Enums.InputMessageID.MeleeAttack, null);
        GameInput.SendMessage(Enums.InputMessageID.MeleeAttack, null);
        Assert.False(door.activeSelf);
        GameInput.SendMessage(Enums.InputMessageID.LockOnToTarget, null);
        Assert.True(door.activeSelf);
    }

    [Fact]
    public void ALivePlayerEnteringTheTriggerRaisesItsEventsAndRunsItsActionsAfterADelay()
    {
        GameObject door = new GameObject("Door");
        door.SetActive(false);
        GameObject triggerObject = Inactive("Trigger");
        triggerObject.AddComponent<BoxCollider>();
        triggerObject.AddComponent<ActionEnableObject>().m_object = door;
        Trigger_Actions trigger = triggerObject.AddComponent<Trigger_Actions>();
        triggerObject.SetActive(true);
        int entered = 0;
        trigger.m_onTriggerActionsEvent += () => entered++;
        GameObject player = Inactive("Cop");
        player.tag = "Player";
        player.AddComponent<PlayerWithGun>();
        Collider playerCollider = player.AddComponent<CapsuleCollider>();
        player.SetActive(true);

        EngineHost.SendTriggerEnter(triggerObject, playerCollider);

        // Entering raises the event once and turns the box collider off, so the player cannot
        // enter again. The actions run later: the door is still off right away and on by 0.3 s.
        Assert.Equal(1, entered);
        Assert.False(triggerObject.GetComponent<BoxCollider>().enabled);
        Assert.True(trigger.HasEnteredTrigger);
        Assert.False(door.activeSelf);
        EngineHost.StepSeconds(0.3f);
        Assert.True(door.activeSelf);
    }

    [Fact]
    public void ADoorAnEnemyKeepsPushingForThreeSecondsBreaks()
    {
        GameObject doorObject = Inactive("Door");
        doorObject.AddComponent<HingeJoint>();
        doorObject.AddComponent<BoxCollider>();
        Door door = doorObject.AddComponent<Door>();
        door.m_meshes = new List<DestructibleMeshInfo> { new DestructibleMeshInfo { m_health = 100f, m_mesh = new GameObject("Whole") } };
        doorObject.SetActive(true);
        GameObject enemy = new GameObject("Enemy");
        enemy.tag = "Enemy";

        // The door survives 2.5 s of pushing and is gone by 3.5 s. The null checks use Unity's
        // destroyed-object equality.
        EngineHost.SendCollisionEnter(doorObject, enemy);
        EngineHost.StepSeconds(2.5f);
        Assert.True(door != null);
        EngineHost.StepSeconds(1f);
        Assert.True(door == null);
    }

    [Fact]
    public void OrderedLevelStagesIgnoreALaterStageUntilTheOneBeforeCompletesThenSetItUp()
    {
        new GameObject("PlayerManager").AddComponent<PlayerManager>();
        StageListenToInputMessage first = ListenStage("First", Enums.InputMessageID.Jump);
        StageListenToInputMessage second = ListenStage("Second", Enums.InputMessageID.Sprint);
        GameObject setup = new GameObject("SecondSetup");
        GameObject shown = new GameObject("Shown");
        shown.SetActive(false);
        setup.AddComponent<ActionEnableObject>().m_object = shown;
        second.m_setupActions = setup;
        GameObject levelObject = Inactive("Level");
        LevelStages level = levelObject.AddComponent<LevelStages>();
        level.m_orderByIndex = true;
        level.m_stages = new List<StageBase> { first, second };
        levelObject.SetActive(true);
        EngineHost.Step();

        // Sprint is ignored while the first stage is open. Completing the first runs the second's
        // setup actions, and after that Sprint completes the second once.
        GameInput.SendMessage(Enums.InputMessageID.Sprint, null);
        Assert.False(shown.activeSelf);
        GameInput.SendMessage(Enums.InputMessageID.Jump, null);
        Assert.True(shown.activeSelf);
        int completed = 0;
        second.m_onCompleted += i => completed++;
        GameInput.SendMessage(Enums.InputMessageID.Sprint, null);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void AGroupReportsDestroyedOnceWhenItsLastDestructibleFalls()
    {
        GameObject groupObject = Inactive("Group");
        DestructiblesGroup group = groupObject.AddComponent<DestructiblesGroup>();
        DestructibleMeshSwap one = Destructible("One", Vector3.zero, new GameObject("O0"), new GameObject("O1"), new GameObject("O2"), null, groupObject.transform);
        DestructibleMeshSwap two = Destructible("Two", Vector3.zero, new GameObject("T0"), new GameObject("T1"), new GameObject("T2"), null, groupObject.transform);
        int destroyed = 0;
        group.m_onGroupDestroyed += () => destroyed++;
        groupObject.SetActive(true);

        // With one of the two destroyed, the group health is the remaining 100 and no event fires.
        // The event fires only on the last one.
        one.ApplyDamage(0, 100f, Vector3.zero, Vector3.up, false);
        Assert.Equal(0, destroyed);
        Assert.Equal(100f, group.GetCurrentGroupHealth());
        two.ApplyDamage(0, 100f, Vector3.zero, Vector3.up, false);
        Assert.Equal(1, destroyed);
    }

    [Fact]
    public void ASendEventTriggerPassesOnlyTheCharacterTypeItListensForOnEnterAndExit()
    {
        GameObject box = Inactive("Box");
        box.AddComponent<BoxCollider>();
        TriggerSendEventOnEnter trigger = box.AddComponent<TriggerSendEventOnEnter>();
        trigger.m_characterType = Enums.CharacterType.Enemy;
        box.SetActive(true);
        List<Collider> entered = new List<Collider>(), left = new List<Collider>();
        trigger.m_onTriggerEnterEvent += c => entered.Add(c);
        trigger.m_onTriggerExitEvent += c => left.Add(c);
        GameObject cop = new GameObject("Cop");
        cop.tag = UtilsGame.m_playerTag;
        GameObject enemy = new GameObject("Enemy");
        enemy.tag = UtilsGame.m_enemyTag;
        Collider copCollider = cop.AddComponent<CapsuleCollider>(), enemyCollider = enemy.AddComponent<CapsuleCollider>();

        // The component turns its box collider into a trigger. Only the enemy collider is passed
        // on, on both enter and exit.
        Assert.True(box.GetComponent<BoxCollider>().isTrigger);
        EngineHost.SendTriggerEnter(box, copCollider);
        EngineHost.SendTriggerEnter(box, enemyCollider);
        EngineHost.SendTriggerExit(box, copCollider);
        EngineHost.SendTriggerExit(box, enemyCollider);
        Assert.Equal(new[] { enemyCollider }, entered);
        Assert.Equal(new[] { enemyCollider }, left);
    }

    [Fact]
    public void CrossingFromBackToFrontShowsTheNextFracturedGroupsAndCrossingBackRestoresThePrevious()
    {
        FracturedObject next = null, previous = null;
        FractureGroup nextGroup = FracturedGroup("Next", out next);
        FractureGroup previousGroup = FracturedGroup("Previous", out previous);
        // Next starts hidden, while Previous is kept visible by turning off m_disableOnAwake.
        previousGroup.m_disableOnAwake = false;
        TriggerWithDirection front = DirectionTrigger("Front", Enums.Direction.Front);
        TriggerWithDirection back = DirectionTrigger("Back", Enums.Direction.Back);
        GameObject chunksObject = Inactive("Chunks");
        TriggerFracturedChunks chunks = chunksObject.AddComponent<TriggerFracturedChunks>();
        chunks.m_frontCollider = front;
        chunks.m_backCollider = back;
        chunks.m_nextGroups = new List<BaseDestructibleGroup> { nextGroup };
        chunks.m_previousGroups = new List<BaseDestructibleGroup> { previousGroup };
        chunksObject.SetActive(true);
        GameObject cop = Inactive("Cop");
        cop.tag = UtilsGame.m_playerTag;
        cop.AddComponent<PlayerWithGun>();
        Collider body = cop.AddComponent<CapsuleCollider>();
        cop.SetActive(true);
        EngineHost.Step();
        Assert.False(next.gameObject.activeSelf);
        Assert.True(previous.gameObject.activeSelf);
        Assert.True(front.GetComponent<BoxCollider>().isTrigger);

        // Entering Back on its own, even twice, changes nothing. Back then Front shows the next
        // groups and hides the previous ones, and Front then Back reverses that.
        EngineHost.SendTriggerEnter(back.gameObject, body);
        EngineHost.SendTriggerEnter(back.gameObject, body);
        Assert.False(next.gameObject.activeSelf);
        EngineHost.SendTriggerEnter(front.gameObject, body);
        Assert.True(next.gameObject.activeSelf);
        Assert.False(previous.gameObject.activeSelf);

        EngineHost.SendTriggerEnter(front.gameObject, body);
        EngineHost.SendTriggerEnter(back.gameObject, body);
        Assert.False(next.gameObject.activeSelf);
        Assert.True(previous.gameObject.activeSelf);
    }

    [Fact]
    public void TheObjectiveEffectShowsItsTextAndParticlesForTwoSecondsAndNothingWhileDisabled()
    {
        GameObject go = Inactive("Effect");
        Animator animator = go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        ObjectiveCompletedEffect effect = go.AddComponent<ObjectiveCompletedEffect>();
        effect.m_particleSystem = go.AddComponent<ParticleSystem>();
        effect.m_text = new GameObject("Text");
        go.SetActive(true);
        Assert.False(effect.m_text.activeSelf);

        effect.Show();
        Assert.True(effect.m_text.activeSelf);
        Assert.True(effect.m_particleSystem.isPlaying);
        // The effect lasts two seconds: it is still shown at 1.9 s and gone by 2.1 s. A disabled
        // effect ignores Show.
        EngineHost.StepSeconds(1.9f);
        Assert.True(effect.m_text.activeSelf);
        EngineHost.StepSeconds(0.2f);
        Assert.False(effect.m_text.activeSelf);
        Assert.False(effect.m_particleSystem.isPlaying);

        effect.SetEnabled(false);
        effect.Show();
        Assert.False(effect.m_text.activeSelf);
    }

    [Fact]
    public void ADestructionStageBelowFullCompletesOnceThatShareOfAllGroupsHealthIsGone()
    {
        GameManager.CurrentlyPlayingLevel = "Bauhaus";
        DestructiblesGroup first = Group("First", out DestructibleMeshSwap a);
        DestructiblesGroup second = Group("Second", out DestructibleMeshSwap b);
        GameObject stageObject = Inactive("Stage");
        StageDestructibleGroups stage = stageObject.AddComponent<StageDestructibleGroups>();
        stage.m_isSubStage = true;
        stage.m_groups = new List<DestructiblesGroup> { first, second };
        // The two groups hold 100 health each, so 50 percent means 100 damage. Progress reads 40
        // after 40 damage, and the extra 60 on the other group completes the stage once.
        stage.m_destructionPercentage = 50f;
        stageObject.SetActive(true);
        EngineHost.Step();
        int completed = 0;
        List<float> progress = new List<float>();
        stage.m_onCompleted += i => completed++;
        stage.m_onDamagedEvent += p => progress.Add(p);

        a.ApplyDamage(0, 40f, Vector3.zero, Vector3.up, false);
        Assert.Equal(0, completed);
        Assert.Equal(40f, progress[0], 3);
        b.ApplyDamage(0, 60f, Vector3.zero, Vector3.up, false);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void AFractureReceiverKeepsChunksInPlaceWhenACopBumpsThemButNotOtherBodies()
    {
        GameObject objectRoot = Inactive("Glass");
        FracturedObject glass = objectRoot.AddComponent<FracturedObject>();
        objectRoot.AddComponent<DestructionEvent>();
        FracturedChunk left = Inactive("Left", objectRoot.transform).AddComponent<FracturedChunk>();
        FracturedChunk right = Inactive("Right", objectRoot.transform).AddComponent<FracturedChunk>();
        left.gameObject.SetActive(true);
        right.gameObject.SetActive(true);
        objectRoot.SetActive(true);
        GameObject cop = new GameObject("Cop");
        cop.tag = UtilsGame.m_playerTag;
        cop.AddComponent<CapsuleCollider>();
        GameObject crate = new GameObject("Crate");
        crate.AddComponent<BoxCollider>();

        // A cop bumping a chunk leaves it attached. A crate detaches its chunk, dropping the count
        // from 2 to 1.
        EngineHost.SendCollisionEnter(left.gameObject, cop);
        Assert.False(left.IsDetachedChunk);
        EngineHost.SendCollisionEnter(right.gameObject, crate);
        Assert.True(right.IsDetachedChunk);
        Assert.Equal(1, glass.NoofTotalChunks);
    }

    [Fact]
    public void AStaticMeshSwapShowsTheStageItsHealthHasFallenTo()
    {
        GameObject intact = new GameObject("Intact"), damaged = new GameObject("Damaged"), wreck = new GameObject("Wreck");
        GameObject wall = Inactive("Wall");
        wall.AddComponent<BoxCollider>();
        wall.AddComponent<StaticDecal>();
        StaticMeshSwap swap = wall.AddComponent<StaticMeshSwap>();
        // Listed out of order: 100 intact, 60 damaged, 0 wreck. 50 damage shows the damaged mesh,
        // and 100 damage shows the wreck and hides the damaged one.
        swap.m_meshes = new List<DestructibleMeshInfo>
        {
            new DestructibleMeshInfo { m_health = 0f, m_mesh = wreck },
            new DestructibleMeshInfo { m_health = 100f, m_mesh = intact },
            new DestructibleMeshInfo { m_health = 60f, m_mesh = damaged },
        };
        wall.SetActive(true);

        swap.OnImpact(0, 50f, Vector3.zero, Vector3.right, 1, false);
        Assert.False(intact.activeSelf);
        Assert.True(damaged.activeSelf);
        swap.OnImpact(0, 50f, Vector3.zero, Vector3.right, 1, false);
        Assert.True(wreck.activeSelf);
        Assert.False(damaged.activeSelf);
    }

    [Fact]
    public void AShotWallGetsADecalFacingTheHitWithinItsBoundsAndAnExplosionGetsOneEachSide()
    {
        GameObject decal = EngineHost.CreatePrefab("Crack", root => root.AddComponent<MeshRenderer>());
        StaticDecalEffectsAsset decals = (StaticDecalEffectsAsset)Resources.Load("Effects/EffectsStaticDecalContainer", typeof(StaticDecalEffectsAsset));
        decals.m_crakedEffects.Add(decal);
        GameObject wall = Inactive("Wall");
        // The box spans y 0 to 3 and z -2 to 2. A hit at z 9 still places its decal inside those
        // bounds, with the decal's up along the hit normal (x = 1).
        wall.transform.position = new Vector3(0f, 1.5f, 0f);
        wall.AddComponent<BoxCollider>().size = new Vector3(1f, 3f, 4f);
        StaticDecal walls = wall.AddComponent<StaticDecal>();
        walls.m_decalType = Enums.StaticDecalType.Cracked;
        DestructibleStatic target = wall.AddComponent<DestructibleStatic>();
        wall.SetActive(true);

        target.OnImpact(0, 10f, new Vector3(0.5f, 1f, 9f), Vector3.right, 1, false);
        Assert.Equal(1, wall.transform.childCount);
        Transform hit = wall.transform.GetChild(0);
        Assert.Equal(1f, hit.up.x, 3);
        Assert.InRange(hit.position.z, -2f, 2f);
        Assert.InRange(hit.position.y, 0f, 3f);

        // An explosion adds one decal on each side, for 3 in all. With m_canSpawnOnWall off, no
        // new decal appears.
        target.OnExplosionImpact(false);
        Assert.Equal(3, wall.transform.childCount);
        walls.m_canSpawnOnWall = false;
        target.OnImpact(0, 10f, Vector3.zero, Vector3.right, 1, false);
        Assert.Equal(3, wall.transform.childCount);
    }

    private static FractureGroup FracturedGroup(string name, out FracturedObject fractured)
    {
        GameObject go = Inactive(name);
        FractureGroup group = go.AddComponent<FractureGroup>();
        // The child is switched on before its parent, so both wake when the group activates.
        fractured = Inactive(name + "Object", go.transform).AddComponent<FracturedObject>();
        fractured.gameObject.SetActive(true);
        go.SetActive(true);
        return group;
    }

    private static TriggerWithDirection DirectionTrigger(string name, Enums.Direction direction)
    {
        GameObject go = Inactive(name);
        go.AddComponent<BoxCollider>();
        TriggerWithDirection trigger = go.AddComponent<TriggerWithDirection>();
        trigger.m_direction = direction;
        go.SetActive(true);
        return trigger;
    }

    private static DestructiblesGroup Group(string name, out DestructibleMeshSwap destructible)
    {
        GameObject go = Inactive(name);
        DestructiblesGroup group = go.AddComponent<DestructiblesGroup>();
        group.m_disableOnAwake = false;
        destructible = Destructible(name + "Item", Vector3.zero, new GameObject("I"), new GameObject("D"), new GameObject("W"), null, go.transform);
        destructible.m_healthBar = new GameObject("HealthBar");
        destructible.m_minimapIcon = new GameObject("MinimapIcon");
        go.SetActive(true);
        return group;
    }

    private static StageRunActions RunActionsStage(string name, GameObject toEnable)
    {
        GameObject go = Inactive(name);
        go.AddComponent<ActionEnableObject>().m_object = toEnable;
        StageRunActions stage = go.AddComponent<StageRunActions>();
        stage.m_isSubStage = true;
        stage.m_delayToCompletion = 0.1f;
        return stage;
    }

    private static Objective_HUD_Item HudItem()
    {
        GameObject go = Inactive("HudItem");
        GameObject text = new GameObject("Text");
        text.AddComponent<TextMesh>();
        Objective_HUD_Item item = go.AddComponent<Objective_HUD_Item>();
        item.m_text = text.AddComponent<LocalisedText>();
        item.m_tick = new GameObject("Tick").AddComponent<ScaleUpDown>();
        go.SetActive(true);
        return item;
    }

    private static DestructibleMeshSwap Destructible(string name, Vector3 position, GameObject intact, GameObject damaged, GameObject wreck, DestructibleExplosion explosion = null, Transform parent = null)
    {
        GameObject go = Inactive(name, parent);
        go.layer = LayerMask.NameToLayer("destructible");
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        DestructibleMeshSwap destructible = go.AddComponent<DestructibleMeshSwap>();
        destructible.m_loopingAudioSource = new GameObject("Loop").AddComponent<AudioSource>();
        destructible.m_singleAudioSource = new GameObject("Single").AddComponent<AudioSource>();
        // Thresholds out of order: 100 intact, 60 damaged, 0 wreck.
        destructible.m_meshes = new List<DestructibleMeshInfo>
        {
            new DestructibleMeshInfo { m_health = 0f, m_mesh = wreck },
            new DestructibleMeshInfo { m_health = 100f, m_mesh = intact },
            new DestructibleMeshInfo { m_health = 60f, m_mesh = damaged },
        };
        destructible.m_hasExplosionEffect = explosion != null;
        destructible.m_explosionEffect = explosion;
        go.SetActive(true);
        return destructible;
    }

    [Fact]
    public void TriggerFloorChangeGivesACharacterTheFootstepsOfItsFloor()
    {
        // Resource loading must finish before the footstep container is edited. The carpet clip is
        // injected so that a playing source shows the carpet floor was used.
        Assert.True(StepUntil(() => !ResourceLoadManager.IsCurrentlyLoadingResources(), 200));
        AudioClip carpet = AudioClip.Create("Carpet", 44100, 1, 44100, false, false);
        Resources.Load<AudioPlayer>("Audio/AudioPlayerContainer").m_maleAudio.m_footstepsRunCarpetAudioClips = new List<AudioClip> { carpet };
        GameObject floor = Inactive("CarpetFloor");
        floor.AddComponent<BoxCollider>().isTrigger = true;
        floor.AddComponent<TriggerFloorChange>().m_floorType = Enums.FloorType.Carpet;
        floor.SetActive(true);
        GameObject cop = Inactive("Cop");
        cop.tag = UtilsGame.m_playerTag;
        cop.AddComponent<Animator>();
        cop.AddComponent<Rigidbody>();
        cop.AddComponent<Health>();
        AudioSource steps = cop.AddComponent<AudioSource>();
        BaseCharacter character = cop.AddComponent<BaseCharacter>();
        character.m_visibleMesh = new GameObject("Mesh");
        character.m_capsuleCollider = cop.AddComponent<CapsuleCollider>();
        character.m_audioSourceVO = new GameObject("VO").AddComponent<AudioSource>();
        cop.SetActive(true);
        EngineHost.StepSeconds(0.3f);

        // Before entering the carpet trigger, a footstep plays nothing. After entering, it plays.
        cop.SendMessage("PlayFootstepAudio");
        Assert.False(steps.isPlaying);

        EngineHost.SendTriggerEnter(floor, character.m_capsuleCollider);
        cop.SendMessage("PlayFootstepAudio");
        Assert.True(steps.isPlaying);
    }
}
