/*
 * Builds the whole test level in code, laid out as a scene would hold it. Build first sets the
 * layer collision matrix. It then makes the ground, walls, game state, HUD, camera, shared effect
 * and round prefabs, two helipads, the helicopter with its control scripts, two insurgents and a
 * house. The small helpers each do one job: place a child at a local position, add a box collider,
 * make an inactive prefab, or assemble a target with its Damagable. Objects made early, such as
 * the HUD readouts, the message controller and the camera and gunning targets, are handed to
 * scripts made later, so the order of steps in Build matters: a field can only be filled once its
 * object exists.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's level builder: makes the level as a scene would hold it, every script placed and wired.
/// Prefabs are objects kept inactive. Layers: 2 helipads, 8 scenery, 9 the helicopter, 10 its rounds,
/// 11 the people on the ground and their house, 12 their rounds.
/// </summary>
public static class Level {

  /// <summary>
  /// With worldPositionStays false, x, y and z are taken relative to the parent; a null parent puts
  /// the object at the root, so they are world coordinates.
  /// </summary>
  static GameObject Make(string name, Transform parent, float x, float y, float z) {
    GameObject o = new GameObject(name);
    o.transform.SetParent(parent, false);
    o.transform.localPosition = new Vector3(x, y, z);
    return o;
  }

  /// <summary>
  /// The box is centred y above the object's origin. Target passes 0, so its box straddles the
  /// origin; the helipad passes 10 with a height of 20, so its trigger spans from the ground up to
  /// 20.
  /// </summary>
  static BoxCollider Box(GameObject o, float y, Vector3 size) {
    BoxCollider box = o.AddComponent<BoxCollider>();
    box.center = new Vector3(0, y, 0);
    box.size = size;
    return box;
  }

  /// <summary>
  /// A prefab starts inactive, so Engine.Wake and Engine.Send pass it over and it takes part in no
  /// step until a copy is made, as MessageController does with Instantiate(messageType).
  /// </summary>
  static GameObject Prefab(string name, int layer) {
    GameObject o = new GameObject(name) { layer = layer };
    o.SetActive(false);
    return o;
  }

  /// <summary>
  /// Effects live on layer 0 and carry a sound and a TransientEffect with a lifeTime in seconds:
  /// for example 5 for the explosion, 1 for impact and sparks, and 0.2 for shots, clicks and the
  /// brass clink.
  /// </summary>
  static GameObject Effect(string name, float lifeTime) {
    GameObject o = Prefab(name, 0);
    o.AddComponent<AudioSource>();
    o.AddComponent<TransientEffect>().lifeTime = lifeTime;
    return o;
  }

  /// <summary>
  /// The layer decides what a round may hit through the matrix set in Build. The cannon round is on
  /// layer 10 (mass 1, damage 10, splash 3); the rifle round is on 12 (mass 0.4, damage 5, no
  /// splash).
  /// </summary>
  static GameObject Round(string name, int layer, float mass, float damage, float splashRadius, GameObject impact) {
    GameObject o = Prefab(name, layer);
    o.AddComponent<Rigidbody>().mass = mass;
    o.AddComponent<SphereCollider>().radius = 0.1f;
    Damager damager = o.AddComponent<Damager>();
    damager.damage = damage;
    damager.splashRadius = splashRadius;
    damager.impactEffectType = impact;
    return o;
  }

  static Text Label(string name, Transform canvas, string text) {
    Text label = Make(name, canvas, 0, 0, 0).AddComponent<Text>();
    label.text = text;
    return label;
  }

  /// <summary>
  /// ColoredIntegerText finds its Text with GetComponent, so the Text must sit on the same object
  /// as it does here.
  /// </summary>
  static ColoredIntegerText Readout(string name, Transform hud) {
    GameObject o = Make(name, hud, 0, 0, 0);
    o.AddComponent<Text>();
    return o.AddComponent<ColoredIntegerText>();
  }

  /// <summary>
  /// The two destruction lists start empty rather than null; only the house replaces them.
  /// </summary>
  static Damagable Armor(GameObject o, float armor, Effects effects) {
    Damagable damagable = o.AddComponent<Damagable>();
    damagable.armor = armor;
    damagable.fofIndicatorType = effects.fof;
    damagable.damageEffectType = effects.damage;
    damagable.destructionEffectType = effects.explosion;
    damagable.activateOnDestruction = new GameObject[0];
    damagable.deactivateOnDestruction = new GameObject[0];
    return damagable;
  }

  /// <summary>
  /// Targets go on layer 11 with the box centred on the origin, so y must be half the height for
  /// the target to stand on the ground: the house at y 2 with height 4 spans 0 to 4. effectOffset
  /// is one full box height above the origin.
  /// </summary>
  static Damagable Target(string name, float x, float y, float z, Vector3 size, float armor, Effects effects) {
    GameObject o = Make(name, null, x, y, z);
    o.layer = 11;
    Box(o, 0, size);
    Damagable damagable = Armor(o, armor, effects);
    damagable.effectOffset = new Vector3(0, size.y, 0);
    return damagable;
  }

  /// <summary>
  /// An insurgent is a 1 by 2 by 1 target at y 1, standing from 0 to 2, with armour 20 and a
  /// kinematic rigidbody. The arm sits 0.5 up and the hand 0.4 ahead of the arm; together they give
  /// the Attacker where to hold a copy of the rifle prefab.
  /// </summary>
  static Damagable Insurgent(string name, float x, float z, float weaponChance, Effects effects) {
    Damagable insurgent = Target(name, x, 1, z, new Vector3(1, 2, 1), 20, effects);
    insurgent.insurgent = true;
    insurgent.autoDestroy = false;
    Rigidbody body = insurgent.gameObject.AddComponent<Rigidbody>();
    body.isKinematic = true;
    body.mass = 10;
    insurgent.gameObject.AddComponent<NavMeshAgent>();
    Attacker attacker = insurgent.gameObject.AddComponent<Attacker>();
    attacker.arm = Make("Arm", insurgent.transform, 0, 0.5f, 0).transform;
    attacker.hand = Make("Hand", attacker.arm, 0, 0, 0.4f).transform;
    attacker.weaponType = effects.rifle;
    attacker.weaponChance = weaponChance;
    return insurgent;
  }

  /// <summary>
  /// Each rotor is a child with its own gravity-free rigidbody and an audio source that is already
  /// playing. Its BlurringRotor gets that rigidbody plus two children: the blades, left active, and
  /// the blur, switched off. Program.Show reports the rotors as blurred only when every blur object
  /// is active.
  /// </summary>
  static Transform Rotor(string name, Transform helicopter, float y, float z, BlurringRotor blur) {
    GameObject rotor = Make(name, helicopter, 0, y, z);
    blur.rotorRigidbody = rotor.AddComponent<Rigidbody>();
    blur.rotorRigidbody.useGravity = false;
    blur.rotorRigidbody.angularDrag = 0.5f;
    rotor.AddComponent<AudioSource>().Play();
    blur.regularRotor = Make(name + " blades", rotor.transform, 0, 0, 0);
    blur.blurredRotor = Make(name + " blur", rotor.transform, 0, 0, 0);
    blur.blurredRotor.SetActive(false);
    return rotor.transform;
  }

  /// <summary>
  /// A pad is a 12 by 20 by 12 trigger on layer 2, and its landing reference is a child at the
  /// pad's origin on the ground.
  /// </summary>
  static void Helipad(string name, float x, float z) {
    GameObject pad = Make(name, null, x, 0, z);
    pad.layer = 2;
    Box(pad, 10, new Vector3(12, 20, 12)).isTrigger = true;
    pad.AddComponent<Helipad>().landingReference = Make("Landing reference", pad.transform, 0, 0, 0).transform;
  }

  /// <summary>
  /// Build fills all four prefabs before the first Damagable or insurgent is made, and every target
  /// shares them.
  /// </summary>
  class Effects {
    public GameObject fof, damage, explosion, rifle;
  }

  /// <summary>
  /// Engine.Load calls this while its building flag is set, so no Awake runs until it returns; by
  /// then every reference below has been wired.
  /// </summary>
  public static void Build(string name) {

    // The layer matrix: a round never hits its own side, and only the helicopter enters a helipad.
    Physics.IgnoreLayerCollision(9, 10);
    Physics.IgnoreLayerCollision(11, 12);
    Physics.IgnoreLayerCollision(10, 12);
    Physics.IgnoreLayerCollision(10, 10);
    Physics.IgnoreLayerCollision(12, 12);
    // The loop covers all 32 layers, layer 2 itself included, so one pad's trigger also ignores
    // the other pad.
    for (int layer = 0; layer < 32; layer++) {
      if (layer != 9) {
        Physics.IgnoreLayerCollision(2, layer);
      }
    }

    // The slab is 1 unit thick, centred half a unit down, so its top face is at y 0, where every
    // pad, target and the ruins stand.
    GameObject ground = Make("Ground", null, 0, 0, 0);
    ground.layer = 8;
    Box(ground, -0.5f, new Vector3(1000, 1, 1000));

    // The four walls get only a bare collider at the origin. They are handed to
    // SetupInvisibleWalls in the order nw, sw, se, ne, together with a height of 60.
    SetupInvisibleWalls walls = Make("Invisible walls", null, 0, 0, 0).AddComponent<SetupInvisibleWalls>();
    walls.height = 60f;
    Transform[] corners = new Transform[4];
    for (int i = 0; i < 4; i++) {
      GameObject wall = Make("Invisible wall", walls.transform, 0, 0, 0);
      wall.layer = 8;
      wall.AddComponent<BoxCollider>();
      corners[i] = wall.transform;
    }
    walls.nw = corners[0];
    walls.sw = corners[1];
    walls.se = corners[2];
    walls.ne = corners[3];

    // Colors sits on the same object as GameState. Of the result labels, the status and notes
    // start with fixed text and the rest start empty.
    GameObject state = Make("GameState", null, 0, 0, 0);
    state.AddComponent<Colors>();
    GameState gameState = state.AddComponent<GameState>();
    Transform results = Make("Results", state.transform, 0, 0, 0).transform;
    gameState.canvas = results.gameObject.AddComponent<Canvas>();
    gameState.statusIndicator = Label("Status", results, "Mission in progress");
    gameState.potentialIndicator = Label("Potential insurgents", results, "");
    gameState.foundIndicator = Label("Found insurgents", results, "");
    gameState.killedIndicator = Label("Killed insurgents", results, "");
    gameState.collateralIndicator = Label("Collateral damage", results, "");
    gameState.unauthorizedIndicator = Label("Unauthorized kills", results, "");
    gameState.notesIndicator = Label("Notes", results, "No one joined the insurgency today");
    gameState.rankIndicator = Label("Rank", results, "");

    // The readouts are made before the helicopter so that its Damagable, CannonControl and
    // FuelControl can be given them below.
    Transform hud = Make("HUD", null, 0, 0, 0).transform;
    hud.gameObject.AddComponent<Canvas>();
    ColoredIntegerText fuelText = Readout("Fuel", hud);
    ColoredIntegerText ammunitionText = Readout("Ammunition", hud);
    ColoredIntegerText armorText = Readout("Armor", hud);

    // The message prefab is an inactive RectTransform, Text, AudioSource and Message; the one
    // controller is shared by GameState, the cannon and the fuel control.
    MessageController messageController = Make("Messages", hud, 0, 0, 0).AddComponent<MessageController>();
    messageController.messageType = Prefab("Message", 0);
    messageController.messageType.AddComponent<RectTransform>();
    messageController.messageType.AddComponent<Text>();
    messageController.messageType.AddComponent<AudioSource>();
    messageController.messageType.AddComponent<Message>();
    gameState.messageController = messageController;

    // The camera sits 107 up and 61 back, tilted 45 degrees down. Camera.main finds it by this
    // tag, and Program.Show uses it to place targets on screen.
    GameObject mainCamera = Make("Main Camera", null, 0, 107, -61);
    mainCamera.tag = "MainCamera";
    mainCamera.AddComponent<Camera>();
    mainCamera.transform.eulerAngles = new Vector3(45, 0, 0);
    // Both targets are root objects, shared by CameraControl and CannonControl.
    Transform cameraTarget = Make("Camera target", null, 0, 0, 0).transform;
    Transform gunningTarget = Make("Gunning target", null, 0, 0, 0).transform;

    // One impact prefab serves both kinds of round, and one set of sparks, explosion and
    // friend-or-foe marker serves every Damagable.
    Effects effects = new Effects();
    GameObject impact = Effect("Impact", 1f);
    effects.damage = Effect("Sparks", 1f);
    effects.explosion = Effect("Explosion", 5f);
    Make("Smoke", effects.explosion.transform, 0, 0, 0).AddComponent<PointUpwards>();
    effects.fof = Prefab("Friend or foe", 0);
    effects.fof.AddComponent<RotateIndicator>();
    Make("Marker", effects.fof.transform, 0, 0, 0).AddComponent<Image>();
    // The rifle is on layer 11 with its owners, and its rounds are on 12, which ignores 11, 10 and
    // 12. Among the layers named here, the rounds can reach only the helicopter and scenery.
    effects.rifle = Prefab("Rifle", 11);
    Weapon weapon = effects.rifle.AddComponent<Weapon>();
    weapon.muzzle = Make("Rifle muzzle", effects.rifle.transform, 0, 0, 0.6f).transform;
    weapon.projectileType = Round("Rifle round", 12, 0.4f, 5, 0, impact);
    weapon.dischargeEffectType = Effect("Rifle shot", 0.2f);
    weapon.clickEffectType = Effect("Rifle click", 0.2f);

    // One pad sits at the origin under the helicopter's start, the other 120 along z, past the
    // insurgents near z 70.
    Helipad("Helipad", 0, 0);
    Helipad("Far helipad", 0, 120);

    // Starting 1.1 up, the helicopter's 2-high box spans 0.1 to 2.1, just clear of the ground top
    // at 0.
    GameObject helicopter = Make("Helicopter", null, 0, 1.1f, 0);
    helicopter.layer = 9;
    Rigidbody body = helicopter.AddComponent<Rigidbody>();
    body.mass = 5000;
    body.drag = 2;
    body.angularDrag = 2;
    Box(helicopter, 0, new Vector3(3, 2, 12));
    Damagable damagable = Armor(helicopter, 100, effects);
    damagable.autoDestroy = false;
    damagable.armorText = armorText;
    // GameState receives both FakePhysics and InputControl, and InputControl needs the cannon, so
    // the cannon is assigned to it right after it is made.
    FakePhysics fakePhysics = helicopter.AddComponent<FakePhysics>();
    InputControl inputControl = helicopter.AddComponent<InputControl>();
    inputControl.self = body;
    inputControl.gameState = gameState;
    gameState.fakePhysics = fakePhysics;
    gameState.inputControl = inputControl;

    CameraControl cameraControl = helicopter.AddComponent<CameraControl>();
    cameraControl.myCamera = mainCamera.transform;
    cameraControl.cameraTarget = cameraTarget;
    cameraControl.gunningTarget = gunningTarget;

    // Every cannon transform hangs 1 below the helicopter's centre and 3 to 4.5 ahead of it. Only
    // the muzzle is a child of the cannon, so it follows the barrel's aim 1.5 beyond it, while the
    // neutral direction stays fixed to the body.
    CannonControl cannon = helicopter.AddComponent<CannonControl>();
    inputControl.cannon = cannon;
    cannon.cannon = Make("Cannon", helicopter.transform, 0, -1, 3).transform;
    cannon.muzzle = Make("Cannon muzzle", cannon.cannon, 0, 0, 1.5f).transform;
    cannon.cannonNeutralDirection = Make("Cannon neutral direction", helicopter.transform, 0, -1, 3).transform;
    cannon.ejector = Make("Ejector", helicopter.transform, 0.5f, -1, 3).transform;
    cannon.gunCamera = Make("Gun camera", helicopter.transform, 0, -1, 4.5f).AddComponent<Camera>();
    cannon.cameras = Make("Camera turret", helicopter.transform, 0, -1, 4.5f).transform;
    cannon.gunCameraPointer = Make("Gun camera pointer", helicopter.transform, 0, -1, 4.5f).transform;
    cannon.pilotHead = Make("Pilot head", helicopter.transform, 0, 0.5f, 2).transform;
    cannon.cameraTarget = cameraTarget;
    cannon.gunningTarget = gunningTarget;
    cannon.projectileType = Round("Cannon round", 10, 1, 10, 3, impact);
    // Brass shares layer 10 with the cannon rounds, so it ignores the helicopter, other rounds and
    // rifle rounds.
    cannon.brassType = Prefab("Brass", 10);
    cannon.brassType.AddComponent<Rigidbody>().mass = 0.1f;
    cannon.brassType.AddComponent<SphereCollider>().radius = 0.05f;
    cannon.brassType.AddComponent<Projectile>().impactEffectType = Effect("Brass clink", 0.2f);
    cannon.dischargeEffectType = Effect("Cannon shot", 0.2f);
    cannon.clickEffectType = Effect("Cannon click", 0.2f);
    cannon.ammunitionText = ammunitionText;
    // Clips and textures are bare named objects; Program.Show prints the name of the current
    // cursor texture.
    cannon.armingBeep = new AudioClip { name = "beep" };
    cannon.messageController = messageController;
    cannon.fireCursor = new Texture2D { name = "fire" };
    cannon.noFireCursor = new Texture2D { name = "no fire" };

    FuelControl fuel = helicopter.AddComponent<FuelControl>();
    fuel.fuelText = fuelText;
    fuel.messageController = messageController;
    fuel.alarm = new AudioClip { name = "alarm" };

    RotorAnimation rotors = helicopter.AddComponent<RotorAnimation>();
    // Each rotor gets its own BlurringRotor, and the main rotor's audio source also serves as the
    // rotor sound of FakePhysics.
    rotors.rotor = Rotor("Rotor", helicopter.transform, 1.2f, 0, helicopter.AddComponent<BlurringRotor>());
    rotors.tailRotor = Rotor("Tail rotor", helicopter.transform, 0.5f, -6, helicopter.AddComponent<BlurringRotor>());
    fakePhysics.rotorSound = rotors.rotor.GetComponent<AudioSource>();

    GameObject dustCaster = Make("Dust caster", helicopter.transform, 0, 0, 0);
    // A 90-degree turn about x points the caster's forward axis straight down.
    dustCaster.transform.localEulerAngles = new Vector3(90, 0, 0);
    dustCaster.AddComponent<DustCloudCaster>().dustCloudType = Prefab("Dust cloud", 0);
    helicopter.AddComponent<DustCloudMover>().dustCloud = Make("Rotor wash", helicopter.transform, 0, 0, 0).transform;

    // The armed one gets weaponChance 1 and the other 0; both stand about 70 along z.
    Insurgent("Armed insurgent", 0, 70, 1, effects);
    Insurgent("Insurgent", 6, 72, 0, effects);

    // The house is 6 by 4 by 6 with armour 50 and 3 innocent inhabitants. Ruins are created and
    // then set inactive at once, and listed in activateOnDestruction; the lamp goes in
    // deactivateOnDestruction.
    Damagable house = Target("House", -12, 2, 76, new Vector3(6, 4, 6), 50, effects);
    house.innocentInhabitants = 3;
    house.activateOnDestruction = new GameObject[] { Make("Ruins", null, -12, 0, 76) };
    house.activateOnDestruction[0].SetActive(false);
    house.deactivateOnDestruction = new GameObject[] { Make("Lamp", null, -8, 0, 72) };

  }

}
