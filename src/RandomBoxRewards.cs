/*
 * Runs a lottery on a 3x3 grid of prize boxes. GenerateThePaths fills the boxes with weighted
 * carousel items and gets two precomputed highlight paths that end on two different targets.
 * PlayFirstPath and PlaySecondPath each give one path to Update, which moves a focus animation and
 * a light from box to box. When the last box finishes, StartReward flies a copy of it to a slot,
 * and the callback grants the pack through MakePresent. Reward icons placed in slots are tracked,
 * and they are destroyed together with the boxes whenever the grid is rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One highlight step: progress counts elapsed milliseconds up to duration.
/// </summary>
public class ItemAnimation {
	public GameObject obj;
	public AnimState state;
    public int progress;
    public int duration;
    public ItemPack pack;
}

public class RandomBoxRewards : MonoBehaviour
{	
	private RectTransform contentRect;

	[Range(1, 10)]
	public int column;
	[Range(0, 50)]
	public int offset;
	/// <summary>
	/// Number of boxes generated. SetupItems resets it to the size of the list it receives.
	/// </summary>
	private int Count = 9;
	/// <summary>
	/// Added to a box's local position so that the light sits over that box.
	/// </summary>
	private Vector2 LototronLightOffset = new Vector2(35, -41);	

	/// <summary>
	/// Indexed [row, col]. Path points use X as the row and Y as the column.
	/// </summary>
	private GameObject[,] instPrefabs;
	
	private ResourceManager _resource;
	private Profile _profile;
    private GameUI _gameui;

	private List<ItemAnimation> Animations;
	private GameObject LototronLight;
	private GameObject LeftLight;
	private GameObject RightLight;
    private Canvas WinCanvas;

    /// <summary>
    /// Both paths are set by GenerateThePaths and nulled once played. StartReward uses which of
    /// them are null to pick the destination slot.
    /// </summary>
    private List<PathNode<CarouselItem>> FirstPath;
    private List<PathNode<CarouselItem>> SecondRewardedPath;

   

    /// <summary>
    /// Reward icons placed in slots. DeleteItems destroys them.
    /// </summary>
    private List<GameObject> RemoveableRewardList = new List<GameObject>();
    /// <summary>
    /// The caller's callback combined with MakePresent. It runs when the reward fly finishes.
    /// </summary>
    private UnityAction AnimationCallback;
    

    private void Start()
	{
		// GenerateThePaths may have run it already; a second run would rebuild the grid.
		if (_resource != null) {
			return;
		}
        _resource = StaticSingleton<ResourceManager>.Instance;
        _profile = _resource.Profile;
        _gameui = SingletonBehaviour<GameUI>.instance;

		contentRect = gameObject.GetComponent<RectTransform>();

		generateRandomBoxItems();

		WinCanvas = GameObjectCache.Find("GameWinCanvas").GetComponent<Canvas>();

		LeftLight = WinCanvas.gameObject.Find("LeftLight");
		RightLight = WinCanvas.gameObject.Find("RightLight");

		LototronLight = GameObjectCache.Find("LototronLight");
		// The light stays hidden until a path plays.
		LototronLight.GetComponent<Image>().enabled = false;
	}

    private void SetLototronLight(Vector2 position)
    {
        LototronLight.transform.localPosition = position + LototronLightOffset;
    }


    /// <summary>
    /// Layout example: 100x100 boxes, offset 10, column 3 and nine objects give a 340x340 area. The
    /// first centre is (-110, 110), with a step of 110, so the columns sit at x -110, 0 and 110.
    /// </summary>
    private void SetupItems(List<GameObject> objects)
	{
		DeleteItems();

		Count = objects.Count;
		// Integer division, so for example 9 / 3 gives 3 rows.
		var rows = objects.Count / column;

		//widht and height of single box
		var size = objects[0].GetComponent<RectTransform>().sizeDelta;

		var sizeDelta = objects[0].GetComponent<RectTransform>().sizeDelta;
		var addingX = sizeDelta.x + offset;
		var addingY = -(sizeDelta.y + offset);

		sizeDelta.x *= column;
		sizeDelta.x += (column + 1) * offset;
		sizeDelta.y *= rows;
		sizeDelta.y += (rows + 1) * offset;

		var startPosition = new Vector2(sizeDelta.x / -2f, sizeDelta.y / 2f);
		startPosition.x += offset + size.x / 2f;
		startPosition.y -= offset + size.y / 2f;

		var objStartPosition = new Vector2(startPosition.x, startPosition.y);

		// The grid is always 3x3 and takes objects[0..8], so at least nine objects are needed or
		// the indexing throws.
		instPrefabs = new GameObject[3, 3];

		int i = 0;

		for (var row = 0; row < 3; row++) {
			for (var col = 0; col < 3; col++) {
				instPrefabs[row, col] = objects[i++];
                instPrefabs[row, col].GetComponent<RectTransform>().anchoredPosition = objStartPosition;
				instPrefabs[row, col].transform.SetParent(gameObject.transform, false);
				objStartPosition.x += addingX;
			}
			startPosition.y += addingY;
			objStartPosition.x = startPosition.x;
			objStartPosition.y = startPosition.y;
		}
	}

	/// <summary>
	/// Clears both the slot rewards and the boxes, so a rebuilt grid starts empty.
	/// </summary>
	private void DeleteItems() {
        if (RemoveableRewardList != null) {
            foreach (var item in RemoveableRewardList) {
                Destroy(item.gameObject);
            }
            RemoveableRewardList.Clear();
        }

		if (instPrefabs != null) {
				foreach (var prefab in instPrefabs) {
						Destroy(prefab.gameObject);
				}
		}

		instPrefabs = null;
	}

	private void generateRandomBoxItems()
	{
		var objects = new List<GameObject>();
		for (var x = 0; x < Count; x++)
		{			
			objects.Add(Instantiate(_resource.GetPrefab("RandomPrefab")));
		}

		SetupItems(objects);
	}

	/// <summary>
	/// A voices pack always uses the VoicePack_10 icon. A boost pack shows only its first boost.
	/// Any other pack keeps the prefab's icon and text.
	/// </summary>
	private void SetupRewards(GameObject obj, ItemPack pack) {
        HelperUI.SetEnabled(obj, "RandomIconImage", true);
        HelperUI.SetEnabled(obj, "RandomText", true);
		if (pack.IsVoicesItemPack) {
			HelperUI.SetSprite(obj, "RandomIconImage", "VoicePack_10");
			HelperUI.SetText(obj, "RandomText", pack.Voices.ToString());
		} else if (pack.IsBoostItemPack) {
			HelperUI.SetSprite(obj, "RandomIconImage", pack.Boosts[0].Name);
			HelperUI.SetText(obj, "RandomText", "x"+pack.Boosts[0].Count);
		}
	}

	/// <summary>
	/// The pack is read from the path's last node, which is its target. It is granted after the
	/// caller's callback.
	/// </summary>
	public void PlayFirstPath(UnityAction animationCallback) {
        var pack = FirstPath[FirstPath.Count-1].Element.Item;
		LototronLight.GetComponent<Image>().enabled = true;
		LeftLight.SetActive(false);
		RightLight.SetActive(false);

		AnimationCallback = CombineActions(animationCallback, () => {
			_profile.Store.MakePresent(pack, true);	
		});
        StartAnimationPath(FirstPath);
        // Nulling here makes StartReward send this reward to the first-place slot.
        FirstPath = null;
    }

    public void PlaySecondPath(UnityAction animationCallback) {
        var pack = SecondRewardedPath[SecondRewardedPath.Count-1].Element.Item;
		LototronLight.GetComponent<Image>().enabled = true;
		LeftLight.SetActive(false);
		RightLight.SetActive(false);
		
		AnimationCallback = CombineActions(animationCallback, () => {
			_profile.Store.MakePresent(pack, true);	
		});
        StartAnimationPath(SecondRewardedPath);
        SecondRewardedPath = null;
    }

	/// <summary>
	/// Calls Start if it has not run, so the fields exist. Two targets are drawn by weight. The
	/// loop redraws the second until it differs from the first, so packs must hold at least two
	/// distinct items or the loop never ends.
	/// </summary>
	public void GenerateThePaths(List<CarouselItem> packs, IAdReward reward) {
		if (_resource == null) {
			Start();
		}		
		generateRandomBoxItems();
		
		var packCollection = new WeightCollection<CarouselItem>();
		packs.ForEach((item) => packCollection.AddElement(item, item.Weight));	

		var firstTarget = packCollection.GetRandomElement();
		var secondTarget = packCollection.GetRandomElement();
		while (firstTarget == secondTarget) {
			secondTarget = packCollection.GetRandomElement();
		}

		var itemsGrid = new ItemsGrid<CarouselItem>(packs, true);
		// Each box gets its icon and text as the grid places an item at that row and column.
		itemsGrid.ElementSet += (pack, row, col) => SetupRewards(instPrefabs[row, col], pack.Item);		
		itemsGrid.TargetElement1 = firstTarget;
        itemsGrid.TargetElement2 = secondTarget;
		itemsGrid.Generate(2500, 50, 15);
		
		FirstPath = itemsGrid.Path1;
        SecondRewardedPath = itemsGrid.Path2;

		// Places the bonus voices in the mystery slot right away. With zero voices, the icon and
		// text are hidden.
		AddRandomReward("VoicePack_10", reward.BonusVoices, GameObjectCache.Find("GameObjMysteryPlace"));
    }

	private UnityAction CombineActions(UnityAction lhs, UnityAction rhs) {
		return () => {
			lhs();
			rhs();
		};
	}

	/// <summary>
	/// Assigning Animations is what starts Update stepping through the path, beginning on the next
	/// frame.
	/// </summary>
	private void StartAnimationPath(List<PathNode<CarouselItem>> path) {

		var animations = new List<ItemAnimation>();
        foreach (var point in path)
      	{
			  var anim = new ItemAnimation();
			  anim.obj = instPrefabs[point.Point.X, point.Point.Y];
			  anim.state = AnimState.idle;
			  anim.duration = point.Duration;
			  anim.progress = 0;
              anim.pack = point.Element.Item;
			  animations.Add(anim);
		  }

		  Animations = animations;
		  _profile.SoundManager.PlaySound(SoundType.Carousel);
	}

	/// <summary>
	/// Each frame works only on the head of the list. A step is removed once its time runs out.
	/// </summary>
	private void Update()
	{
		if (Animations != null && Animations.Count > 0) {
			var anim = Animations[0];
			// progress is 0 only on a step's first frame, so the focus animation starts once per
			// step.
			if (anim.progress == 0) {
				//to force no Idle during focus
				anim.obj.GetComponent<Animator>().ResetTrigger(AnimState.idle.ToString());
				anim.obj.PlayAnimation(AnimState.focus.ToString());
			}

			SetLototronLight(anim.obj.transform.localPosition);

			// Milliseconds, truncated each frame. At about 60 fps this adds 16, so a 300 ms step
			// lasts about 19 frames.
			anim.progress += (int)(Time.deltaTime * 1000);			
			if (anim.progress >= anim.duration) {
				anim.obj.GetComponent<Animator>().ResetTrigger(AnimState.focus.ToString());
				// On the last step the reward starts, the list is dropped and the gift sound
				// plays. Earlier steps only advance and replay the carousel sound.
				if (Animations.Count == 1) {					
					StartReward(anim);
                    Animations.Remove(anim);
					Animations = null;
					
					_profile.SoundManager.PlaySound(SoundType.Gift);
				} else {
                    Animations.Remove(anim);
					_profile.SoundManager.PlaySound(SoundType.Carousel);
				}
			}
		}
	}

	/// <summary>
	/// After the first path only FirstPath is null, so the first-place slot is used. After both
	/// paths both are null, so the second-place slot is used. In any other state objParent stays
	/// null.
	/// </summary>
	private void StartReward(ItemAnimation anim) {
		GameObject objParent = null;
		if (FirstPath == null && SecondRewardedPath == null) {
			objParent = GameObjectCache.Find("GameObjSecondPlace");
		} else if (FirstPath == null && SecondRewardedPath != null) {
			objParent = GameObjectCache.Find("GameObjFirstPlace");
		}

		// Runs when the fly ends: grants the pack, marks the box as won, restores the lights and
		// leaves a copy of the reward in the slot.
		Action cb = () => {
            if (AnimationCallback != null) {
                AnimationCallback();
            }
			HelperUI.SetEnabled(anim.obj, "RandomIconImageLock", false);
			HelperUI.SetEnabled(anim.obj, "RandomIconImageOk", true);
			
			LototronLight.GetComponent<Image>().enabled = false;
			LeftLight.SetActive(true);
			RightLight.SetActive(true);

			AddRandomReward(anim.pack, objParent);
		};

		anim.obj.PlayAnimation(AnimState.rewarded.ToString());
              
                
		var objToFly = getRandomReward(anim.pack);
		objToFly.transform.localPosition = new Vector2(0, 0);
		
		ViewManager.View<EffectUI>().FlyObject(objToFly, anim.obj, objParent, cb);	
	}

	/// <summary>
	/// A count of zero or less hides the icon and text. The Animator is turned off so the prefab's
	/// animation does not play on the copy.
	/// </summary>
	private GameObject getRandomReward(string name, int count) {
		var obj = Instantiate(_resource.GetPrefab("RandomPrefab"));
		HelperUI.SetEnabled(obj, "BackImage", false);
		HelperUI.SetSprite(obj, "RandomIconImage", name);
		HelperUI.SetText(obj, "RandomText", count.ToString());
		HelperUI.SetEnabled(obj, "RandomIconImage", count > 0);
		HelperUI.SetEnabled(obj, "RandomText", count > 0);

		if (obj.GetComponent<Animator>()) {
            obj.GetComponent<Animator>().enabled = false;
        }
        return obj;
	}

	private void AddRandomReward(string name, int count, GameObject parent) {
		var obj = Instantiate(_resource.GetPrefab("RandomPrefab"));
		HelperUI.SetEnabled(obj, "BackImage", false);
		obj.transform.SetParent(parent.transform, false);
		obj.transform.localPosition = new Vector2(0, 0);

        RemoveableRewardList.Add(obj);

		HelperUI.SetSprite(obj, "RandomIconImage", name);
		HelperUI.SetText(obj, "RandomText", count.ToString());
		HelperUI.SetEnabled(obj, "RandomIconImage", count > 0);
		HelperUI.SetEnabled(obj, "RandomText", count > 0);

		if (obj.GetComponent<Animator>()) {
            obj.GetComponent<Animator>().enabled = false;
        }
    }

	/// <summary>
	/// Not parented here, because FlyObject moves it from the box to the slot.
	/// </summary>
	private GameObject getRandomReward(ItemPack pack) {
		var obj = Instantiate(_resource.GetPrefab("RandomPrefab"));
		HelperUI.SetEnabled(obj, "BackImage", false);
		obj.transform.localPosition = new Vector2(0, 0);
		SetupRewards(obj, pack);

		if (obj.GetComponent<Animator>()) {
            obj.GetComponent<Animator>().enabled = false;
        }
        return obj;
	}

	private void AddRandomReward(ItemPack pack, GameObject parent) {
		var obj = Instantiate(_resource.GetPrefab("RandomPrefab"));
		HelperUI.SetEnabled(obj, "BackImage", false);
		obj.transform.SetParent(parent.transform, false);
		obj.transform.localPosition = new Vector2(0, 0);
        RemoveableRewardList.Add(obj);
        SetupRewards(obj, pack);

		if (obj.GetComponent<Animator>()) {
            obj.GetComponent<Animator>().enabled = false;
        }
    }

}
