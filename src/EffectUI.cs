/*
 * Runs short fly-to animations on an effect canvas. Each public Fly method makes or reparents an
 * object, works out a start point, a straight displacement and a random arc offset, and queues a
 * SimpleEffect. OnUpdate is subscribed to the application update event in Setup. Each frame it
 * moves queued effects into the active list, drops finished ones after calling CleanTarget, and
 * advances the rest by the frame time. A boost panel is shown by FlyBoost and hidden once no
 * effects are active and a countdown runs out. Its slots are looked up by boost name. Setup must
 * run before the Fly methods, because it fills the game, profile and slot fields they use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EffectUI : View
{
	[MainCanvasAttribute]
	Canvas _effectCanvas;
	/// <summary>
	/// Maps boost names to their slot objects on the effect canvas. Setup registers three names,
	/// and FlyBoost's indexer throws KeyNotFoundException for any other name.
	/// </summary>
	Dictionary<string, GameObject> BoostInst = new Dictionary<string, GameObject> ();
	/// <summary>
	/// Seconds left before the boost panel is hidden. It counts down only in frames with no active
	/// effects; FlyVoices sets it to 1.5 and FlyBoost sets it to 1.
	/// </summary>
	float _boostHideTimer = 0;
	[BindAttribute]
    GameObject _effectBoostsPanel;
	/// <summary>
	/// The Fly methods only append here, and OnUpdate merges this list into _effects at the start
	/// of its next run, so those calls never change _effects while OnUpdate iterates it.
	/// </summary>
	readonly List<SimpleEffect> _addEffects = new List<SimpleEffect>();
    readonly List<SimpleEffect> _effects = new List<SimpleEffect>();
	Profile _profile;
	Game _ingame;
	GameObject _gameCanvasCandidateProgress;

    /// <summary>
    /// Slots are registered before UpdateBoosts, because UpdateBoosts skips names missing from
    /// BoostInst. Dictionary.Add throws ArgumentException on a repeated key, so a second Setup call
    /// would fail.
    /// </summary>
    protected override void Setup()
    {
		_ingame = SingletonBehaviour<Game>.instance;
		_gameCanvasCandidateProgress = HelperUI.Find (_ingame.GetMainCanvas().gameObject, "GameCanvasCandidateProgress");
        SingletonBehaviour<ApplicationEventListener>.instance.OnUpdate += OnUpdate;
		_profile = StaticSingleton<ResourceManager>.Instance.Profile;
		BoostInst.Add ("BoostGoldTimeModerator", GameObjectCache.Find ("EffectCanvasBoostGoldTimeModerator"));
		BoostInst.Add ("BoostVoteWithFamily", GameObjectCache.Find ("EffectCanvasBoostVoteWithFamily"));
		BoostInst.Add ("BoostGoldBribeCIK", GameObjectCache.Find ("EffectCanvasBoostGoldBribeCIK"));
        UpdateBoosts();
        _effectBoostsPanel.SetActive(false);
    }
	/// <summary>
	/// Starts at from's own local position rather than a summed one and flies to MainCanvasHud's
	/// local position. It resets the hide timer without showing the panel, so it only delays hiding
	/// a panel that is already visible.
	/// </summary>
	public void FlyVoices(int count, GameObject from, string name, Action finishCallback = null, float duration = 1f)
	{
		_boostHideTimer = 1.5f;
		var canvas = GameObjectCache.Find ("MainCanvasHud");
		var inst = StaticSingleton<PrefabCache>.Instance.Instantiate("EffectFlyVoicePrefab");
		inst.transform.SetParent(_effectCanvas.transform, false);
		inst.transform.localPosition = from.transform.localPosition;
        HelperUI.SetText(inst, "EffectContentCountText", count.ToString());
        HelperUI.SetSprite(inst, "EffectContentImage", name);
		var startMove = (Vector2)from.transform.localPosition;
		var mainMove = (Vector2)canvas.transform.localPosition-startMove;
		// Each arc component is scaled by a random factor in [-0.8, 0.8]; for example, factors 0.5
		// and -0.25 give an arc of (250, -25).
		var arcMove = new Vector2 (500f, 100f);
		arcMove.x *= UnityEngine.Random.Range (-0.8f, 0.8f);
		arcMove.y *= UnityEngine.Random.Range (-0.8f, 0.8f);
		Action<GameObject, float> update = (gameObj, progress) => {
			SimpleEffect.SimpleMove(gameObj, progress, startMove, mainMove, arcMove);
		};
		_addEffects.Add(new SimpleEffect(inst, duration, update, finishCallback));
	}
	/// <summary>
	/// Adds the local positions of the object and every ancestor, ignoring parent rotation and
	/// scale. A child at (10,0) under a parent at (100,50) under a root at (0,0) gives (110,50).
	/// </summary>
	private Vector3 getPosition (GameObject obj) {
		Vector3 result = obj.transform.localPosition;
		var parent = obj.transform.parent;
		while (parent != null) {
			result += parent.transform.localPosition;
			parent = parent.transform.parent;
		}
		return result;
	}
	/// <summary>
	/// Reparents the caller's own object instead of instantiating a prefab. The effect takes over
	/// the object until it finishes and CleanTarget runs on it.
	/// </summary>
	public void FlyObject(GameObject obj, GameObject from, GameObject to, Action finishCallback = null, float duration = 1f)
	{
		obj.transform.SetParent(_effectCanvas.transform, false);
		var fromPosition = getPosition (from);
		var toPosition = getPosition (to);
		var startMove = (Vector2)fromPosition;
		obj.transform.localPosition = (Vector3) startMove;
		var mainMove = (Vector2)(toPosition-fromPosition);
		var arcMove = new Vector2 (300f, 500f);
		arcMove.x *= UnityEngine.Random.Range (-0.8f, 0.8f);
		arcMove.y *= UnityEngine.Random.Range (-0.8f, 0.8f);
		Action<GameObject, float> update = (gameObj, progress) => {
			SimpleEffect.SimpleMove(gameObj, progress, startMove, mainMove, arcMove);
		};
		_addEffects.Add(new SimpleEffect(obj, duration, update, finishCallback));
	}
	public void FlyCandidateEffect(string name, GameObject from, Action finishCallback = null, float duration = 1f)
	{
		var to = GameObjectCache.Find("FlyCandidatePosition");
		var inst = StaticSingleton<PrefabCache>.Instance.Instantiate("EffectFlyCandidatePrefab");
		inst.transform.SetParent(_effectCanvas.transform, false);
		HelperUI.SetText(inst, "EffectContentCountText", string.Empty);
		HelperUI.SetSprite(inst, "EffectContentImage", name);
		var fromPosition = getPosition (from);
		var toPosition = getPosition (to);
		var startMove = (Vector2) fromPosition;
		var mainMove = (Vector2)(toPosition-fromPosition);
		var arcMove = new Vector2 (300f, 500f);
		arcMove.x *= UnityEngine.Random.Range (-0.8f, 0.8f);
		arcMove.y *= UnityEngine.Random.Range (-0.8f, 0.8f);
		Action<GameObject, float> update = (gameObj, progress) => {
			SimpleEffect.SimpleMove(gameObj, progress, startMove, mainMove, arcMove);
		};
		_addEffects.Add(new SimpleEffect(inst, duration, update, finishCallback));
	}
	/// <summary>
	/// When no target is given, the effect flies to GameCanvasCandidateIconImage.
	/// </summary>
	public void FlyGameCandidateEffect(
		string name,
		GameObject from,
		int count,
		GameObject to = null,
		Action finishCallback = null,
		float duration = 1f
	){
		if (to == null) {
			to = GameObjectCache.Find("GameCanvasCandidateIconImage");
		}
		var inst = StaticSingleton<PrefabCache>.Instance.Instantiate("EffectFlyCandidatePrefab");
		inst.transform.SetParent(_effectCanvas.transform, false);
		// A count of 5 shows "+5" in green, -3 shows "-3" in red, and 0 shows "0" in red, since
		// green needs a count above zero.
		var text = (count > 0 ? "+" : "") + count;
		HelperUI.SetSprite(inst, "EffectContentImage", name);
		// Single throws if no child, or more than one child, has this name.
		var countText = inst.GetComponentsInChildren<TextMeshProUGUI> ().Single(child => child.name == "EffectContentCountText");
		countText.color = count > 0 ? Color.green : Color.red;
		countText.text = text;
        
		var fromPosition = getPosition (from);
		var toPosition = getPosition (to);
		var startMove = (Vector2) fromPosition;
		var mainMove = (Vector2)(toPosition-fromPosition);
		var arcMove = new Vector2 (300f, 300f);
		arcMove.x *= UnityEngine.Random.Range (-0.8f, 0.8f);
		arcMove.y *= UnityEngine.Random.Range (-0.8f, 0.8f);
		inst.transform.localPosition = fromPosition;
		Action<GameObject, float> update = (gameObj, progress) => {
			SimpleEffect.SimpleMove(gameObj, progress, startMove, mainMove, arcMove);
		};
		_addEffects.Add(new SimpleEffect(inst, duration, update, finishCallback));
	}
	public void FlyGameBoostEffect(
		string name,
		GameObject from,
		Action finishCallback = null,
		float duration = 1f
	){
		var to = GameObjectCache.Find ("ContentGameBoostsStatus");

		var inst = StaticSingleton<PrefabCache>.Instance.Instantiate("BoostInfoPrefab");
		inst.transform.SetParent(_effectCanvas.transform, false);
		HelperUI.SetEnabled (inst, "PositiveFilledImage", false);
		HelperUI.SetEnabled (inst, "NegativeFilledImage", false);
		// Both speed boosts share the time moderator icon and both candidate boosts share the
		// bribe icon; the fill shows the sign, with SpeedUp and Enemy negative and SpeedDown and
		// Own positive. Any other name is used as the sprite name unchanged, with both fills
		// hidden.
		if (name == "SpeedUpBoost") {
			name = "BoostGoldTimeModerator_Simple";
			HelperUI.SetEnabled (inst, "NegativeFilledImage", true);
		} else if (name == "SpeedDownBoost") {
			name = "BoostGoldTimeModerator_Simple";
			HelperUI.SetEnabled (inst, "PositiveFilledImage", true);
		} else if (name == "OwnCandidateBoost") {
			name = "BoostGoldBribeCIK_Simple";
			HelperUI.SetEnabled (inst, "PositiveFilledImage", true);
		} else if (name == "EnemyCandidateBoost") {
			name = "BoostGoldBribeCIK_Simple";
			HelperUI.SetEnabled (inst, "NegativeFilledImage", true);
		}
			
		HelperUI.SetSprite(inst, "BoostIconImage", name);

		var fromPosition = getPosition (from);
		var toPosition = getPosition (to);
		var startMove = (Vector2) fromPosition;
		var mainMove = (Vector2)(toPosition-fromPosition);
		var arcMove = new Vector2 (300f, 300f);
		arcMove.x *= UnityEngine.Random.Range (-0.8f, 0.8f);
		arcMove.y *= UnityEngine.Random.Range (-0.8f, 0.8f);
		inst.transform.localPosition = fromPosition;
		// The boost info prefab is enlarged to 1.7 times while it flies.
		inst.transform.localScale = new Vector3 (1.7f, 1.7f, 1.7f);
		Action<GameObject, float> update = (gameObj, progress) => {
			SimpleEffect.SimpleMove(gameObj, progress, startMove, mainMove, arcMove);
		};
		_addEffects.Add(new SimpleEffect(inst, duration, update, finishCallback));
	}
	/// <summary>
	/// Refreshes the slots and shows the panel before launching, so the target slot is visible
	/// during the flight.
	/// </summary>
	public void FlyBoost(int count, GameObject from, string name, Action finishCallback = null, float duration = 1f)
	{
		UpdateBoosts ();
		_effectBoostsPanel.SetActive(true);
		_boostHideTimer = 1f;
		var to = BoostInst[name];
		// The default callback redraws the target slot once the icon arrives. The stat is fetched
		// now, and Single throws if zero or several boosts carry this name.
		if (finishCallback == null) {
			var stat = _profile.BoostManager.AllBoosts.Single(iter => iter.Name == name);
			finishCallback = () => {
				InGameBoostsViewScript.updateBoostStat(to, stat);
			};
		}
        var inst = StaticSingleton<PrefabCache>.Instance.Instantiate("EffectFlyBoostPrefab");
        inst.transform.SetParent(_effectCanvas.transform, false);
        // The icon uses the "_Simple" sprite variant, and a count of 3 reads "x3".
        HelperUI.SetSprite(inst, "EffectContentImage", name+"_Simple");
		HelperUI.SetText(inst, "EffectContentCountText", "x"+count);

		var fromPosition = getPosition(from);
		var toPosition = getPosition (to);
		inst.transform.localPosition = fromPosition;

		var startMove = (Vector2) fromPosition;
		var mainMove = (Vector2)(toPosition-fromPosition);
		var arcMove = new Vector2 (300f, 500f);
		arcMove.x *= UnityEngine.Random.Range (-0.8f, 0.8f);
		arcMove.y *= UnityEngine.Random.Range (-0.8f, 0.8f);
		Action<GameObject, float> update = (gameObj, progress) => {
			SimpleEffect.SimpleMove(gameObj, progress, startMove, mainMove, arcMove);
		};
		_addEffects.Add(new SimpleEffect(inst, duration, update, finishCallback));
	}
	/// <summary>
	/// The target is the candidate progress object's own local position, not a summed position.
	/// </summary>
	public void FlyGameContentEffect(string name, string description, Vector2 from, bool positive = true, Action finishCallback = null, float duration = 1f)
	{
		FlyContentEffect(name, description, from, _gameCanvasCandidateProgress.transform.localPosition, positive, finishCallback, duration);
	}
	/// <summary>
	/// Differs from FlyContentEffect by hiding the content image and raw image and putting the
	/// sprite on the "back" image instead.
	/// </summary>
	public void FlyGameVoiceEffect(string name, string description, Vector2 from, bool positive = true, Action finishCallback = null, float duration = 1f)
	{
		Vector2 to = _gameCanvasCandidateProgress.transform.localPosition;
		var inst = StaticSingleton<PrefabCache>.Instance.Instantiate("EffectContentFlyPrefab");
        HelperUI.SetGameObjectEnabled(inst, "EffectContentImage", false);
        HelperUI.SetGameObjectEnabled(inst, "RawImage", false);

		inst.transform.SetParent(_effectCanvas.transform, false);
		inst.transform.localPosition = from;
		var back = inst.GetComponentsInChildren<Image> ().Single(child => child.name == "back");
		var countText = inst.GetComponentsInChildren<TextMeshProUGUI> ().Single(child => child.name == "EffectContentCountText");
		if (!String.IsNullOrEmpty (name)) {
			back.PutSpriteToImage (name);
		}
        countText.text = description;
        // Positive text is drawn green and negative text red.
        if (positive)
			countText.color = new Color (140f / 255f, 200f / 255f, 10f / 255f);
		if (!positive)
			countText.color = new Color (247f / 255f, 42f / 255f, 19f / 255f);
		var startMove = from;
		var mainMove = to - from;
		// The arc is vertical only and scales with the vertical distance. From (0,0) to (200,-100)
		// with a factor of 0.5, the arc is (0,50).
		var arcMove = new Vector2 (0, 0);
		arcMove.y = Math.Abs (to.y - from.y)* UnityEngine.Random.Range (-0.8f, 0.8f);
		Action<GameObject, float> update = (gameObj, progress) => {
			SimpleEffect.SimpleMove(gameObj, progress, startMove, mainMove, arcMove);
		};
		_addEffects.Add(new SimpleEffect(inst, duration, update, finishCallback));
    }
	public void FlyContentEffect(
		string name,
		string description,
		Vector2 from,
		Vector2 to, 
		bool positive = true,
		Action finishCallback = null,
		float duration = 1f)
	{
		var inst = StaticSingleton<PrefabCache>.Instance.Instantiate("EffectContentFlyPrefab");
		inst.transform.SetParent(_effectCanvas.transform, false);
		inst.transform.localPosition = from;
		// Single throws unless exactly one child image has this name.
		var image = inst.GetComponentsInChildren<Image> ().Single(child => child.name == "EffectContentImage");
		var countText = inst.GetComponentsInChildren<TextMeshProUGUI> ().Single(child => child.name == "EffectContentCountText");
		if (!String.IsNullOrEmpty (name)){
			image.PutSpriteToImage (name);
		}
        countText.text = description;
		if (positive)
			countText.color = new Color (140f / 255f, 200f / 255f, 10f / 255f);
		if (!positive)
			countText.color = new Color (247f / 255f, 42f / 255f, 19f / 255f);
		var startMove = from;
		var mainMove = to - from;
		var arcMove = new Vector2 (0, 0);
		arcMove.y = Math.Abs (to.y - from.y)* UnityEngine.Random.Range (-0.8f, 0.8f);
		Action<GameObject, float> update = (gameObj, progress) => {
			SimpleEffect.SimpleMove(gameObj, progress, startMove, mainMove, arcMove);
		};
		_addEffects.Add(new SimpleEffect(inst, duration, update, finishCallback));
	}

    /// <summary>
    /// Pushes each profile boost's stats into its registered slot; boosts without a slot are
    /// skipped.
    /// </summary>
    void UpdateBoosts()
    {
        foreach (var item in _profile.BoostManager.AllBoosts)
        {
            if (!BoostInst.ContainsKey(item.Name))
                continue;
            InGameBoostsViewScript.updateBoostStat(BoostInst[item.Name], item);
        }
    }

    /// <summary>
    /// Order matters. Queued effects are merged first, finished ones are cleaned and removed, and
    /// only then are the rest advanced. So an effect that finishes during an update is removed on
    /// the next call.
    /// </summary>
    void OnUpdate()
    {
        _effects.AddRange(_addEffects);
        _addEffects.Clear();
        // CleanTarget is called on each finished effect just before removal; effects still running
        // are left untouched.
        _effects.RemoveAll(item => { if(item.IsFinish()) item.CleanTarget(); return item.IsFinish(); });
        foreach (var item in _effects)
        {
            item.Update(Time.deltaTime);
        }
		// The countdown runs only while nothing is flying. Once the timer drops below zero the
		// panel is hidden every frame and the timer keeps falling, until FlyVoices or FlyBoost
		// resets it.
		if (_effects.Count==0) {
			_boostHideTimer -= Time.deltaTime;
			if (_boostHideTimer <0) 
				_effectBoostsPanel.SetActive(false);
		}
    }
}
