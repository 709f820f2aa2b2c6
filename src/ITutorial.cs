/*
 * Tutorial stages are started and completed with events; the current stage may be null, and
 * Completed ends it.
 */
using System;

public interface ITutorial
{
	event Action<TutorialStage> StageCompleted;
	event Action<TutorialStage> StageStarted;
	event Action Completed;

	bool IsCompleted { get; }
	bool IsInStage { get; }
	TutorialStage? CurrentStage { get; }
	TutorialStat CurrentTutorial { get; }

	void CompleteCurrentStage();
	bool IsStageCompleted(TutorialStage stage);
	void StartStage(TutorialStage stage);
}
