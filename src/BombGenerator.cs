/*
 * Assembles a bomb from generator settings. It instantiates the case, chooses which faces may hold
 * modules and puts the timer on a random face. It then draws module types from each pool by
 * weighted random choice. Modules that need timer visibility go onto the timer's face and the rest
 * go anywhere, with leftover slots filled by empty modules. Both System.Random and Unity's random
 * are seeded from one seed, so the same seed and settings repeat the same choices.
 * InstantiateComponent consumes the shared validBombFaces and rand state, and widgets, strikes,
 * time and static batching are set up last.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Assets.Scripts.Missions;
using Assets.Scripts.Pacing;
using log4net;
using UnityEngine;

public class BombGenerator : MonoBehaviour
{
	protected static readonly ILog logger = LogManager.GetLogger(typeof (BombGenerator));

	public GameObject bombCasePrefab;

	public TimerComponent timerComponentPrefab;
	public BombComponent emptyComponentPrefab;
	public List<BombComponent> componentPrefabs;
	/// <summary>
	/// Built in Awake and keyed by each prefab's ComponentType. Dictionary.Add throws if two
	/// prefabs share a type.
	/// </summary>
	protected Dictionary<ComponentTypeEnum, BombComponent> componentPrefabDictionary;

	public float bombScale = 0.74f;

	/// <summary>
	/// Weights used by SelectWeightedRandomComponentType. They are cleared at the start of each
	/// pool, so repeats are discouraged only within one pool.
	/// </summary>
	protected Dictionary<ComponentTypeEnum, float> componentWeights = new Dictionary<ComponentTypeEnum, float>();
	public bool UseWeightedSelection = true;

	protected System.Random rand;

	protected List<BombFace> validBombFaces;

	protected Bomb bomb;

	private void Awake()
	{
		// Null entries in the inspector list are dropped first, so the dictionary loop below never
		// reads ComponentType from a null prefab.
		this.componentPrefabs.RemoveAll(delegate(BombComponent prefab)
		{
			return prefab == null;
		});

		componentPrefabDictionary = new Dictionary<ComponentTypeEnum, BombComponent>();
		foreach (BombComponent component in componentPrefabs)
		{
			componentPrefabDictionary.Add(component.ComponentType, component);
		}
	}

	public Bomb CreateBomb(GeneratorSetting settings, HoldableSpawnPoint spawn, int seed, bool includeWidgets = true)
	{
		logger.InfoFormat("Generating bomb with seed {0}", seed);
		// Both generators get the same seed, so the random draws here and any UnityEngine.Random
		// use in components are reproducible.
		rand = new System.Random(seed);
		UnityEngine.Random.seed = seed;
		logger.InfoFormat("Generator settings: {0}", settings.ToString());

		GameObject newBomb = (GameObject)Instantiate(bombCasePrefab, spawn.transform.position, spawn.transform.rotation);
		bomb = newBomb.GetComponent<Bomb>();
		bomb.Seed = seed;
		bomb.SetSpawnPoint(spawn.transform.position);

		bomb.GetComponent<FloatingHoldable>().HoldableTarget = spawn.HoldableTarget;

		// Starts with every face. InstantiateComponent removes a face as soon as its last spawn
		// point is used.
		validBombFaces = new List<BombFace>(bomb.Faces);
		List<Transform> validSpawnPoints = new List<Transform>();
		Selectable bombSelectable = bomb.GetComponent<Selectable>();
		if (settings.FrontFaceOnly)
		{
			validSpawnPoints.AddRange(bomb.Faces[0].Anchors);
			bombSelectable.Children = new Selectable[1];
			bombSelectable.Children[0] = bomb.Faces[0].GetComponent<Selectable>();

			// Wipe out the other bomb faces that we're not using so there are no empty slots
			logger.Debug("Filling in non-front faces with empty components.");
			// Every face after the front is filled until only the front face remains in the list.
			// Index 1 is used because index 0 is bomb.Faces[0], the front face, and each exhausted
			// face is removed from the list.
			while (validBombFaces.Count > 1)
			{
				InstantiateComponent(validBombFaces[1], this.emptyComponentPrefab);
			}
		}
		else
		{
			foreach (BombFace face in bomb.Faces)
				validSpawnPoints.AddRange(face.Anchors);

			bombSelectable.Children = new Selectable[bomb.Faces.Count];
			for (int i = 0; i < bombSelectable.Children.Length; i++)
				bombSelectable.Children[i] = bomb.Faces[i].GetComponent<Selectable>();
		}

		bombSelectable.Init();

		// With FrontFaceOnly, only the front face is left in the list, so the timer always lands
		// there.
		int selectedFaceIndex = this.rand.Next(0, validBombFaces.Count);
		BombFace selectedFace = validBombFaces[selectedFaceIndex];

		// Add the timer
		InstantiateComponent(selectedFace, timerComponentPrefab);

		// Add all the items from the mission

		List<ComponentTypeEnum> timerVisibleComponentTypes = new List<ComponentTypeEnum>();
		List<ComponentTypeEnum> anyFaceComponentTypes = new List<ComponentTypeEnum>();
		foreach (ComponentPool pool in settings.ComponentPools)
		{
			// Weights restart at 1 for each pool, so a type picked often in one pool is not
			// penalised in the next.
			this.componentWeights.Clear();
			List<ComponentTypeEnum> poolComponentTypes = pool.GetComponentTypes();
			for (int i = 0; i < pool.Count; i++)
			{
				ComponentTypeEnum selectedType = this.SelectWeightedRandomComponentType(poolComponentTypes);

				if (componentPrefabDictionary[selectedType] == null)
                {
					logger.ErrorFormat("Selected {0} except componentPrefabDictionary[selectedType] is null! See https://tracker.example/c/1193-determine-why-wiresequence-is-giving-a-null-exception-in-bombgenerator-s-logging-sometimes", selectedType);
                }
				else
				{
					logger.InfoFormat("Selected {0} ({1})", selectedType, componentPrefabDictionary[selectedType]);
				}

				// Types are sorted into two lists before anything is placed, so timer-visible
				// modules claim slots on the timer face before other modules can fill it.
				if (componentPrefabDictionary[selectedType].RequiresTimerVisibility)
				{
					timerVisibleComponentTypes.Add(selectedType);
				}
				else
				{
					anyFaceComponentTypes.Add(selectedType);
				}
			}
		}

		logger.DebugFormat("Bomb component list: RequiresTimerVisibility [{0}], AnyFace: [{1}]",
            string.Join(", ", timerVisibleComponentTypes.Select((x) => x.ToString()).ToArray()),
			string.Join(", ", anyFaceComponentTypes.Select((x) => x.ToString()).ToArray()));

		logger.DebugFormat("Instantiating RequiresTimerVisibility components on {0}", selectedFace.name);

		foreach (ComponentTypeEnum type in timerVisibleComponentTypes)
		{
			if (selectedFace.ComponentSpawnPoints.Count > 0)
			{
				InstantiateComponent(selectedFace, componentPrefabDictionary[type]);
			}
			else
			{
				logger.ErrorFormat("Bomb component {0} RequiresTimerVisibility but there is no room left on the face of the timer!", type);

				// When the timer face is full, the module still goes onto some random remaining
				// face.
				BombFace fallbackFace = validBombFaces[this.rand.Next(0, validBombFaces.Count)];
				InstantiateComponent(fallbackFace, componentPrefabDictionary[type]);
			}
		}

		logger.Debug("Instantiating remaining components on any valid face.");

		foreach (ComponentTypeEnum type in anyFaceComponentTypes)
		{
			// The index is drawn from the current list, which shrinks as faces run out of spawn
			// points.
			BombFace face = validBombFaces[this.rand.Next(0, validBombFaces.Count)];
			InstantiateComponent(face, componentPrefabDictionary[type]);
		}

		// Fill all the empty bomb faces
		logger.Debug("Filling remaining spaces with empty components.");
		// The loop ends because each call uses up one spawn point and removes exhausted faces.
		while (validBombFaces.Count > 0)
		{
			InstantiateComponent(validBombFaces[0], this.emptyComponentPrefab);
		}

		if (includeWidgets)
		{
            logger.Debug("Generating Widgets");
			bomb.WidgetManager = new WidgetManager();

			WidgetGenerator widgetGenerator = GetComponent<WidgetGenerator>();
			if(widgetGenerator != null)
			{
                widgetGenerator.Init(bomb.WidgetAreas);
                widgetGenerator.GenerateWidgets(bomb.WidgetManager);
			}			
		}
		
		TimerComponent timer = bomb.GetTimer();
		if (timer != null)
		{
			// Example: NumStrikes 3 with four inactive indicators gives Clamp(3, 1, Min(5, 5)) =
			// 3, so 2 indicators are shown. NumStrikes 0 is raised to 1, so no indicators are
			// shown.
			int amountOfStrike = Mathf.Clamp(settings.NumStrikes, 1, Mathf.Min(timer.StrikeIndicator.InactiveStrikeIndicators.Length + 1, 5));
			timer.StrikeIndicator.NumIndicators = amountOfStrike - 1;

			bomb.StrikeIndicator = timer.StrikeIndicator;

			// The unclamped setting is stored as the losing threshold, so it can differ from what
			// the indicators show.
			bomb.NumStrikesToLose = settings.NumStrikes;
		}
		
		bomb.SetTotalTime(settings.TimeLimit);

		// Components are told before and after StaticCombiner runs over the whole bomb, with the
		// texture packer initialised in between. This order has to be kept.
		foreach (BombComponent component in bomb.BombComponents)
		{
			component.PrepareForBatch();
		}

		bomb.visualTransform.localScale = new Vector3(bombScale, bombScale, bombScale);

		TexturePacker texturePacker = bomb.GetComponent<TexturePacker>();
		bool hasTexturePacker = (texturePacker != null);

		if (hasTexturePacker)
		{
			texturePacker.Init();
		}

		StaticCombiner.CombineStatic(bomb.gameObject);

		foreach (BombComponent component in bomb.BombComponents)
		{
			component.BatchComplete();
		}

		return bomb;
	}

	/// <summary>
	/// Places one instance of the prefab at a random free spawn point on the face and parents it to
	/// the bomb's visual transform. It then registers the instance with the bomb and with the
	/// face's selectable children, and removes the used spawn point. The face must still have a
	/// spawn point: with an empty list, Next(0, 0) returns 0 and indexing the list throws.
	/// </summary>
	private void InstantiateComponent(BombFace selectedFace, BombComponent bombComponentPrefab)
	{
		List<BombFace.ComponentSpawnPoint> spawnPoints = selectedFace.ComponentSpawnPoints;
		BombFace.ComponentSpawnPoint spawnPoint = spawnPoints[this.rand.Next(0, spawnPoints.Count)];

		Transform anchor = spawnPoint.Transform;
		GameObject newComponentGO = (GameObject)Instantiate(bombComponentPrefab.gameObject, anchor.position, anchor.rotation);
		newComponentGO.transform.parent = bomb.visualTransform;
		// Resets the instance to unit scale under the visual transform, so the bombScale applied
		// there later scales every module the same way.
		newComponentGO.transform.localScale = Vector3.one;

		// If the component is thick, flip this face to a thick backing
		BombComponent newComponent = newComponentGO.GetComponent<BombComponent>();
		bomb.BombComponents.Add(newComponent);

		if (newComponent.RequiresDeepBackingGeometry) {
			spawnPoint.Backing.CurrentBacking = BombComponentBacking.BackingType.Deep;
		}

		Selectable newComponentSelectable = newComponent.GetComponent<Selectable>();
		if (newComponentSelectable != null)
        {
			// Add it to the selection array
			Selectable faceSelectable = selectedFace.GetComponent<Selectable>();

			// The spawn point's SelectableIndex decides which slot of the face's Children array
			// this module fills.
			int index = spawnPoint.SelectableIndex;

			faceSelectable.Children[index] = newComponentSelectable;
			newComponentSelectable.Parent = faceSelectable;
		}

		// Remove the spawn point we used
		spawnPoints.Remove(spawnPoint);

		//If there are no more spawn points for this surface, remove it from the list of options for next time. 
		if (spawnPoints.Count == 0)
		{
			validBombFaces.Remove(selectedFace);
		}

		// Let the bomb filter back to the module
		newComponent.OnStrike += new StrikeEvent(bomb.OnStrike);
		// Strike and pass events from each module are forwarded to the bomb, and the module keeps
		// a reference back to it.
		newComponent.OnPass += new PassEvent(bomb.OnPass);
		newComponent.Bomb = bomb;

		logger.DebugFormat("Instantiated {0} on face {1}, spawn index {2}", bombComponentPrefab.name, selectedFace.name, spawnPoint.SelectableIndex);
	}

	/// <summary>
	/// Roulette-wheel selection. Each type starts at weight 1, and the chosen type's weight is
	/// multiplied by 0.2 to make repeats less likely. Example: types A, B and C, where A was
	/// already picked once, have weights 0.2, 1 and 1, summing to 2.2. A draw of 0.9 skips A (0.9 ≥
	/// 0.2, leaving 0.7) and picks B (0.7 &lt; 1).
	/// </summary>
	protected ComponentTypeEnum SelectWeightedRandomComponentType(List<ComponentTypeEnum> componentTypes)
	{
		float sumWeight = 0f;
		foreach(ComponentTypeEnum componentType in componentTypes)
		{
			if(!this.componentWeights.ContainsKey(componentType))
			{
				this.componentWeights.Add(componentType, 1f);
			}

			sumWeight += this.componentWeights[componentType];
		}

		double remainingWeight = this.rand.NextDouble() * sumWeight;

		foreach(ComponentTypeEnum componentType in componentTypes)
		{
			if(remainingWeight < this.componentWeights[componentType])
			{
				this.componentWeights[componentType] *= 0.2f;
				return componentType;
			}

			remainingWeight -= this.componentWeights[componentType];
		}

		// Reached only if floating-point rounding leaves the draw at or above the summed weights.
		// An empty list throws here.
		return componentTypes[this.rand.Next(0, componentTypes.Count)];
	}
}
