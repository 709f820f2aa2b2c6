/*
 * Shows a tooltip built from TipsPrefab beside a target object, on the side facing the screen
 * center with one matching arrow, and closes it on the first touch or mouse press. Show builds the
 * view with target and text and initializes it through the view manager; Setup then positions it
 * and subscribes to fixed updates, and Destroy removes the object and that subscription.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0649

public class TooltipView : View
{
	[Bind] private TextMeshProUGUI _tipsText;

	[Bind] private Image _upArrow;
	[Bind] private Image _downArrow;
	[Bind] private Image _rightArrow;
	[Bind] private Image _leftArrow;

	public TooltipPositioning Positioning { get; private set; }

	private readonly GameObject _parent;
	private readonly ApplicationEventListener _appListener;
	private readonly string _text;
	private float _arrowLength;

	/// <summary>
	/// Returns the view so a caller can close it early with Destroy.
	/// </summary>
	public static TooltipView Show(GameObject parent, string text = null, TooltipPositioning positioning = TooltipPositioning.Vertical)
	{
		var ttView = new TooltipView(parent, text, positioning);
		ttView.Initialize(ViewManager.instance);
		return ttView;
	}

	public TooltipView(GameObject parent, string text, TooltipPositioning positioning)
	{
		_parent = parent;
		_appListener = SingletonBehaviour<ApplicationEventListener>.instance;
		_text = text;
		this.Positioning = positioning;
	}

	protected override GameObject InitializeRoot()
	{
		return Instantiate("TipsPrefab");
	}

	public void Destroy()
	{
		Object.Destroy(Root);
		_appListener.OnFixedUpdate -= OnFixedUpdate;
	}

	/// <summary>
	/// All arrows are hidden, then the up arrow's height is read as the arrow length before
	/// positioning uses it. Text is localized only when a key was given.
	/// </summary>
	protected override void Setup()
	{
		_upArrow.enabled = false;
		_downArrow.enabled = false;
		_rightArrow.enabled = false;
		_leftArrow.enabled = false;

		_arrowLength = _upArrow.GetComponent<RectTransform>().rect.height;

		SetupPositionioning();

		if (!string.IsNullOrEmpty(_text))
			_tipsText.SetLocalizedText(_text);

		_appListener.OnFixedUpdate += OnFixedUpdate;
	}

	private void SetupPositionioning()
	{
		Vector3 parentPos;
		var grandParent = GetGrandParent(out parentPos);

		var tipRect = Root.GetComponent<RectTransform>().rect;
		var parentRect = _parent.GetComponent<RectTransform>().rect;

		var isHorizontal = Positioning == TooltipPositioning.Horizontal;

		parentPos = AdjuctTooltipPosition(parentPos, tipRect, parentRect, isHorizontal);

		ApplyTooltip(grandParent.gameObject, parentPos);
	}

	private void ApplyTooltip(GameObject grandParent, Vector3 position)
	{
		Root.transform.SetParent(grandParent.transform, false);
		Root.GetComponent<RectTransform>().anchoredPosition = position;
	}

	/// <summary>
	/// index picks the axis: 0 is x for horizontal, 1 is y for vertical. Example, vertical: tooltip
	/// height 100, parent 60, arrow 20 gives offset 50+30+20=100; with parent y 500 and safe-area
	/// height 1200 (center 600), 600&gt;=600 flips the offset to -100 and shows arrows[1], the up
	/// arrow, placing it at y 400.
	/// </summary>
	private Vector3 AdjuctTooltipPosition(Vector3 parentPosition, Rect tooltipRect, Rect parentRect, bool isHorizontal)
	{
		var center = new Vector3(Screen.safeArea.width / 2, Screen.safeArea.height / 2);
		var offset = new Vector3();
		var arrows = isHorizontal ? new[] {_leftArrow, _rightArrow} : new[] {_downArrow, _upArrow};
		var index = isHorizontal ? 0 : 1;
		var arrIndex = 0;

		offset[index] = tooltipRect.size[index] / 2 + parentRect.size[index] / 2 + _arrowLength;

		if (parentPosition[index] + offset[index] >= center[index])
		{
			offset[index] = -offset[index];
			arrIndex = 1;
		}

		arrows[arrIndex].enabled = true;

		return parentPosition + offset;
	}

	/// <summary>
	/// Walks from the target to its topmost ancestor, summing local positions on the way; the
	/// tooltip is reparented to that ancestor and placed at the sum.
	/// </summary>
	private Transform GetGrandParent(out Vector3 parentPos)
	{
		parentPos = new Vector3();
		var grandParent = _parent.transform;
		var lastValid = grandParent;

		while (grandParent != null)
		{
			parentPos += grandParent.localPosition;
			lastValid = grandParent;
			grandParent = grandParent.transform.parent;
		}

		return lastValid;
	}

	private void OnFixedUpdate()
	{
		// Any touch or held left mouse button closes the tooltip, including a tap on the tooltip
		// itself.
		if (Input.touchCount > 0 || Input.GetMouseButton(0))
			Destroy();
	}
}
