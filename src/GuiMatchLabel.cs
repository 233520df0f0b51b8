/*
 * Resizes this widget to wrap a label's printed size plus padding. In play this happens on start
 * and enable; in the editor it happens every frame.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode()]
public class GuiMatchLabel : MonoBehaviour 
{
	private UIWidget thisWidget;
	public UILabel labelToMatch;
	public Vector2 padding;

	private bool started;

	void Start()
	{
		started = true;
		MatchSize();
	}

	void OnEnable()
	{
		if (started)
		{
			MatchSize();
		}
	}

	void Update()
	{
		if (!Application.isPlaying)
		{
			MatchSize();
		}
	}

	void MatchSize()
	{
		if (thisWidget == null)
			thisWidget = GetComponent<UIWidget>();
		// Padding counts on both sides and the size is truncated. For example, a printed size of
		// 100.6 x 20 with padding (10, 5) gives 120 x 30.
		thisWidget.width = (int)(labelToMatch.printedSize.x + padding.x * 2);
		thisWidget.height = (int)(labelToMatch.printedSize.y + padding.y * 2);
	}

}
