// The host's part, in place of the engine's scene file: it builds the scene in code with the game's
// real classes, wires their fields as the editor would, and runs its frames of 1/60 s.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameScene
{
	/// <summary>Where the sphere goes in each state; a split puts its parts on two diagonal slots.</summary>
	static Dictionary<GRISphere.eState, Vector3> itsSlots = new Dictionary<GRISphere.eState, Vector3> {
		{ GRISphere.eState.eClosed, new Vector3(0, 0, 0) },
		{ GRISphere.eState.eLeftTop, new Vector3(-1.41f, 1.41f, 0) },
		{ GRISphere.eState.eRightTop, new Vector3(1.41f, 1.41f, 0) },
		{ GRISphere.eState.eLeftBottom, new Vector3(-1.41f, -1.41f, 0) },
		{ GRISphere.eState.eRightBottom, new Vector3(1.41f, -1.41f, 0) } };

	/// <summary>Touch points by quadrant, bottom-left origin as the touches come.</summary>
	public static Dictionary<string, Vector2> itsTouchPoints = new Dictionary<string, Vector2> {
		{ "lt", new Vector2(180, 960) }, { "rt", new Vector2(540, 960) },
		{ "lb", new Vector2(180, 320) }, { "rb", new Vector2(540, 320) }, { "pause", new Vector2(670, 1230) } };

	/// <summary>The quadrants that a player touches for each state.</summary>
	public static Dictionary<GRISphere.eState, string[]> itsTouchesForState = new Dictionary<GRISphere.eState, string[]> {
		{ GRISphere.eState.eClosed, new string[0] }, { GRISphere.eState.eLeftTop, new[] { "lt" } },
		{ GRISphere.eState.eRightTop, new[] { "rt" } }, { GRISphere.eState.eLeftBottom, new[] { "lb" } },
		{ GRISphere.eState.eRightBottom, new[] { "rb" } }, { GRISphere.eState.eLeftTopRightBottom, new[] { "lt", "rb" } },
		{ GRISphere.eState.eRightTopLeftBottom, new[] { "rt", "lb" } } };

	public GRIStarter itsStarter;
	public AudioSource its3DSound;
	public KGFSoundManager itsSoundManager;
	public GRITutorial itsTutorial;
	public GRIEnviroment itsEnviroment;
	public GRISphere itsSphere;
	public CameraShake itsCameraShake;
	public MenuView itsMenu;
	public Dictionary<string, dfButton> itsButtons = new Dictionary<string, dfButton>();
	public Material itsRedMaterial, itsGreenMaterial, itsBlueMaterial, itsTubeMaterial;
	public GRIReflectionCubemap itsReflection;

	static T Add<T>(string theName, Transform theParent = null, Vector3 thePosition = default(Vector3)) where T : Component
	{
		GameObject anObject = new GameObject(theName);
		anObject.transform.parent = theParent;
		anObject.transform.localPosition = thePosition;
		return anObject.AddComponent<T>();
	}

	static T Control<T>(string theName, Transform theParent, float theX, float theY, float theWidth = 100, float theHeight = 40) where T : dfControl
	{
		T aControl = Add<T>(theName, theParent);
		aControl.RelativePosition = new Vector3(theX, theY, 0);
		aControl.Width = theWidth;
		aControl.Height = theHeight;
		return aControl;
	}

	static void Box(string theName, Transform theParent, Vector3 thePosition, Vector3 theSize)
	{
		Add<BoxCollider>(theName, theParent, thePosition).size = theSize;
	}

	public GameScene(string theDataFolder)
	{
		Engine.Load(theDataFolder, typeof(GRIStarter).Assembly);
		LayerMask.layers[0] = "Default";
		LayerMask.layers[8] = "Reflection";

		itsStarter = Add<GRIStarter>("starter");
		its3DSound = Add<AudioSource>("3d sound", itsStarter.transform);
		itsSoundManager = Add<KGFSoundManager>("sound manager");

		// the path runs along z; a part passes the sphere at 0.78 of it
		iTweenPath aPath = Add<iTweenPath>("path");
		aPath.pathName = "path";
		for (int z = -11; z <= 39; z += 10)
			aPath.nodes.Add(new Vector3(0, 0, z));

		// in-game GUI, menu and their controls
		dfControl anInGameGUI = Control<dfControl>("ingame gui", null, 0, 0, Screen.width, Screen.height);
		dfLabel aScoreLabel = Control<dfLabel>("score label", anInGameGUI.transform, 300, 20);
		dfButton aPauseButton = Control<dfButton>("pause button", anInGameGUI.transform, 640, 20, 60, 60);
		itsTutorial = Add<GRITutorial>("tutorial");
		itsTutorial.itsHints = Enum.GetValues(typeof(GRISphere.eState)).Cast<GRISphere.eState>()
			.Select(aState => (dfControl)Control<dfSprite>("hint " + aState, anInGameGUI.transform, 260, 200)).ToArray();

		dfControl aMenuPanel = Control<dfControl>("menu", null, 0, 0, Screen.width, Screen.height);
		itsMenu = aMenuPanel.gameObject.AddComponent<MenuView>();
		itsMenu.itsInGameGUI = anInGameGUI;
		float[,] aButtonPlaces = { { 0, 1000 }, { -30, 1060 }, { 260, 600 }, { -60, 1120 }, { 500, 900 }, { 500, 960 }, { 500, 1020 }, { 500, 1080 } };
		string[] aButtonNames = { "Music", "SFX", "Play", "More", "LeaderBoards", "Share", "Rate", "Tutorial" };
		for (int i = 0; i < aButtonNames.Length; i++)
			itsButtons[aButtonNames[i]] = Control<dfButton>(aButtonNames[i], aMenuPanel.transform, aButtonPlaces[i, 0], aButtonPlaces[i, 1]);
		itsMenu.itsButtonMusic = itsButtons["Music"];
		itsMenu.itsButtonSFX = itsButtons["SFX"];
		itsMenu.itsButtonPlay = itsButtons["Play"];
		itsMenu.itsButtonMore = itsButtons["More"];
		itsMenu.itsButtonLeaderBoards = itsButtons["LeaderBoards"];
		itsMenu.itsButtonShare = itsButtons["Share"];
		itsMenu.itsButtonRate = itsButtons["Rate"];
		itsMenu.itsButtonTutorial = itsButtons["Tutorial"];
		itsMenu.itsButtonMusicToggle = Control<dfSprite>("music toggle", itsButtons["Music"].transform, 0, 0);
		itsMenu.itsButtonMusicToggle.SpriteName = "icon_music_active";
		itsMenu.itsButtonSFXToggle = Control<dfSprite>("sfx toggle", itsButtons["SFX"].transform, 0, 0);
		itsMenu.itsButtonSFXToggle.SpriteName = "icon_sfx_active";
		itsMenu.itsButtonPlayToggle = Control<dfSprite>("play toggle", itsButtons["Play"].transform, 0, 0);
		itsMenu.itsCurrentScoreLabel = Control<dfLabel>("current score", aMenuPanel.transform, 260, 300);
		itsMenu.itsBestScoreLabel = Control<dfLabel>("best score", aMenuPanel.transform, 260, 400);

		// the parts: one template a state, with blocks on the slots that its state leaves closed
		itsRedMaterial = new Material { name = "red" };
		itsGreenMaterial = new Material { name = "green" };
		itsBlueMaterial = new Material { name = "blue" };
		itsEnviroment = Add<GRIEnviroment>("enviroment");
		itsEnviroment.itsPath = aPath;
		itsEnviroment.itsScoreLabel = aScoreLabel;
		itsEnviroment.itsRedMaterial = itsRedMaterial;
		itsEnviroment.itsGreenMaterial = itsGreenMaterial;
		itsEnviroment.itsBlueMaterial = itsBlueMaterial;
		itsEnviroment.itsObstacleTemplates = itsTouchesForState.Keys.Select(aState => {
			GRIObstacle aPart = Add<GRIObstacle>("part " + aState);
			aPart.itsType = aState;
			aPart.gameObject.AddComponent<MeshRenderer>();
			string[] aHoles = itsTouchesForState[aState];
			foreach (KeyValuePair<GRISphere.eState, Vector3> aSlot in itsSlots)
				if (aSlot.Key != aState && !aHoles.Intersect(itsTouchesForState[aSlot.Key]).Any())
					Box("block", aPart.transform, aSlot.Value, new Vector3(0.9f, 0.9f, 1));
			aPart.gameObject.active = false;
			return aPart;
		}).ToArray();
		itsEnviroment.itsSpeedupTemplate = Add<GRISpeedup>("speedup");
		itsEnviroment.itsSpeedupTemplate.gameObject.AddComponent<MeshRenderer>().material = new Material { name = "speedup" };
		Box("speedupcollider", itsEnviroment.itsSpeedupTemplate.transform, new Vector3(0, 0, 0), new Vector3(6, 6, 0.5f));
		Box("speedupcolliderstop", itsEnviroment.itsSpeedupTemplate.transform, new Vector3(0, 0, 8), new Vector3(6, 6, 0.5f));
		itsEnviroment.itsSpeedupTemplate.gameObject.active = false;

		// the sphere: a floating root, the sphere with its parts, lights and particles, and its centre
		GameObject aSphereRoot = new GameObject("sphere root");
		itsSphere = Add<GRISphere>("sphere", aSphereRoot.transform);
		Transform aSphere = itsSphere.transform;
		itsSphere.itsSphereRoot = aSphereRoot.transform;
		itsSphere.itsPartLeftTop = SpherePart("part left top");
		itsSphere.itsPartRightTop = SpherePart("part right top");
		itsSphere.itsLightLeft = Add<Light>("light left", aSphere);
		itsSphere.itsLightRight = Add<Light>("light right", aSphere);
		itsSphere.itsLightning = Add<SpriteRenderer>("lightning", aSphere);
		itsSphere.itsParticleSystemLeft = Particles("particles left");
		itsSphere.itsParticleSystemRight = Particles("particles right");
		itsSphere.itsParticleSystemAccelerate = Particles("particles accelerate");
		itsSphere.itsExplosion = Particles("explosion");
		itsSphere.itsScrapeSound = Add<AudioSource>("scrape", aSphere);
		itsSphere.itsSphereCenter = Add<GRISpeedTrigger>("centre", aSphereRoot.transform).transform;
		itsSphere.itsSphereCenter.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		itsSphere.itsKGFOrbitCamTarget = new GameObject("camera target").transform;
		itsCameraShake = Add<CameraShake>("camera", null, new Vector3(0, 1, -8));
		itsCameraShake.gameObject.AddComponent<Camera>();
		itsSphere.itsCameraShake = itsCameraShake;
		itsSphere.itsMaterialGlow = new Material { name = "glow" };
		itsSphere.itsFloatRadius = 0.2f;
		itsSphere.itsPauseButton = aPauseButton;
		itsSphere.itsMenuView = itsMenu;

		// the tube and the reflection
		GRIUVAnimation aTube = Add<GRIUVAnimation>("tube");
		itsTubeMaterial = new Material { name = "tube" };
		aTube.gameObject.AddComponent<MeshRenderer>().material = itsTubeMaterial;
		aTube.itsTube = aTube.gameObject;
		itsReflection = Add<GRIReflectionCubemap>("reflection");
		itsReflection.itsCubemap = new Cubemap();
		itsReflection.itsLayerName = "Reflection";
	}

	Transform SpherePart(string theName)
	{
		GRISpherePart aPart = Add<GRISpherePart>(theName, itsSphere.transform);
		aPart.itsSphere = itsSphere;
		aPart.gameObject.AddComponent<MeshRenderer>();
		aPart.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		return aPart.transform;
	}

	ParticleSystem Particles(string theName)
	{
		ParticleSystem aParticles = Add<ParticleSystem>(theName, itsSphere.transform);
		aParticles.gameObject.AddComponent<Renderer>();
		return aParticles;
	}

	/// <summary>Runs frames for the given seconds, calling the given action before each.</summary>
	public void Run(float theSeconds, Action theEachFrame = null)
	{
		for (int i = 0; i < Math.Round(theSeconds * 60); i++)
		{
			if (theEachFrame != null)
				theEachFrame();
			Engine.Step();
			Input.keysDown.Clear();
		}
	}

	/// <summary>Holds the touches (lt, rt, lb, rb, pause) for the given seconds.</summary>
	public void Touch(float theSeconds, params string[] theQuadrants)
	{
		Input.touches = theQuadrants.Select(aQuadrant => itsTouchPoints[aQuadrant]).ToList();
		Run(theSeconds);
		Input.touches.Clear();
	}

	/// <summary>Holds the keys for the given seconds; they count as pressed in the first frame.</summary>
	public void Key(float theSeconds, params KeyCode[] theKeys)
	{
		Input.keys = new HashSet<KeyCode>(theKeys);
		Input.keysDown = new HashSet<KeyCode>(theKeys);
		Run(theSeconds);
		Input.keys.Clear();
	}

	/// <summary>Taps a menu button and runs one frame; false when it is not visible.</summary>
	public bool Click(string theButton)
	{
		bool aTapped = itsButtons[theButton].Tap();
		Run(1 / 60f);
		return aTapped;
	}

	/// <summary>Touches what the visible hint asks, as a player reading it would.</summary>
	public void TouchHint()
	{
		Input.touches = (VisibleHint() == null ? new string[0] : itsTouchesForState[VisibleHint().Value]).Select(aQuadrant => itsTouchPoints[aQuadrant]).ToList();
	}

	public void Follow(float theSeconds)
	{
		Run(theSeconds, TouchHint);
		Input.touches.Clear();
	}

	public GRISphere.eState? VisibleHint()
	{
		int anIndex = Array.FindIndex(itsTutorial.itsHints, aHint => aHint.IsVisible);
		return anIndex < 0 ? (GRISphere.eState?)null : (GRISphere.eState)anIndex;
	}

	public GRIObstacle[] Parts()
	{
		return UnityEngine.Object.FindObjectsOfType<GRIObstacle>();
	}

	public string Status()
	{
		return "mode=" + GRIStarter.GetMode() + " score=" + GRIStarter.GetScore() + " best=" + GRIStarter.GetBestScore()
			+ " speed=" + GRIStarter.GetSpeed().ToString("F4") + " parts=" + Parts().Length + " sphere=" + itsSphere.transform.localPosition
			+ " score label='" + itsEnviroment.itsScoreLabel.Text + "' current='" + itsMenu.itsCurrentScoreLabel.Text
			+ "' best='" + itsMenu.itsBestScoreLabel.Text + "' hint=" + (VisibleHint()?.ToString() ?? "none");
	}
}
