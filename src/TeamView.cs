/*
 * Fills the candidates scroll once at setup and refills it each time the candidate manager raises
 * Opened, ignoring the event's arguments.
 */
using UnityEngine;

#pragma warning disable CS0649

public class TeamView : View
{
	#region Bindings
	[MainCanvas] private Canvas _allCandidatesCanvas;
	[Bind] private AllCandidatesScroll _allCandidatesScrollViewContent;
    #endregion

	protected override void Setup()
	{
		_allCandidatesScrollViewContent.Refresh();
		StaticSingleton<ResourceManager>.Instance.Profile.CandidateManager.Opened += (stat, countryStat) => _allCandidatesScrollViewContent.Refresh();
	}
}
