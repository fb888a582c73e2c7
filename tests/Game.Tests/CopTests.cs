using UnityEngine;
using Xunit;
using static SceneBuilders;

/// <summary>
/// The cops of a level: spawning with their HUD panels, moving and aiming, shooting, melee,
/// switching and calling the partner, pickups, revive and the retry menu.
/// </summary>
public class CopTests : TestWorld
{
    private PlayerManager m_manager;
    private GameObject m_retryMenu;
    private Camera_SmoothFollow m_camera;

    /// <summary>
    /// The two-cop level (SceneBuilders.StartCopLevel), keeping its manager, retry menu and camera.
    /// </summary>
    private void StartLevel(System.Action addToScene = null)
    {
        // Whatever addToScene creates is part of the level from the start, so enemy spawn points
        // set up there have spawned when this returns.
        m_manager = StartCopLevel(addToScene);
        m_retryMenu = m_manager.m_retryMenu;
        m_camera = m_manager.m_cameraScript;
    }

    /// <summary>
    /// Returns the first cop with the ID, or null when none has it.
    /// </summary>
    private PlayerWithGun Cop(Enums.CharacterID id)
    {
        foreach (PlayerWithGun cop in Object.FindObjectsOfType<PlayerWithGun>())
        {
            if (cop.ID == id)
            {
                return cop;
            }
        }
        return null;
    }

    [Fact]
    public void ALevelSpawnsBothCopsSelectsTheFirstAndShowsItsHud()
    {
        StartLevel();

        PlayerWithGun first = Cop(Enums.CharacterID.One);
        PlayerWithGun second = Cop(Enums.CharacterID.Two);
        Assert.NotNull(first);
        Assert.NotNull(second);
        // The partner spawns 3 units along x from the first cop, which the distance examples below
        // start from.
        Assert.Equal(new Vector3(3f, 0f, 0f), second.Position);
        Assert.True(first.IsSelected);
        Assert.False(second.IsSelected);
        Assert.Equal(2, Object.FindObjectsOfType<MenuItemHUDCharacter>().Length);
        // The pistol starts full at 14 rounds; later tests count down from 14.
        Assert.Equal("14 / 14", m_manager.GetCharacterAmmoString(Enums.CharacterID.One));
    }

    private static T Pickup<T>(string name, System.Action<T> setUp) where T : BasePickup
    {
        // The pickup is a child named "Pickup" under a parent of the given name, and stays
        // inactive until setUp has filled its fields.
        GameObject pickupObject = Inactive("Pickup", new GameObject(name).transform);
        pickupObject.AddComponent<BoxCollider>().isTrigger = true;
        T pickup = pickupObject.AddComponent<T>();
        // The Animator is added before setUp so setUp can fetch it with GetComponent.
        pickupObject.AddComponent<Animator>();
        setUp(pickup);
        pickupObject.SetActive(true);
        return pickup;
    }

    private static Collider BodyOf(PlayerWithGun cop)
    {
        // Pickups and triggers here react to the cop's CapsuleCollider as his body.
        return cop.GetComponent<CapsuleCollider>();
    }

    [Fact]
    public void ChangeCopButtonSelectsThePartnerAndTheCameraFollowsIt()
    {
        StartLevel();
        PlayerWithGun first = Cop(Enums.CharacterID.One);
        PlayerWithGun second = Cop(Enums.CharacterID.Two);

        // Held for a single frame, then two more frames for the camera target to catch up.
        EngineHost.SetButton("ChangeCop", true);
        EngineHost.Step();
        EngineHost.SetButton("ChangeCop", false);
        EngineHost.Step(2);

        Assert.True(second.IsSelected);
        Assert.False(first.IsSelected);
        // The camera target sits at the selected cop's position plus m_cameraOffset, compared to 3
        // decimals.
        Assert.Equal(second.Position.x + m_manager.m_cameraOffset.x, m_manager.m_cameraTarget.position.x, 3);
    }

    [Fact]
    public void WalkingOverTheSameWeaponRefillsWithTheAmmoItWasDroppedWith()
    {
        StartLevel();
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        cop.CurrentWeapon.Ammo = 4;

        WeaponPickup pickup = Pickup<WeaponPickup>("DroppedPistol", p =>
        {
            p.m_weaponType = Enums.WeaponTypes.Pistol;
            p.m_animator = p.GetComponent<Animator>();
            p.m_meshRenderers.Add(p.gameObject.AddComponent<MeshRenderer>());
        });
        // Same weapon type as held, so the 5 rounds are added to the 4 left: 4 + 5 = 9.
        pickup.Ammo = 5;
        EngineHost.SendTriggerEnter(pickup.gameObject, BodyOf(cop));

        Assert.Equal(9, cop.CurrentWeapon.Ammo);
    }

    [Fact]
    public void HealthPacksHealOnlyAHurtCopAndNeverAboveFull()
    {
        StartLevel();
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        float full = cop.InitialHealth;

        HealthPickup unused = Pickup<HealthPickup>("Pack", p =>
        {
            p.m_healthPickupType = Enums.HealthPickupTypes.HealthPack;
            p.m_animator = p.GetComponent<Animator>();
            p.m_meshRenderers.Add(p.gameObject.AddComponent<MeshRenderer>());
        });
        unused.Health = 50f;
        EngineHost.SendTriggerEnter(unused.gameObject, BodyOf(cop));
        EngineHost.Step();
        // At full health the pack is not taken and still exists a frame later.
        Assert.True(unused != null);

        // 30 damage, then a 50 pack: healing stops at full instead of reaching full + 20.
        cop.ApplyDamage(false, null, 30f, cop.Position);
        Assert.Equal(full - 30f, cop.Health);
        EngineHost.SendTriggerEnter(unused.gameObject, BodyOf(cop));
        Assert.Equal(full, cop.Health);
        // A used pack is destroyed within 20 frames.
        StepUntil(() => unused == null, 20);
        Assert.True(unused == null);
    }

    [Fact]
    public void AGrenadeKillsOutrightAndAFallenCopHandsControlToHisPartner()
    {
        StartLevel();
        PlayerWithGun first = Cop(Enums.CharacterID.One);
        PlayerWithGun second = Cop(Enums.CharacterID.Two);

        // With the grenade flag, even 1 damage kills outright.
        first.ApplyDamage(true, null, 1f, first.Position);

        Assert.True(first.IsDead);
        Assert.True(first.HasDiedByGrenade);
        Assert.True(StepUntil(() => second.IsSelected, 30));
        // The retry menu stays closed while one cop is still alive.
        Assert.False(m_retryMenu.activeSelf);
    }

    [Fact]
    public void ACopWhoDiesDropsHisWeaponAndTheRetryMenuOpensWhenBothAreDown()
    {
        StartLevel();
        // Registering the pistol's ground prefab lets the fallen cop's weapon be dropped as a
        // pickup.
        GameObject groundPistol = EngineHost.CreatePrefab("GroundPistol", root =>
        {
            GameObject pickupObject = Child(root, "Pickup");
            WeaponPickup pickup = pickupObject.AddComponent<WeaponPickup>();
            pickup.m_weaponType = Enums.WeaponTypes.Pistol;
            pickup.m_animator = pickupObject.AddComponent<Animator>();
            pickup.m_meshRenderers.Add(pickupObject.AddComponent<MeshRenderer>());
        });
        WeaponDamage pistol;
        UtilsWeapon.GetWeponDamage(out pistol, Enums.WeaponTypes.Pistol);
        pistol.m_groundMesh = groundPistol;
        PlayerWithGun first = Cop(Enums.CharacterID.One);
        PlayerWithGun second = Cop(Enums.CharacterID.Two);

        first.ApplyDamage(false, null, 1000f, first.Position);
        // The drop follows the Dead animation state, which is forced here.
        first.GetComponent<Animator>().Play("Base Layer.Dead");
        Assert.True(StepUntil(() => Object.FindObjectOfType<WeaponPickup>() != null, 10));
        // The weapon is dropped with the ammo it held, the full 14.
        Assert.Equal(14, Object.FindObjectOfType<WeaponPickup>().Ammo);

        second.ApplyDamage(false, null, 1000f, second.Position);
        // Right after his partner falls, the survivor takes no lethal damage; 2.5 s later the same
        // hit kills him.
        Assert.False(second.IsDead);
        EngineHost.StepSeconds(2.5f);
        second.ApplyDamage(false, null, 1000f, second.Position);
        Assert.True(second.IsDead);
        Assert.False(m_retryMenu.activeSelf);
        // The retry menu opens some frames after both are down, not on the killing hit.
        Assert.True(StepUntil(() => m_retryMenu.activeSelf, 100));
    }

    [Fact]
    public void WalkingIntoTheDownedPartnerWithASurvivorPackRevivesHimWithThePacksHealth()
    {
        StartLevel();
        PlayerWithGun first = Cop(Enums.CharacterID.One);
        PlayerWithGun second = Cop(Enums.CharacterID.Two);
        HealthPickup pack = Pickup<HealthPickup>("SurvivorPack", p =>
        {
            p.m_healthPickupType = Enums.HealthPickupTypes.SurvivorPack;
            p.m_animator = p.GetComponent<Animator>();
            p.m_meshRenderers.Add(p.gameObject.AddComponent<MeshRenderer>());
        });
        pack.Health = 60f;
        // The first cop picks up the survivor pack and carries it.
        EngineHost.SendTriggerEnter(pack.gameObject, BodyOf(first));
        second.ApplyDamage(false, null, 1000f, second.Position);
        second.transform.position = first.Position + new Vector3(1f, 0f, 0f);

        // The downed partner's body entering the first cop's trigger is what revives him.
        EngineHost.SendTriggerEnter(first.gameObject, BodyOf(second));

        Assert.False(second.IsDead);
        Assert.Equal(60f, second.Health);
        // The revived cop's health and InitialHealth both become the pack's 60.
        Assert.Equal(60f, second.InitialHealth);
    }

    [Fact]
    public void TheSelectedCopRunsByKeysAimsByMouseAndPadAndTheCameraRotatesAndZooms()
    {
        StartLevel();
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        Transform target = m_manager.m_cameraTarget;
        Camera camera = m_camera.GetComponent<Camera>();
        // A camera under the target, 20 units above, looking straight down, so the mouse maps onto
        // the ground plane.
        camera.transform.parent = target;
        camera.transform.position = cop.Position + new Vector3(0f, 20f, 0f);
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        camera.orthographicSize = 8f;

        EngineHost.SetAxis("Vertical_Move", 1f);
        EngineHost.MousePosition = new Vector3(1280f, 360f, 0f);
        EngineHost.SetAxis("RotateCamera", 1f);
        EngineHost.SetAxis("Mouse ScrollWheel", -1f);
        EngineHost.Step(3);

        Assert.True(cop.GetComponent<Animator>().GetFloat(BaseCharacter.m_speedVar) > 0f);
        // The mouse aim puts the target more than 2 units to the +x side of the cop.
        Assert.True(cop.m_weaponHandler.GetTarget().x > cop.Position.x + 2f);
        Assert.True(target.eulerAngles.y > 0f);
        // A negative scroll zooms out as far as m_maxZoom allows.
        Assert.Equal(m_camera.m_maxZoom, camera.orthographicSize);

        EngineHost.SetAxis("Vertical_Move", 0f);
        EngineHost.SetAxis("RotateCamera", 0f);
        EngineHost.SetAxis("Mouse ScrollWheel", 0f);
        // Controller input is switched on through the saved setting and a joystick name.
        SaveLoad.SaveUsingController(true);
        EngineHost.SetJoystickNames("Xbox Controller");
        EngineHost.SetAxis("XBOX_AimVertical", 1f);
        EngineHost.StepSeconds(1.1f);
        Vector3 aim = cop.m_weaponHandler.GetTarget() - cop.Position;
        Assert.Equal(0f, cop.GetComponent<Animator>().GetFloat(BaseCharacter.m_speedVar));
        // On the pad, the reticle sits m_mobileReticleDistance from the cop in the ground plane.
        Assert.Equal(cop.m_mobileReticleDistance, new Vector3(aim.x, 0f, aim.z).magnitude, 2);
        // With the pad the cop faces along the camera target's yaw.
        Assert.Equal(target.eulerAngles.y, cop.transform.eulerAngles.y, 3);
    }

    /// <summary>
    /// A scene's enemy spawn point that spawns on awake, unarmed so it never shoots back.
    /// </summary>
    private static EnemySpawnPoint EnemyPoint(Vector3 position)
    {
        // Every call replaces the prefab shared by all Vilan_Fat spawn points.
        UtilsGame.GetEnemyInfo(Enums.EnemyTypes.Vilan_Fat).m_prefab = EnemyPrefab<EnemyAI>("Enemy");
        GameObject go = Inactive("EnemyPoint");
        go.transform.position = position;
        EnemySpawnPoint point = go.AddComponent<EnemySpawnPoint>();
        point.m_enemyType = Enums.EnemyTypes.Vilan_Fat;
        point.m_spawnOnAwake = true;
        point.m_wayPoints.Add(go.transform);
        go.SetActive(true);
        return point;
    }

    /// <summary>
    /// The camera looks straight down on the selected cop and the mouse sits over the point.
    /// </summary>
    private void MouseOver(Vector3 point)
    {
        Camera camera = m_camera.GetComponent<Camera>();
        camera.transform.parent = m_manager.m_cameraTarget;
        camera.transform.position = m_manager.m_cameraTarget.position + new Vector3(0f, 20f, 0f);
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        // Flattened to the ground before projecting, so the cursor lies over the point's foot.
        point.y = 0f;
        EngineHost.MousePosition = camera.WorldToScreenPoint(point);
    }

    /// <summary>
    /// Down for one frame and up for one frame, so each call counts as a single press.
    /// </summary>
    private static void Press(string button)
    {
        EngineHost.SetButton(button, true);
        EngineHost.Step();
        EngineHost.SetButton(button, false);
        EngineHost.Step();
    }

    [Fact]
    public void FiringAtAnEnemyInTheLineOfFireSpendsAmmoAndWoundsIt()
    {
        EnemySpawnPoint point = null;
        StartLevel(() => point = EnemyPoint(new Vector3(0f, 0f, 8f)));
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        EnemyAI enemy = point.GetEnemyReference();
        MouseOver(enemy.Position);
        // Two frames let the aim settle on the enemy before the check.
        EngineHost.Step(2);
        Assert.True(cop.m_weaponHandler.IsOnEnemyTarget());

        Press("Fire");

        // One shot spends one round: 14 becomes 13.
        Assert.Equal(13, cop.CurrentWeapon.Ammo);
        Assert.True(enemy.Health < enemy.InitialHealth);
    }

    private static WeaponPickup GroundWeapon(Enums.WeaponTypes type)
    {
        // Set inside the build callback, so the returned component belongs to the prefab; callers
        // instantiate its parent to get a scene copy.
        WeaponPickup pickup = null;
        GameObject prefab = EngineHost.CreatePrefab("Ground" + type, root =>
        {
            GameObject pickupObject = Child(root, "Pickup");
            pickupObject.AddComponent<BoxCollider>().isTrigger = true;
            pickup = pickupObject.AddComponent<WeaponPickup>();
            pickup.m_weaponType = type;
            pickup.m_animator = pickupObject.AddComponent<Animator>();
            pickup.m_meshRenderers.Add(pickupObject.AddComponent<MeshRenderer>());
        });
        WeaponDamage damage;
        UtilsWeapon.GetWeponDamage(out damage, type);
        damage.m_groundMesh = prefab;
        return pickup;
    }

    [Fact]
    public void PickingUpAnotherWeaponSwapsToItWithItsAmmoAndDropsTheOldOneWithWhatWasLeft()
    {
        StartLevel();
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        // Registered so the old pistol can be dropped when the launcher is taken.
        GroundWeapon(Enums.WeaponTypes.Pistol);
        GameObject launcherObject = (GameObject)Object.Instantiate(GroundWeapon(Enums.WeaponTypes.GrenadeLauncher).transform.parent.gameObject);
        WeaponPickup launcher = launcherObject.GetComponentInChildren<WeaponPickup>();
        launcher.Ammo = 3;
        cop.CurrentWeapon.Ammo = 5;

        EngineHost.SendTriggerEnter(launcher.gameObject, BodyOf(cop));
        // Entering the trigger alone does not swap; the Pickup button does.
        Press("Pickup");

        Assert.Equal(Enums.WeaponTypes.GrenadeLauncher, cop.GetCurrentWeaponType());
        Assert.Equal(3, cop.CurrentWeapon.Ammo);
        Assert.True(launcherObject == null);
        // The one pickup left is the dropped pistol, carrying the 5 rounds that were left.
        WeaponPickup dropped = Object.FindObjectOfType<WeaponPickup>();
        Assert.Equal(Enums.WeaponTypes.Pistol, dropped.m_weaponType);
        Assert.Equal(5, dropped.Ammo);
    }

    [Fact]
    public void TheLauncherFiresAGrenadeThatKillsTheEnemyItHitsOutright()
    {
        EnemySpawnPoint point = null;
        StartLevel(() => point = EnemyPoint(new Vector3(0f, 0f, 8f)));
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        EnemyAI enemy = point.GetEnemyReference();
        WeaponDamage launcher;
        UtilsWeapon.GetWeponDamage(out launcher, Enums.WeaponTypes.GrenadeLauncher);
        // The grenade prefab needs a collider, a Rigidbody and a Bullet to fly and hit.
        launcher.m_bulletInfo.m_bulletModel = EngineHost.CreatePrefab("Grenade", root =>
        {
            root.AddComponent<SphereCollider>();
            root.AddComponent<Rigidbody>();
            root.AddComponent<Bullet>();
        });
        cop.SetWeapon(Enums.WeaponTypes.GrenadeLauncher);
        int ammo = cop.CurrentWeapon.Ammo;
        MouseOver(enemy.Position);
        EngineHost.Step(2);

        Press("Fire");
        Bullet grenade = Object.FindObjectOfType<Bullet>();
        Assert.NotNull(grenade);
        Assert.Equal(ammo - 1, cop.CurrentWeapon.Ammo);
        // The hit is sent directly rather than waiting for the flight.
        EngineHost.SendCollisionEnter(grenade.gameObject, enemy.gameObject);
        EngineHost.Step();

        Assert.True(enemy.IsDead);
        // The grenade is destroyed on impact.
        Assert.True(grenade == null);
    }

    [Fact]
    public void MeleeKnocksDownTheEnemyInTheAimAndASecondStrikeArrestsIt()
    {
        EnemySpawnPoint point = null;
        StartLevel(() => point = EnemyPoint(new Vector3(0f, 0f, -1.5f)));
        EnemyAI enemy = point.GetEnemyReference();
        float health = enemy.Health;
        MouseOver(enemy.Position);
        // The cop starts facing +z while the enemy stands at -z, so the aim has to turn him first.
        Assert.True(Cop(Enums.CharacterID.One).transform.forward == Vector3.forward);

        // Half a second for the cop to turn toward the mouse.
        EngineHost.StepSeconds(0.5f);
        Press("MeleeAttack");
        Assert.True(enemy.GetComponent<Animator>().GetBool("KnockDown"));
        Assert.False(enemy.IsArrested);
        // The first strike only knocks down and deals no damage.
        Assert.Equal(health, enemy.Health);

        EngineHost.StepSeconds(0.5f);
        Press("MeleeAttack");
        Assert.True(enemy.IsArrested);
        // The second strike on a downed enemy arrests him, and an arrested enemy counts as dead.
        Assert.True(enemy.IsDead);
    }

    [Fact]
    public void AStandingEnemyWhomOneStrikeWouldFinishSurrendersAndIsArrestedAtOnce()
    {
        EnemySpawnPoint point = null;
        StartLevel(() => point = EnemyPoint(new Vector3(0f, 0f, 1.5f)));
        EnemyAI enemy = point.GetEnemyReference();
        MeleeDamageInfo melee;
        UtilsWeapon.GetMeleeDamage(out melee);
        // Leaves exactly one level-1 melee hit of health, such as 20 left from 100 when melee
        // deals 20.
        enemy.ApplyDamage(false, null, enemy.Health - melee.m_damage.GetValueForLevel(1), enemy.Position);
        MouseOver(enemy.Position);
        EngineHost.StepSeconds(0.5f);

        Press("MeleeAttack");

        Assert.True(enemy.IsArrested);
        Assert.True(enemy.IsDead);
    }

    /// <summary>
    /// A stage destructible as EnemyTests builds one: two meshes, intact at 100 health.
    /// </summary>
    private static DestructibleMeshSwap StageDestructible(Vector3 position)
    {
        GameObject go = Inactive("Crate");
        go.transform.position = position;
        go.layer = CollisionLayer.m_destructible;
        go.AddComponent<BoxCollider>();
        DestructibleMeshSwap destructible = go.AddComponent<DestructibleMeshSwap>();
        destructible.m_loopingAudioSource = new GameObject("Loop").AddComponent<AudioSource>();
        destructible.m_singleAudioSource = new GameObject("Single").AddComponent<AudioSource>();
        destructible.m_healthBar = new GameObject("HealthBar");
        destructible.m_minimapIcon = new GameObject("MinimapIcon");
        destructible.m_meshes = new System.Collections.Generic.List<DestructibleMeshInfo>
        {
            new DestructibleMeshInfo { m_health = 0f, m_mesh = new GameObject("Wreck") },
            new DestructibleMeshInfo { m_health = 100f, m_mesh = new GameObject("Intact") },
        };
        go.SetActive(true);
        // Flagged only after activation has run the component's Awake.
        destructible.IsStageDestructible = true;
        return destructible;
    }

    [Fact]
    public void ThePartnerCalledToAStageDestructibleRunsThereAndShootsIt()
    {
        StartLevel(() =>
        {
            GameObject floor = new GameObject("Floor");
            floor.layer = LayerMask.NameToLayer("floor");
            // A 100 by 100 floor on the floor layer spans every point the partner is sent to.
            floor.AddComponent<BoxCollider>().size = new Vector3(100f, 0.1f, 100f);
        });
        PlayerWithGun partner = Cop(Enums.CharacterID.Two);
        DestructibleMeshSwap crate = StageDestructible(new Vector3(6f, 0f, 6f));
        float health = crate.CurrentHealth;
        MouseOver(crate.transform.position);

        bool arrived = false;
        partner.AddAIReachedDestinationDelegate(() => arrived = true);
        Press("Call_Cop");
        Assert.True(m_manager.m_copIndicatorAI.activeSelf);
        Assert.True(StepUntil(() => arrived, 300));
        // Within 0.5 of the crate in the ground plane; the height is ignored.
        Assert.True(Vector3.Distance(new Vector3(6f, partner.Position.y, 6f), partner.Position) < 0.5f);

        Assert.True(StepUntil(() => crate.CurrentHealth < health, 60));
        // Hitting the crate spends the partner's own ammo.
        Assert.True(partner.CurrentWeapon.Ammo < partner.CurrentWeapon.MaxAmmo);
    }

    [Fact]
    public void AnAIUnderFireCallsForHelpOnlyFromALivingPartner()
    {
        StartLevel();
        PlayerWithGun first = Cop(Enums.CharacterID.One);
        PlayerWithGun second = Cop(Enums.CharacterID.Two);
        // The private handler is read by reflection; it returns whether the partner answered the
        // call for help.
        System.Reflection.FieldInfo underFire = typeof(PlayerWithGun).GetField("m_onUnderFireEvent",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        PlayerWithGun.OnUnderFire handler = (PlayerWithGun.OnUnderFire)underFire.GetValue(second);
        // 20 units apart, yet he still answers while alive.
        first.transform.position = second.Position + new Vector3(20f, 0f, 0f);

        Assert.True(handler(second));
        first.ApplyDamage(true, null, 1f, first.Position);
        Assert.False(handler(second));
    }

    [Fact]
    public void LockOnTargetsTheNearEnemyAndKeepsTheAimOnIt()
    {
        EnemySpawnPoint point = null;
        StartLevel(() => point = EnemyPoint(new Vector3(2f, 0f, 3f)));
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        EnemyAI enemy = point.GetEnemyReference();
        // The lock-on sphere is widened to 10 so every enemy in the test is in range.
        cop.m_touchTarget.GetComponent<SphereCollider>().radius = 10f;
        // One second for the spawned enemies to settle before locking on.
        EngineHost.StepSeconds(1f);

        Press("LockOnTarget");

        Assert.Equal(enemy.Position, cop.m_touchTarget.GetTargetPosition());
        Assert.True(cop.m_weaponHandler.IsOnEnemyTarget());
    }

    [Fact]
    public void LockOnCyclesBetweenTheTwoNearEnemiesOnEachPress()
    {
        EnemySpawnPoint near = null;
        EnemySpawnPoint far = null;
        StartLevel(() =>
        {
            near = EnemyPoint(new Vector3(2f, 0f, 3f));
            // Near is about 3.6 from the cop and far is 5, so the first press picks near and each
            // later press alternates.
            far = EnemyPoint(new Vector3(-3f, 0f, 4f));
        });
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        cop.m_touchTarget.GetComponent<SphereCollider>().radius = 10f;
        EngineHost.StepSeconds(1f);

        Press("LockOnTarget");
        Assert.Equal(near.GetEnemyReference().Position, cop.m_touchTarget.GetTargetPosition());
        Press("LockOnTarget");
        Assert.Equal(far.GetEnemyReference().Position, cop.m_touchTarget.GetTargetPosition());
        Press("LockOnTarget");
        Assert.Equal(near.GetEnemyReference().Position, cop.m_touchTarget.GetTargetPosition());
    }

    /// <summary>
    /// A civilian as a scene holds one: on the civilian layer, its body standing on the floor.
    /// </summary>
    private static CivilianAI Civilian(Vector3 position)
    {
        GameObject go = Inactive("Civilian");
        go.transform.position = position;
        go.layer = CollisionLayer.m_civilian;
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Health>();
        // The nav agent lives on its own object, wired through m_navmeshController.
        GameObject nav = Inactive("CivilianNav");
        nav.transform.position = position;
        nav.AddComponent<NavMeshAgent>();
        CivilianAI civilian = go.AddComponent<CivilianAI>();
        civilian.m_navmeshController = nav.AddComponent<NavmeshController>();
        civilian.m_audioSourceVO = go.AddComponent<AudioSource>();
        civilian.m_capsuleCollider = go.AddComponent<CapsuleCollider>();
        // Centred 1 unit up so the capsule stands on the ground instead of half below it.
        civilian.m_capsuleCollider.center = new Vector3(0f, 1f, 0f);
        civilian.m_visibleMesh = go;
        nav.SetActive(true);
        go.SetActive(true);
        return civilian;
    }

    private static Door HingedDoor(Vector3 position)
    {
        GameObject go = Inactive("Door");
        go.transform.position = position;
        go.layer = CollisionLayer.m_door;
        go.AddComponent<HingeJoint>();
        go.AddComponent<BoxCollider>().size = new Vector3(2f, 4f, 0.2f);
        Door door = go.AddComponent<Door>();
        door.m_meshes = new System.Collections.Generic.List<DestructibleMeshInfo> { new DestructibleMeshInfo { m_health = 100f, m_mesh = new GameObject("Whole") } };
        go.SetActive(true);
        return door;
    }

    [Fact]
    public void ABulletHurtsOnlyTheFirstOfACivilianADestructibleAndADoorAlongTheLineOfFire()
    {
        StartLevel();
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        CivilianAI civilian = Civilian(new Vector3(0f, 0f, 4f));
        DestructibleMeshSwap crate = StageDestructible(new Vector3(0f, 0f, 7f));
        // Tagged and 4 tall so the line of fire hits it as a destructible.
        crate.tag = UtilsGame.m_destructibleTag;
        crate.GetComponent<BoxCollider>().size = new Vector3(1f, 4f, 1f);
        Door door = HingedDoor(new Vector3(0f, 0f, 10f));
        float crateHealth = crate.CurrentHealth;
        float doorHealth = door.Health;
        MouseOver(new Vector3(0f, 0f, 12f));
        EngineHost.Step(2);

        Press("Fire");
        Assert.True(civilian.Health < civilian.InitialHealth);
        // The civilian at z 4 takes the shot; the crate at z 7 behind him is untouched.
        Assert.Equal(crateHealth, crate.CurrentHealth);

        civilian.gameObject.SetActive(false);
        // The nearer target is removed and a second passes between shots, so the next one reaches
        // the next target.
        EngineHost.StepSeconds(1f);
        Press("Fire");
        Assert.True(crate.CurrentHealth < crateHealth);
        // The crate stops the shot before the door at z 10.
        Assert.Equal(doorHealth, door.Health);

        crate.gameObject.SetActive(false);
        EngineHost.StepSeconds(1f);
        Press("Fire");
        Assert.True(door.Health < doorHealth);
    }

    [Fact]
    public void ThePartnerCalledToAPointFightsTheEnemyHeSeesWhenHeArrives()
    {
        EnemySpawnPoint point = null;
        StartLevel(() =>
        {
            GameObject floor = new GameObject("Floor");
            floor.layer = LayerMask.NameToLayer("floor");
            floor.AddComponent<BoxCollider>().size = new Vector3(100f, 0.1f, 100f);
            point = EnemyPoint(new Vector3(3f, 0f, 22f));
        });
        PlayerWithGun partner = Cop(Enums.CharacterID.Two);
        EnemyAI enemy = point.GetEnemyReference();
        MouseOver(new Vector3(3f, 0f, 10f));
        bool arrived = false;
        partner.AddAIReachedDestinationDelegate(() => arrived = true);

        Press("Call_Cop");
        Assert.True(StepUntil(() => arrived, 300));
        Assert.Equal(enemy.InitialHealth, enemy.Health);

        Assert.True(StepUntil(() => enemy.Health < enemy.InitialHealth, 120));
        Assert.Same(enemy, partner.m_vision.GetTarget());
    }

    [Fact]
    public void FiringEjectsACartridgeFromTheMuzzleThatSettlesOnWhatItTouches()
    {
        WeaponDamage pistol;
        UtilsWeapon.GetWeponDamage(out pistol, Enums.WeaponTypes.Pistol);
        pistol.m_cartrige = EngineHost.CreatePrefab("Cartridge", root =>
        {
            root.AddComponent<Rigidbody>();
            root.AddComponent<BoxCollider>();
            root.AddComponent<Cartridge>();
            root.AddComponent<DeativatePoolItemAfterTime>();
        });
        StartLevel();
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        Assert.Null(Object.FindObjectOfType<Cartridge>());
        MouseOver(cop.Position + new Vector3(0f, 0f, 5f));
        EngineHost.Step();

        Press("Fire");
        Cartridge cartridge = Object.FindObjectOfType<Cartridge>();
        Assert.NotNull(cartridge);
        Assert.Equal(cop.CurrentWeapon.m_shootingPoint.position, cartridge.transform.position);
        Assert.True(cartridge.GetComponent<Collider>().isTrigger);

        EngineHost.SendTriggerEnter(cartridge.gameObject, BodyOf(cop));
        Assert.False(cartridge.GetComponent<Rigidbody>().useGravity);
        Assert.False(cartridge.GetComponent<Collider>().enabled);
    }

    private static GameObject Wall(Vector3 position)
    {
        GameObject wall = new GameObject("Wall");
        wall.transform.position = position;
        // A 3 wide, 4 tall, 0.2 thick slab on the wall layer.
        wall.layer = CollisionLayer.m_wall;
        wall.AddComponent<BoxCollider>().size = new Vector3(3f, 4f, 0.2f);
        return wall;
    }

    [Fact]
    public void LockOnPassesOverANearerEnemyBehindAWallAndDropsATargetThatDies()
    {
        EnemySpawnPoint walled = null;
        EnemySpawnPoint open = null;
        StartLevel(() =>
        {
            walled = EnemyPoint(new Vector3(0f, 0f, 3f));
            open = EnemyPoint(new Vector3(4f, 0f, 3f));
            // The wall at z 1.5 stands between the cop and the nearer enemy, 3 away; the open one
            // is 5 away.
            Wall(new Vector3(0f, 0f, 1.5f));
        });
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        cop.m_touchTarget.GetComponent<SphereCollider>().radius = 10f;
        EngineHost.StepSeconds(1f);

        Press("LockOnTarget");
        EnemyAI target = open.GetEnemyReference();
        Assert.Equal(target.Position, cop.m_touchTarget.GetTargetPosition());

        target.ApplyDamage(true, null, 1f, target.Position);
        EngineHost.Step();
        Assert.False(cop.m_touchTarget.HasTarget());
        // One frame after the target dies the lock clears and the position reads InvalidPosition.
        Assert.Equal(PlayerTouchTarget.InvalidPosition, cop.m_touchTarget.GetTargetPosition());
    }

    [Fact]
    public void AWallStopsAShotButADestructibleLetsItOnToTheEnemyBehind()
    {
        EnemySpawnPoint behindWall = null;
        EnemySpawnPoint behindCrate = null;
        StartLevel(() =>
        {
            behindWall = EnemyPoint(new Vector3(0f, 0f, 8f));
            behindCrate = EnemyPoint(new Vector3(-8f, 0f, 0f));
        });
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        Wall(new Vector3(0f, 0f, 4f));
        DestructibleMeshSwap crate = StageDestructible(new Vector3(-4f, 0f, 0f));
        crate.tag = UtilsGame.m_destructibleTag;
        crate.GetComponent<BoxCollider>().size = new Vector3(1f, 4f, 1f);
        EnemyAI walled = behindWall.GetEnemyReference();
        EnemyAI covered = behindCrate.GetEnemyReference();

        MouseOver(walled.Position);
        EngineHost.Step(2);
        Press("Fire");
        // The wall stops the shot, but the round is still spent.
        Assert.Equal(13, cop.CurrentWeapon.Ammo);
        Assert.Equal(walled.InitialHealth, walled.Health);

        float crateHealth = crate.CurrentHealth;
        MouseOver(covered.Position);
        EngineHost.StepSeconds(1f);
        Press("Fire");
        Assert.True(crate.CurrentHealth < crateHealth);
        // The crate takes damage and the shot goes on to the enemy behind it.
        Assert.True(covered.Health < covered.InitialHealth);
    }

    [Fact]
    public void ALandedCartridgeGoesBackToItsPoolAndFallsAgainWhenEjectedNextTime()
    {
        WeaponDamage pistol;
        UtilsWeapon.GetWeponDamage(out pistol, Enums.WeaponTypes.Pistol);
        pistol.m_cartrige = EngineHost.CreatePrefab("Cartridge", root =>
        {
            root.AddComponent<Rigidbody>();
            root.AddComponent<BoxCollider>();
            root.AddComponent<Cartridge>();
            root.AddComponent<DeativatePoolItemAfterTime>();
        });
        StartLevel();
        PlayerWithGun cop = Cop(Enums.CharacterID.One);
        MouseOver(cop.Position + new Vector3(0f, 0f, 5f));
        EngineHost.Step();
        Press("Fire");
        Cartridge landed = Object.FindObjectOfType<Cartridge>();
        EngineHost.SendTriggerEnter(landed.gameObject, BodyOf(cop));

        EngineHost.StepSeconds(1.1f);
        Assert.Null(Object.FindObjectOfType<Cartridge>());
        Press("Fire");

        Cartridge again = Object.FindObjectOfType<Cartridge>();
        Assert.Same(landed, again);
        Assert.True(again.GetComponent<Rigidbody>().useGravity);
        Assert.True(again.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void AShotHurtsANearEnemyMoreThanAFarOne()
    {
        EnemySpawnPoint nearPoint = null;
        EnemySpawnPoint farPoint = null;
        StartLevel(() =>
        {
            nearPoint = EnemyPoint(new Vector3(0f, 0f, 4f));
            // Near is 4 from the cop and far is 16, so only the distance differs.
            farPoint = EnemyPoint(new Vector3(0f, 0f, -16f));
        });
        EnemyAI near = nearPoint.GetEnemyReference();
        EnemyAI far = farPoint.GetEnemyReference();

        MouseOver(near.Position);
        EngineHost.Step(2);
        Press("Fire");
        MouseOver(far.Position);
        EngineHost.StepSeconds(1f);
        Press("Fire");

        float nearDamage = near.InitialHealth - near.Health;
        float farDamage = far.InitialHealth - far.Health;
        Assert.True(farDamage > 0f);
        // Both are hit, and the nearer one loses more health.
        Assert.True(nearDamage > farDamage);
    }

    [Fact]
    public void ThePartnersVisionPassesOverANearerEnemyBehindAWall()
    {
        EnemySpawnPoint walled = null;
        EnemySpawnPoint open = null;
        StartLevel(() =>
        {
            walled = EnemyPoint(new Vector3(3f, 0f, 6f));
            open = EnemyPoint(new Vector3(8f, 0f, 4f));
            // The partner stands at x 3, so the walled enemy is 6 away behind the wall and the
            // open one about 6.4 away.
            Wall(new Vector3(3f, 0f, 3f));
        });
        PlayerWithGun partner = Cop(Enums.CharacterID.Two);

        Assert.True(StepUntil(() => partner.m_vision.HasTarget(), 120));
        Assert.Same(open.GetEnemyReference(), partner.m_vision.GetTarget());
    }
}
