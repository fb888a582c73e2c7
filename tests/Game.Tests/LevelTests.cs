using System.Collections.Generic;
using Poly2Tri;
using UnityEngine;
using Xunit;

public class LevelTests : TestWorld
{
    [Fact]
    public void P2TTriangulatesAPolygonIntoTrianglesCoveringItsArea()
    {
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
            area += System.Math.Abs((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y)) / 2;
        }
        Assert.Equal(20, area, 6);
    }

    [Fact]
    public void DestructibleSwapsToTheMostDamagedMeshItsHealthReachesThenIsDestroyed()
    {
        GameObject intact = new GameObject("Intact"), damaged = new GameObject("Damaged"), wreck = new GameObject("Wreck");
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

        one.ApplyDamage(0, 100f, Vector3.zero, Vector3.up, false);
        Assert.Equal(0, destroyed);
        Assert.Equal(100f, group.GetCurrentGroupHealth());
        two.ApplyDamage(0, 100f, Vector3.zero, Vector3.up, false);
        Assert.Equal(1, destroyed);
    }

    private static StageListenToInputMessage ListenStage(string name, Enums.InputMessageID message)
    {
        GameObject go = Inactive(name);
        StageListenToInputMessage stage = go.AddComponent<StageListenToInputMessage>();
        stage.m_isSubStage = true;
        stage.m_messageID = message;
        go.SetActive(true);
        return stage;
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
}
